// Stands in for the company's server: the saves of its data endpoint (work orders, tasks with their logbook
// answers, assets, e-mail preferences), which update the store and answer with the rows as now stored.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	public sealed partial class Data
	{
		private static readonly Dictionary<string, string> AssetMembers = new Dictionary<string, string>
		{
			{ "MasterItemID", "ProductID" }, { "BuildingID", "BuildingID" }, { "Status", "StatusID" }, { "OwnershipStatus", "OwnershipStatusID" },
			{ "Description", "Description" }, { "SerialNumber", "SerialNumber" }, { "PurchasedFrom", "VendorName" },
			{ "PurchasedMonth", "PurchasedMonth" }, { "PurchasedDay", "PurchasedDay" }, { "PurchasedYear", "PurchasedYear" },
			{ "WarrantyDetails", "WarrantyDetails" }, { "WhereLocated", "WhereLocated" }, { "Notes", "Notes" },
			{ "IDTagNum", "TagNumber" }, { "LOTOInstructions", "LOTOInstructions" }, { "AssetTagID", "TagID" }
		};

		private const string TicketVersion = "ChangeTracking:Snapshot`1 WorkOrders:Ticket";

		/// <summary>The tables of a work order's rows that have versions, each with the type of its versions.</summary>
		private static readonly Dictionary<string, string> Versioned = new Dictionary<string, string>
		{
			{ "WorkOrders:Ticket", TicketVersion }, { "WorkOrders:TimeLog", "ChangeTracking:Snapshot`1 WorkOrders:TicketLogEntry" },
			{ "WorkOrders:MaterialCost", "ChangeTracking:Snapshot`1 WorkOrders:TicketMaterialCost" },
			{ "WorkOrders:TicketStakeholder", "ChangeTracking:Snapshot`1 WorkOrders:TicketStakeholder" }, { "WorkOrders:Stakeholder", "ChangeTracking:Snapshot`1 WorkOrders:Stakeholder" }
		};

		private static readonly string[] AnswerKey =
			{ "TaskInstanceLogDetailID", "TaskInstanceID", "ItemID", "ProcedureID", "LogTemplateRevisionQuestionID", "LogGridDimensionID", "LogGridSequenceID" };

		private bool Save(string type, List<JsonObject> body)
		{
			switch (type)
			{
				case "WorkOrders:Ticket.Identifier":
					SaveTicket(body);
					return true;
				case "Scheduling:TaskInstance.Identifier":
					SaveTask(body);
					return true;
				case "Equipment:Asset.Identifier":
					SaveAsset(body);
					return true;
				case "WorkOrders:Preferences.Identifier":
					var sent = body.First(r => (string)r["__type"] == "WorkOrders:Preferences");
					var stored = Preferences(Criteria("PersonID"), Criteria("FacilityID").Value);
					foreach (var member in sent.Where(m => m.Key.StartsWith("Wants")).ToList())
						stored[member.Key] = member.Value.DeepClone();
					Add(new[] { stored });
					// The addresses are the facility's, kept as links of the facility to stored stakeholders.
					var links = _store.Table(LocationStakeholder);
					links.RemoveAll(l => Int(l["FacilityID"]) == Int(stored["FacilityID"]));
					links.AddRange(Stakeholders(body).Select(h => Row(LocationStakeholder, "FacilityID", Int(stored["FacilityID"]), "StakeholderID", Int(h["StakeholderID"]))));
					Add(LocationStakeholders(Int(stored["FacilityID"]).Value));
					return true;
			}
			return false;
		}

		private static IEnumerable<JsonObject> OfType(IEnumerable<JsonObject> rows, string type)
		{
			return rows.Where(r => (string)r["__type"] == type);
		}

		/// <summary>Puts a row in place of the stored one (or adds it) and returns it.</summary>
		private JsonObject Store(string type, JsonObject old, JsonObject row)
		{
			var table = _store.Table(type);
			var index = table.IndexOf(old);
			if (index < 0)
				table.Add(row);
			else
				table[index] = row;
			return row;
		}

		private static JsonObject AssetAttribute(JsonObject asset, JsonNode attribute, JsonNode value)
		{
			return Wire.Normalize(Row("Equipment:AssetAttribute", "AssetID", Int(asset["AssetID"]), "CustomAttributeID", Int(attribute), "Value", Text(value)));
		}

		/// <summary>Records that a row made offline has its online identifier now.</summary>
		private void Replaced(string type, int offline, int online)
		{
			if (offline != online && offline != 0)
				Add(new[] { Row("Common:ReplacementIdentifier`1 WorkOrders:" + type, "OfflineID", offline, "OnlineID", online) });
		}

		private void SaveTicket(List<JsonObject> body)
		{
			int facility = Criteria("FacilityID").Value, sent = Criteria("TicketID").Value, online;
			var tickets = _store.Table("WorkOrders:Ticket");
			var key = "WorkOrders:Ticket/" + sent;
			if (!_store.Replacements.TryGetValue(key, out online))
				online = sent;
			var old = tickets.FirstOrDefault(t => Int(t["FacilityID"]) == facility && Int(t["TicketID"]) == online);
			if (old == null && true.Equals(Option("IsNew")))
				_store.Replacements[key] = online = Next(tickets, "TicketID");
			else if (old == null)
				throw new InvalidOperationException("There is no work order " + sent + " at facility " + facility + ".");
			var before = Parts(facility, online);
			var now = Wire.Date(DateTime.UtcNow);
			var row = OfType(body, "WorkOrders:Ticket").First().DeepClone().AsObject();
			row["FacilityID"] = facility;
			row["TicketID"] = online;
			foreach (var member in new[] { "CreatedByPersonID", "CreatedByFirstName", "CreatedByLastName", "CreatedTimestampUTC", "WasEverClosed", "ClosedByPersonID", "ClosedTimestampUTC" })
				row[member] = old == null ? null : old[member] == null ? null : old[member].DeepClone();
			if (old == null)
				Stamp(row, "Created", now);
			Stamp(row, "LastUpdated", now);
			var closed = Int(row["StatusID"]) == 3;
			if (closed && (old == null || !(bool)old["IsClosed"]))
			{
				row["ClosedByPersonID"] = Person;
				row["ClosedTimestampUTC"] = now.DeepClone();
			}
			row["IsNew"] = false;
			row["IsClosed"] = closed;
			row["WasEverClosed"] = closed || (bool)(row["WasEverClosed"] ?? false);
			var assignee = Rows("Customers.SessionState:FacilityContact", "PersonID", row["AssignedToPersonID"]).Select(c => ((string)c["PersonName"]).Split(' ', 2)).FirstOrDefault();
			row["AssignedToFirstName"] = assignee == null ? null : assignee[0];
			row["AssignedToLastName"] = assignee == null || assignee.Length < 2 ? null : assignee[1];
			Add(new[] { Store("WorkOrders:Ticket", old, Wire.Normalize(row)), Row("WorkOrders:Ticket.Identifier", "FacilityID", facility, "TicketID", online) });
			Replaced("Ticket", sent, online);

			SaveChildren(body, "WorkOrders:TimeLog", "TimeLogID", "TicketLogEntry", facility, online);
			SaveChildren(body, "WorkOrders:MaterialCost", "MaterialCostID", "TicketMaterialCost", facility, online);
			_store.Table("WorkOrders:TicketStakeholder").RemoveAll(l => Int(l["TicketID"]) == online);
			foreach (var stakeholder in Stakeholders(body))
				_store.Table("WorkOrders:TicketStakeholder").Add(Wire.Normalize(Row("WorkOrders:TicketStakeholder", "FacilityID", facility, "TicketID", online, "StakeholderID", Int(stakeholder["StakeholderID"]))));
			Version(old, before, facility, online);
			Follow(WorkOrders);
			Versions();
		}

		/// <summary>
		/// Retires the open versions of a work order's rows that a save changed or removed and records the rows it
		/// changed or added, made by the signed-in user now; a work order saved for the first time since the seed gets
		/// its seed rows (before: as they were) as versions first, made by its creator.
		/// </summary>
		private void Version(JsonObject old, List<JsonObject> before, int facility, int ticket)
		{
			var mine = Versions(facility, ticket);
			var id = _store.Table(TicketVersion).Select(v => (long)v["CreatedTransaction"]["TransactionID"]).DefaultIfEmpty(0).Max();
			if (old != null && mine.Count == 0)
			{
				var seed = Transaction(++id, Wire.Date(old["CreatedTimestampUTC"]).Value, old, "CreatedBy");
				mine.AddRange(before.Select(r => Record(seed, r)));
			}
			var now = Transaction(++id, DateTime.UtcNow, _user["Account"], null);
			var open = mine.Where(v => (long)v["RetiredTransaction"]["TransactionID"] == 0).ToList();
			var after = Parts(facility, ticket);
			foreach (var version in open.Where(v => !after.Any(r => JsonNode.DeepEquals(r, v["Entity"]))))
				version["RetiredTransaction"] = now.DeepClone();
			foreach (var row in after.Where(r => !open.Any(v => JsonNode.DeepEquals(r, v["Entity"]))))
				Record(now, row);
		}

		/// <summary>A work order's stored rows that have versions: its own, its children's and the stakeholder of each link.</summary>
		private List<JsonObject> Parts(int facility, int ticket)
		{
			var rows = Versioned.Keys.SelectMany(t => Rows(t, r => Int(r["FacilityID"]) == facility && Int(r["TicketID"]) == ticket)).ToList();
			var linked = OfType(rows, "WorkOrders:TicketStakeholder").Select(l => Text(l["StakeholderID"])).ToList();
			return rows.Concat(Rows("WorkOrders:Stakeholder", s => linked.Contains(Text(s["StakeholderID"])))).ToList();
		}

		/// <summary>
		/// The versions of a work order's rows; a stakeholder's versions are made with (and retired with) the link's, as
		/// the client pairs them by their created transaction.
		/// </summary>
		private List<JsonObject> Versions(int facility, int ticket)
		{
			var mine = Versioned.Values.SelectMany(t => Rows(t, v => Int(v["Entity"]["FacilityID"]) == facility && Int(v["Entity"]["TicketID"]) == ticket)).ToList();
			var links = mine.Where(v => (string)v["__type"] == Versioned["WorkOrders:TicketStakeholder"]).Select(Link).ToList();
			mine.AddRange(Rows(Versioned["WorkOrders:Stakeholder"], v => links.Contains(Link(v))));
			return mine;
		}

		private static string Link(JsonObject version)
		{
			return Text(version["Entity"]["StakeholderID"]) + "/" + Text(version["CreatedTransaction"]["TransactionID"]);
		}

		/// <summary>Adds the versions of the work orders in the reply.</summary>
		private void Versions()
		{
			foreach (var ticket in Replied("WorkOrders:Ticket").ToList())
				Add(Versions(Int(ticket["FacilityID"]).Value, Int(ticket["TicketID"]).Value));
		}

		private JsonObject Record(JsonObject created, JsonObject row)
		{
			var version = new JsonObject { ["__type"] = Versioned[(string)row["__type"]], ["CreatedTransaction"] = created.DeepClone(), ["RetiredTransaction"] = Transaction(0, new DateTime(9999, 12, 31), null, null), ["Entity"] = row.DeepClone() };
			_store.Table((string)version["__type"]).Add(version);
			return version;
		}

		/// <summary>A transaction as the wire writes it; who: a row with the person's ID and names under the prefix.</summary>
		private static JsonObject Transaction(long id, DateTime utc, JsonNode who, string prefix)
		{
			return new JsonObject
			{
				["__type"] = "ChangeTracking:Transaction", ["TransactionID"] = id, ["WhenUtc"] = utc.Ticks,
				["WhoID"] = who == null ? 0 : Int(who[prefix == null ? "PersonId" : prefix + "PersonID"]), ["WhoFirstName"] = who == null ? null : who[prefix + "FirstName"]?.DeepClone(),
				["WhoLastName"] = who == null ? null : who[prefix + "LastName"]?.DeepClone()
			};
		}

		/// <summary>The stored stakeholder of each address sent, added where there is none.</summary>
		private List<JsonObject> Stakeholders(List<JsonObject> body)
		{
			var stakeholders = _store.Table("WorkOrders:Stakeholder");
			var found = new List<JsonObject>();
			foreach (var email in OfType(body, "WorkOrders:Stakeholder").Select(s => (string)s["EmailAddress"]).Distinct(StringComparer.OrdinalIgnoreCase))
			{
				var stakeholder = stakeholders.FirstOrDefault(s => string.Equals((string)s["EmailAddress"], email, StringComparison.OrdinalIgnoreCase));
				if (stakeholder == null)
					stakeholders.Add(stakeholder = Wire.Normalize(Row("WorkOrders:Stakeholder", "StakeholderID", Next(stakeholders, "StakeholderID"), "EmailAddress", email)));
				found.Add(stakeholder);
			}
			return found;
		}

		private void Stamp(JsonObject row, string what, JsonNode now)
		{
			row[what + "ByPersonID"] = Person;
			row[what + "ByFirstName"] = _user["Account"]["FirstName"].DeepClone();
			row[what + "ByLastName"] = _user["Account"]["LastName"].DeepClone();
			row[what + "TimestampUTC"] = now.DeepClone();
		}

		/// <summary>The sent rows of a work order's child table become its stored ones; new rows get online identifiers.</summary>
		private void SaveChildren(List<JsonObject> body, string type, string id, string replacementType, int facility, int ticket)
		{
			var table = _store.Table(type);
			var kept = new List<JsonObject>();
			foreach (var sent in OfType(body, type))
			{
				var row = sent.DeepClone().AsObject();
				var old = table.FirstOrDefault(r => Int(r["TicketID"]) == ticket && Int(r[id]) == Int(sent[id]));
				row[id] = old == null ? Next(table.Concat(kept), id) : Int(sent[id]);
				row["FacilityID"] = facility;
				row["TicketID"] = ticket;
				Replaced(replacementType, Int(sent[id]).Value, Int(row[id]).Value);
				kept.Add(Wire.Normalize(row));
			}
			table.RemoveAll(r => Int(r["TicketID"]) == ticket);
			table.AddRange(kept);
		}

		private void SaveTask(List<JsonObject> body)
		{
			var id = Criteria("TaskInstanceID");
			var old = Rows("Scheduling:TaskInstance", "TaskInstanceID", id).Single();
			var row = OfType(body, "Scheduling:TaskInstance").Single().DeepClone().AsObject();
			if (Int(row["StatusID"]) == Int(old["StatusID"]))
			{
				row["Who"] = old["Who"] == null ? null : old["Who"].DeepClone();
				row["WhenStatus"] = old["WhenStatus"] == null ? null : old["WhenStatus"].DeepClone();
			}
			else if (row["Who"] == null)
			{
				row["Who"] = Person;
				row["WhenStatus"] = Wire.Date(DateTime.UtcNow);
			}
			Add(new[] { Store("Scheduling:TaskInstance", old, Wire.Normalize(row)) });

			var answers = _store.Table("Logbook:Answer");
			var stored = answers.Where(a => Int(a["TaskInstanceID"]) == id).ToList();
			var kept = new List<JsonObject>();
			foreach (var sent in OfType(body, "Logbook:Answer"))
			{
				var answer = sent.DeepClone().AsObject();
				var match = stored.FirstOrDefault(a => AnswerKey.All(k => Text(a[k]) == Text(sent[k])));
				answer["LogAnswerID"] = match == null ? Next(answers.Concat(kept), "LogAnswerID") : Int(match["LogAnswerID"]);
				kept.Add(Wire.Normalize(answer));
			}
			answers.RemoveAll(a => Int(a["TaskInstanceID"]) == id);
			answers.AddRange(kept);
			Add(kept);
		}

		private void SaveAsset(List<JsonObject> body)
		{
			var assets = _store.Table("Equipment:Asset");
			var id = Criteria("AssetID");
			var old = assets.FirstOrDefault(a => Int(a["AssetID"]) == id);
			var row = old == null ? Row("Equipment:Asset", "AssetID", Next(assets, "AssetID")) : old.DeepClone().AsObject();
			var changes = OfType(body, "ChangeTracking:FieldChange").Where(c => !((string)c["Name"]).Contains('$')).ToList();
			foreach (var change in changes)
				row[AssetMembers[(string)change["Name"]]] = change["NewValue"] == null ? null : change["NewValue"].DeepClone();
			row = Store("Equipment:Asset", old, Wire.Normalize(row));
			Add(new[] { Row("Equipment:Asset.Identifier", "AssetID", Int(row["AssetID"])) });
			// A new asset takes its product's attribute defaults; then each attribute sent ("Attributes$N$CustomSpecID", "$Value") is kept.
			var values = _store.Table("Equipment:AssetAttribute");
			if (old == null)
				values.AddRange(Rows("Equipment:ProductAttribute", "ProductID", row["ProductID"]).Select(p => AssetAttribute(row, p["CustomAttributeID"], p["DefaultValue"])).ToList());
			foreach (var sent in OfType(body, "ChangeTracking:FieldChange").Where(c => ((string)c["Name"]).StartsWith("Attributes$")).GroupBy(c => ((string)c["Name"]).Split('$')[1]))
			{
				var attribute = sent.First(c => ((string)c["Name"]).EndsWith("$CustomSpecID"))["NewValue"];
				values.RemoveAll(v => Int(v["AssetID"]) == Int(row["AssetID"]) && Int(v["CustomAttributeID"]) == Int(attribute));
				values.Add(AssetAttribute(row, attribute, sent.First(c => ((string)c["Name"]).EndsWith("$Value"))["NewValue"]));
			}
			Add(changes.Where(c => old == null || !new[] { "MasterItemID", "BuildingID" }.Contains((string)c["Name"])));
		}
	}
}
