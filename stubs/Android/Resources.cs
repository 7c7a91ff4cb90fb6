// Stands in for the resource system of Android: the framework's own resources (Android.Resource) and the app's
// Resources/ folder (values, layout, menu) and Properties/AndroidManifest.xml, found next to the app's assembly and
// named by the constants of its generated Resource class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItem2 = 17367044;
            public const int SelectDialogItem = 17367057;
        }

        public static class Style
        {
            public const int TextAppearanceMediumInverse = 16973848;
        }
    }
}

namespace Android.Runtime
{
    internal sealed class ResourceTable
    {
        private readonly Dictionary<int, KeyValuePair<string, string>> names = new Dictionary<int, KeyValuePair<string, string>>();
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]>();
        private readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private int nextId = 0x7f7f0000;

        internal ResourceTable(Assembly app)
        {
            Add("id", "text1", Resource.Id.Text1);
            Add("id", "text2", Resource.Id.Text2);
            var designer = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            foreach (var kind in designer?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                {
                    Add(kind.Name.ToLowerInvariant(), field.Name, (int)field.GetRawConstantValue());
                }
            }
            var folder = new[] { Path.GetDirectoryName(app.Location), AppContext.BaseDirectory }
                .FirstOrDefault(d => !string.IsNullOrEmpty(d) && Directory.Exists(Path.Combine(d, "Resources"))) ?? AppContext.BaseDirectory;
            var resources = Path.Combine(folder, "Resources");
            if (Directory.Exists(resources))
            {
                foreach (var file in Directory.GetFiles(resources, "*.*xml", SearchOption.AllDirectories))
                {
                    // The qualifier after the dash is dropped, so all values folders, including
                    // language variants, load into one table and the file read last wins, whereas
                    // Android picks by device configuration.
                    var kind = Path.GetFileName(Path.GetDirectoryName(file)).Split('-')[0];
                    if (kind == "values")
                    {
                        LoadValues(XElement.Load(file));
                    }
                    else
                    {
                        files[kind + "/" + Path.GetFileNameWithoutExtension(file)] = file;
                    }
                }
            }
            var manifestPath = Path.Combine(folder, "Properties", "AndroidManifest.xml");
            if (File.Exists(manifestPath))
            {
                var manifest = XElement.Load(manifestPath);
                PackageName = Attr(manifest, "package");
                VersionName = Attr(manifest, "versionName");
                AppLabel = Attr(manifest.Element("application"), "label");
            }
        }

        internal string PackageName { get; }

        internal string VersionName { get; }

        internal string AppLabel { get; }

        internal static string Attr(XElement element, string name)
        {
            return (string)element?.Attributes().FirstOrDefault(a => a.Name.LocalName == name);
        }

        private void Add(string kind, string name, int id)
        {
            names[id] = new KeyValuePair<string, string>(kind, name);
            ids[kind + "/" + name] = id;
        }

        private void LoadValues(XElement root)
        {
            foreach (var e in root.Elements())
            {
                var name = Attr(e, "name");
                switch (e.Name.LocalName)
                {
                    case "string-array":
                    case "array":
                        arrays["array/" + name] = e.Elements("item").Select(i => Unescape(i.Value)).ToArray();
                        break;
                    case "item":
                        values[Attr(e, "type") + "/" + name] = Unescape(e.Value);
                        break;
                    default:
                        values[e.Name.LocalName + "/" + name] = Unescape(e.Value);
                        break;
                }
            }
        }

        private static string Unescape(string text)
        {
            // Only trimming, outer quotes and backslash escapes are handled here; Android also
            // collapses runs of whitespace in unquoted text and reads backslash-u escapes.
            text = text.Trim();
            if (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }
            var result = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    var c = text[++i];
                    result.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else
                {
                    result.Append(text[i]);
                }
            }
            return result.ToString();
        }

        /// <summary>The id of a named resource; an id name the app's Resource class lacks gets an id of its own.</summary>
        internal int Id(string kind, string name)
        {
            if (!ids.TryGetValue(kind + "/" + name, out var id) && kind == "id")
            {
                Add(kind, name, id = nextId++);
            }
            return id;
        }

        internal string Name(int id)
        {
            return names.TryGetValue(id, out var name) ? name.Value : null;
        }

        private string Key(int id)
        {
            if (!names.TryGetValue(id, out var name))
            {
                // Android throws Resources.NotFoundException with this message, but this stub
                // throws InvalidOperationException.
                throw new InvalidOperationException(string.Format("Resource ID #0x{0:x} not found", id));
            }
            return name.Key + "/" + name.Value;
        }

        /// <summary>A string, or any other value resource as text (a colour gives its "#AARRGGBB").</summary>
        internal string GetText(int id)
        {
            return Resolve(Find(values, id));
        }

        internal string[] GetStringArray(int id)
        {
            return Find(arrays, id).Select(Resolve).ToArray();
        }

        internal XElement Load(int id)
        {
            return XElement.Load(Find(files, id));
        }

        private T Find<T>(Dictionary<string, T> table, int id)
        {
            var key = Key(id);
            return table.TryGetValue(key, out var value) ? value : throw new InvalidOperationException("Resource not found: " + key);
        }

        /// <summary>An attribute value: a reference such as "@string/name" gives that value, plain text itself.</summary>
        internal string Resolve(string value)
        {
            if (value == null || !value.StartsWith("@") || !value.Contains("/"))
            {
                return value;
            }
            var key = value.Substring(1).Replace("+", string.Empty);
            if (key.StartsWith("android:"))
            {
                // Framework references are not looked up here, so "@android:string/ok" comes back
                // as "android:string/ok", where Android would give the framework's value.
                return key;
            }
            return values.TryGetValue(key, out var text) ? Resolve(text) : value;
        }
    }
}
