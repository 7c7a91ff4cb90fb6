// Stands in for the company's server: its data endpoint. The path names the criteria (type moniker, then its
// members as Name=Value), the query the options; GET loads, POST saves the state list in the body. Each reply is
// a list: the options (echoed, with the outputs added) first, then the rows the client builds its entities from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace Server
{
	public sealed partial class Data
	{
		private readonly Store _store;
		private readonly JsonObject _user;
		private readonly Dictionary<string, string> _criteria = new Dictionary<string, string>();
		private readonly Dictionary<string, object> _options = new Dictionary<string, object>();
		private readonly Dictionary<string, List<JsonObject>> _reply = new Dictionary<string, List<JsonObject>>();

		private Data(Store store, JsonObject user)
		{
			_store = store;
			_user = user;
		}

		public static void Map(WebApplication app, Store store)
		{
			app.Map("/Data/{**criteria}", async (HttpContext context) =>
			{
				if (store.Unavailable != null)
					return Results.Text(store.Unavailable, "text/plain", null, 503);
				var user = store.SessionUser(context.Request.Cookies[Authentication.CookieName]);
				if (user == null)
					return Results.Text("The session has ended; please sign in.", "text/plain", null, 401);
				var call = new Data(store, user);
				// Read from the raw target, since values may hold an escaped "/".
				var target = context.Features.Get<IHttpRequestFeature>().RawTarget.Split('?')[0];
				var segments = target.Substring(target.IndexOf("/Data/") + 6).Split('/').Select(Uri.UnescapeDataString).ToArray();
				var type = segments[0] + ":" + segments[1];
				foreach (var member in segments.Skip(2).Select(s => s.Split('=', 2)))
					call._criteria[member[0]] = member.Length > 1 && member[1].Length > 0 ? member[1] : null;
				foreach (var option in context.Request.Query)
					call._options[option.Key] = Typed(option.Value);
				var save = HttpMethods.IsPost(context.Request.Method);
				var body = save ? Wire.Rows(await new StreamReader(context.Request.Body).ReadToEndAsync()) : null;
				lock (store)
				{
					if (!(save ? call.Save(type, body) : call.Load(type)))
						return Results.Text("This server has no " + (save ? "save" : "load") + " for " + type + ".", "text/plain", null, 404);
				}
				return Results.Text(Wire.Reply(call._options, call._reply.Values.SelectMany(r => r)), "application/json");
			});
		}

		/// <summary>Option text from the query, as the value it stood for.</summary>
		private static object Typed(string text)
		{
			bool flag;
			int number;
			if (string.IsNullOrEmpty(text))
				return null;
			if (bool.TryParse(text, out flag))
				return flag;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : (object)text;
		}

		#region Rows

		/// <summary>A member's value as text ("5", "True", "x"), so that path, query and row values compare alike.</summary>
		private static string Text(JsonNode value)
		{
			if (value == null)
				return null;
			switch (value.GetValueKind())
			{
				case JsonValueKind.String:
					return (string)value;
				case JsonValueKind.True:
					return "True";
				case JsonValueKind.False:
					return "False";
				default:
					return value.ToJsonString();
			}
		}

		private static int? Int(JsonNode value)
		{
			var text = Text(value);
			return text == null ? (int?)null : int.Parse(text, CultureInfo.InvariantCulture);
		}

		private int? Criteria(string key)
		{
			string text;
			return _criteria.TryGetValue(key, out text) && text != null ? int.Parse(text, CultureInfo.InvariantCulture) : (int?)null;
		}

		private IEnumerable<JsonObject> Rows(string type, Func<JsonObject, bool> where = null)
		{
			return _store.Table(type).Where(where ?? (r => true));
		}

		private IEnumerable<JsonObject> Rows(string type, string key, object value)
		{
			var text = value is JsonNode ? Text((JsonNode)value) : Convert.ToString(value, CultureInfo.InvariantCulture);
			return Rows(type, r => string.Equals(Text(r[key]), text, StringComparison.OrdinalIgnoreCase));
		}

		private void Add(IEnumerable<JsonObject> rows)
		{
			foreach (var row in rows)
			{
				List<JsonObject> list;
				var type = (string)row["__type"];
				if (!_reply.TryGetValue(type, out list))
					_reply[type] = list = new List<JsonObject>();
				if (!list.Contains(row))
					list.Add(row);
			}
		}

		private IEnumerable<JsonObject> Replied(string type)
		{
			List<JsonObject> list;
			return _reply.TryGetValue(type, out list) ? list : Enumerable.Empty<JsonObject>();
		}

		/// <summary>
		/// Adds the rows each rule reaches, in order: "Type.Key&lt;-From.FromKey" adds the rows of Type whose Key is
		/// the FromKey of a row of From already in the reply.
		/// </summary>
		private void Follow(params string[] rules)
		{
			foreach (var rule in rules)
			{
				var sides = rule.Split("<-").Select(s => new { Type = s.Substring(0, s.LastIndexOf('.')), Key = s.Substring(s.LastIndexOf('.') + 1) }).ToArray();
				var values = new HashSet<string>(Replied(sides[1].Type).Select(r => Text(r[sides[1].Key])).Where(v => v != null));
				Add(Rows(sides[0].Type, r => values.Contains(Text(r[sides[0].Key]))));
			}
		}

		private static JsonObject Row(string type, params object[] members)
		{
			var row = new JsonObject { ["__type"] = type };
			for (var i = 0; i < members.Length; i += 2)
				row[(string)members[i]] = JsonSerializer.SerializeToNode(members[i + 1]);
			return row;
		}

		private static int Next(IEnumerable<JsonObject> rows, string key)
		{
			return rows.Select(r => Int(r[key]) ?? 0).DefaultIfEmpty(0).Max() + 1;
		}

		#endregion

		#region Business units

		private JsonObject Ancestry(int unit)
		{
			return Rows("Customers:BusinessUnitAncestry").FirstOrDefault(a => Levels(a).Last() == unit);
		}

		private static int[] Levels(JsonObject ancestry)
		{
			return new[] { "ChainID", "DivisionID", "RegionID", "FacilityID" }.Select(k => Int(ancestry[k])).Where(v => v != null).Select(v => v.Value).ToArray();
		}

		/// <summary>Whether a unit is the other or below it.</summary>
		private bool Within(int unit, int other)
		{
			var ancestry = Ancestry(unit);
			return ancestry != null && Levels(ancestry).Contains(other);
		}

		private bool Visible(int unit)
		{
			return _user["BusinessUnitIDs"].AsArray().Any(u => Within(unit, (int)u) || Within((int)u, unit));
		}

		/// <summary>A business unit row, with its dashboard counts when the options ask for them.</summary>
		private JsonObject Unit(int id)
		{
			var row = Rows("Customers:BusinessUnit", "BusinessUnitID", id).First();
			if (Option("IsMobile") == null)
				return row;
			var facilities = Rows("Customers:BusinessUnit", r => Int(r["BusinessUnitTypeID"]) == 11 && Within(Int(r["BusinessUnitID"]).Value, id)).Select(r => Text(r["BusinessUnitID"])).ToList();
			var overdue = Rows("Scheduling:TaskInstance", t => facilities.Contains(Text(t["FacilityID"])) && Int(t["StatusID"]) == 1 && Wire.Date(t["DueDate"]) < DateTime.UtcNow.Date).ToList();
			row = row.DeepClone().AsObject();
			row["IsDashboardDataLoaded"] = true;
			row["OverdueTaskInstanceCount"] = overdue.Count;
			row["OverdueRegulatoryTICount"] = overdue.Count(t => Int(t["CategoryID"]) == 0);
			row["FacilityCount"] = facilities.Count;
			return row;
		}

		/// <summary>A unit with its ancestry, the rows of every unit in it, its chain, and a facility's own rows (no rows for a unit not found).</summary>
		private void UnitWithAncestry(int id)
		{
			var ancestry = Ancestry(id);
			if (ancestry == null)
				return;
			Add(new[] { ancestry });
			Add(Levels(ancestry).Select(Unit));
			Add(Rows("Customers:Chain", "ChainID", Levels(ancestry)[0]));
			Add(Rows("Customers:Facility", "FacilityID", id));
			Add(Rows("Customers:Building", "FacilityID", id));
		}

		/// <summary>A unit on its own (no ancestry), with its chain or facility row.</summary>
		private void UnitAlone(int id)
		{
			Add(new[] { Unit(id) });
			Add(Rows("Customers:Chain", "ChainID", id));
			Add(Rows("Customers:Facility", "FacilityID", id));
		}

		private JsonObject Account(int location)
		{
			var row = _user["Account"].DeepClone().AsObject();
			row["__type"] = "Customers.SessionState:AccountInformation";
			row["IsLinkedToLocation"] = _user["BusinessUnitIDs"].AsArray().Any(u => Within(location, (int)u));
			return Wire.Normalize(row);
		}

		private int Person
		{
			get { return (int)_user["Account"]["PersonId"]; }
		}

		#endregion
	}
}
