// Stands in for the company's server: its wire, spoken with the app's own data types and JSON formatter
// (registered under the same type mappings as the app's LoginHelper), so names and type monikers match.
// Rows are kept as JSON objects: "__type" (the moniker) and the members the data type serializes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace Server
{
	public static class Wire
	{
		public static readonly FormatterBase Formatter;
		private static readonly Dictionary<string, Assembly> Assemblies = new Dictionary<string, Assembly>
		{
			{ "ChangeTracking", typeof(GALRALIX.Data.ChangeTracking.FieldChange).Assembly },
			{ "Common", typeof(ReplacementIdentifier<>).Assembly },
			{ "Customers", typeof(PELRETO.FENVAREN.Customers.Data.BusinessUnit).Assembly },
			{ "Customers.SessionState", typeof(PELRETO.FENVAREN.Customers.Data.LocationContext).Assembly },
			{ "Equipment", typeof(PELRETO.FENVAREN.Equipment.Data.Asset).Assembly },
			{ "Logbook", typeof(PELRETO.FENVAREN.Logbook.Data.Answer).Assembly },
			{ "Scheduling", typeof(PELRETO.FENVAREN.Scheduling.Data.TaskInstance).Assembly },
			{ "WorkOrders", typeof(PELRETO.FENVAREN.WorkOrders.Data.Ticket).Assembly }
		};
		private static readonly Dictionary<string, JsonObject> Templates = new Dictionary<string, JsonObject>();
		private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		private static readonly Regex DateText = new Regex(@"""/Date\((-?\d+)\)/""");

		static Wire()
		{
			foreach (var mapping in Assemblies)
				RemotingManager.RegisterTypeMapping(mapping.Key, mapping.Value);
			Formatter = FormatterBase.Create(SerializationFormat.Json, true);
		}

		/// <summary>JSON text the formatter reads: dates as "\/Date(ms)\/".</summary>
		public static string Text(JsonNode node)
		{
			return DateText.Replace(node.ToJsonString(Plain), @"""\/Date($1)\/""");
		}

		public static JsonNode Parse(string text)
		{
			return JsonNode.Parse(text);
		}

		/// <summary>A row as the data type writes it: any members the row lacks taken from an empty instance.</summary>
		public static JsonObject Normalize(JsonObject row)
		{
			var moniker = (string)row["__type"];
			var full = Template(moniker);
			foreach (var member in row.Where(m => m.Key != "__type"))
				full[member.Key] = member.Value == null ? null : member.Value.DeepClone();
			return Parse(Formatter.Serialize(Formatter.Deserialize(Text(full)))).AsObject();
		}

		/// <summary>
		/// The members of an empty instance of the type that writes itself under this moniker (some data types write
		/// under a former name, so the templates are found by writing one of every serializable type).
		/// </summary>
		private static JsonObject Template(string moniker)
		{
			lock (Templates)
			{
				if (Templates.Count == 0)
					foreach (var type in Assemblies.Values.SelectMany(a => a.GetTypes())
						.Where(t => typeof(ISerializable).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && !typeof(Exception).IsAssignableFrom(t)))
					{
						try
						{
							var template = Parse(Formatter.Serialize(RuntimeHelpers.GetUninitializedObject(type))).AsObject();
							var name = (string)template["__type"];
							if (name != null && (!Templates.ContainsKey(name) || name.EndsWith(":" + type.Name)))
								Templates[name] = template;
						}
						catch (ArgumentException)
						{
						}
					}
				return Templates[moniker].DeepClone().AsObject();
			}
		}

		public static JsonNode Date(DateTime utc)
		{
			return "/Date(" + (long)(utc - DateTime.UnixEpoch).TotalMilliseconds + ")/";
		}

		public static DateTime? Date(JsonNode value)
		{
			var match = value == null ? null : Regex.Match((string)value, @"^/Date\((-?\d+)\)/$");
			return match != null && match.Success ? DateTime.UnixEpoch.AddMilliseconds(long.Parse(match.Groups[1].Value)) : (DateTime?)null;
		}

		/// <summary>
		/// The reply: the options first, then each row revived as its data type ("String" rows as their text), all
		/// written by the formatter.
		/// </summary>
		public static string Reply(IDictionary<string, object> options, IEnumerable<JsonObject> rows)
		{
			var list = new List<object> { options };
			list.AddRange(rows.Select(r => (string)r["__type"] == "String" ? (string)r["Text"] : Formatter.Deserialize(Text(r))));
			return Formatter.Serialize(list);
		}

		/// <summary>The rows of a save's body, each written again by its data type.</summary>
		public static List<JsonObject> Rows(string body)
		{
			return ((IEnumerable<object>)Formatter.Deserialize(body)).Select(o => Parse(Formatter.Serialize(o)).AsObject()).ToList();
		}
	}
}
