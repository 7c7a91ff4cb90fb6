/*
 * Turns a Type into a JSON type name and back, in one of two formats chosen by Get. One format
 * uses assembly-qualified .NET names. The other writes each type as a "namespace:localName" token
 * mapped through TypeMoniker, with a closed generic written as its definition's token followed by
 * its arguments' tokens, space-separated and depth first. Parse reads the tokens back in that same
 * order, and both strategies are stateless shared instances.
 */
namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    #region Imports

    using System;
    using System.Linq;
    using System.Globalization;

    #endregion

    abstract class JsonTypeMoniker
    {
        private static readonly JsonTypeMoniker UseTypeMappingInstance = new InteroperableJsonTypeMoniker();
        private static readonly JsonTypeMoniker NoTypeMappingInstance = new DotNetJsonTypeMoniker();

        public const string TypeKey = "__type";

        public abstract string Format(Type type);
        public abstract Type Parse(string typeName);

        public static JsonTypeMoniker Get(bool useTypeMapping)
        {
            return useTypeMapping ? UseTypeMappingInstance : NoTypeMappingInstance;
        }

        sealed class DotNetJsonTypeMoniker : JsonTypeMoniker
        {
            public override string Format(Type type)
            {
                if (type == null)
                {
                    throw new ArgumentNullException("type");
                }

                return type.AssemblyQualifiedName;
            }

            public override Type Parse(string typeName)
            {
                if (typeName == null)
                {
                    throw new ArgumentNullException("typeName");
                }

                // throwOnError makes an unresolvable name throw instead of returning null.
                return Type.GetType(typeName, throwOnError: true);
            }
        }

        sealed class InteroperableJsonTypeMoniker : JsonTypeMoniker
        {
            const char NamespaceDelimiter = ':';
            
            const char TypeDelimiter = ' ';

            public override string Format(Type type)
            {
                if (type == null)
                {
                    throw new ArgumentNullException("type");
                }
                
                return Format(TypeMoniker.FromType(type));
            }

            static string Format(TypeMoniker moniker)
            {
                if (moniker == null)
                {
                    throw new ArgumentNullException("moniker");
                }

                // Example: a moniker with namespace "a", local name "B" and one parameter with
                // namespace "c" and local name "D" formats as "a:B c:D". Deeper parameters are
                // flattened in pre-order by the recursive Format calls.
                var s = moniker.Namespace + NamespaceDelimiter + moniker.LocalName;
                if (moniker.Parameters.Count == 0)
                {
                    return s;
                }

                var p = TypeDelimiter.ToString(CultureInfo.InvariantCulture);
                return string.Join(p, new[] { s }.Concat(moniker.Parameters.Select(Format)));
            }

            public override Type Parse(string typeName)
            {
                if (typeName == null)
                {
                    throw new ArgumentNullException("typeName");
                }

                var typeNames = typeName.Split(TypeDelimiter);
                var index = 0;
                return Parse(typeName, typeNames, ref index);
            }

            static Type Parse(string typeName, string[] typeNames, ref int index)
            {
                // index is shared by reference across the recursion, so each sibling argument
                // starts right after the tokens consumed by the previous argument's subtree. If
                // the tokens run out, the array access throws IndexOutOfRangeException.
                var components = typeNames[index++].Split(NamespaceDelimiter);
                
                // A token with no colon, or with more than one, is rejected, so neither segment
                // may contain a colon.
                if (components.Length != 2)
                {
                    var ex = new FormatException("The JSON type name must have two colon-delimited segments to be a valid type moniker.");
                    ex.Data.Add("typeName", typeName);
                    throw ex;
                }

                var type = TypeMoniker.FromComponents(components[0], components[1]);

                // Example: for "a:B c:D", if "a:B" maps to a generic definition with one
                // parameter, the next token "c:D" is parsed as its argument and MakeGenericType
                // closes the type.
                if (type.IsGenericTypeDefinition)
                {
                    var args = new Type[type.GetGenericArguments().Length];
                    for (var i = 0; i < args.Length; i++)
                    {
                        args[i] = Parse(typeName, typeNames, ref index);
                    }
                    type = type.MakeGenericType(args);
                }

                return type;
            }
        }
    }
}
