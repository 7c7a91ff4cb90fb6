// Stands in for the company's server: the loads of its data endpoint, one for each criteria type the app sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	public sealed partial class Data
	{
		private const string LocationStakeholder = "Server:LocationStakeholder";

		/// <summary>The custom attributes that the master categories in a reply define, with their types.</summary>
		private static readonly string[] Definitions =
		{
			"Equipment:CustomAttribute.MasterCategoryID<-Equipment:MasterCategory.MasterCategoryID",
			"Equipment:CustomAttributeType.CustomAttributeTypeID<-Equipment:CustomAttribute.CustomAttributeTypeID"
		};

		private static readonly string[] Equipment = new[]
		{
			"Equipment:Product.ProductID<-Equipment:Asset.ProductID",
			"Equipment:Manufacturer.ManufacturerID<-Equipment:Product.ManufacturerID",
			"Equipment:MasterCategory.MasterCategoryID<-Equipment:Product.MasterCategoryID",
			"Equipment:MasterCatToChainCat.MasterCategoryID<-Equipment:MasterCategory.MasterCategoryID",
			"Equipment:Category.CategoryID<-Equipment:MasterCatToChainCat.CategoryID",
			"Equipment:Repair.AssetID<-Equipment:Asset.AssetID",
			"Customers:Building.BuildingID<-Equipment:Asset.BuildingID"
		}.Concat(Definitions).ToArray();

		private static readonly string[] Schedule =
		{
			"Scheduling:TaskInstanceShared.TaskInstanceSharedID<-Scheduling:TaskInstance.TaskInstanceSharedID",
			"Scheduling:TaskInstanceBuilding.TaskInstanceID<-Scheduling:TaskInstance.TaskInstanceID",
			"Equipment:Procedure.ProcedureID<-Scheduling:TaskInstanceBuilding.ProcedureID",
			"Scheduling:TaskInstanceAsset.TaskInstanceID<-Scheduling:TaskInstance.TaskInstanceID",
			"Equipment:Asset.AssetID<-Scheduling:TaskInstanceAsset.AssetID",
			"Logbook:TaskInstanceLogDetail.TaskInstanceLogDetailID<-Scheduling:TaskInstance.TaskInstanceLogDetailID",
			"Logbook:TemplateRevision.LogTemplateRevisionID<-Logbook:TaskInstanceLogDetail.LogTemplateRevisionID",
			"Logbook:TemplateRevisionQuestion.LogTemplateRevisionID<-Logbook:TemplateRevision.LogTemplateRevisionID",
			"Logbook:GridDimension.LogQuestionID<-Logbook:TemplateRevisionQuestion.LogQuestionID",
			"Logbook:Question.LogQuestionID<-Logbook:TemplateRevisionQuestion.LogQuestionID",
			"Logbook:Question.LogQuestionID<-Logbook:GridDimension.LogSubQuestionID",
			"Logbook:TextQuestion.LogQuestionID<-Logbook:Question.LogQuestionID",
			"Logbook:DateQuestion.LogQuestionID<-Logbook:Question.LogQuestionID",
			"Logbook:ChoiceQuestion.LogQuestionID<-Logbook:Question.LogQuestionID",
			"Logbook:QuestionOption.LogQuestionID<-Logbook:Question.LogQuestionID",
			"Logbook:GridQuestion.LogQuestionID<-Logbook:Question.LogQuestionID",
			"Logbook:Answer.TaskInstanceID<-Scheduling:TaskInstance.TaskInstanceID"
		};

		private static readonly string[] WorkOrders =
		{
			"WorkOrders:TimeLog.TicketID<-WorkOrders:Ticket.TicketID",
			"WorkOrders:MaterialCost.TicketID<-WorkOrders:Ticket.TicketID",
			"WorkOrders:TicketStakeholder.TicketID<-WorkOrders:Ticket.TicketID",
			"WorkOrders:Stakeholder.StakeholderID<-WorkOrders:TicketStakeholder.StakeholderID"
		};

		private bool Load(string type)
		{
			int? id;
			switch (type)
			{
				case "Customers.SessionState:LocationContext.Identifier":
					id = Criteria("LocationID");
					var account = Account(id.Value);
					Add(new[] { account });
					Add(Rows("Customers.SessionState:FacilityContact", "FacilityID", id));
					if (!(bool)account["IsFenvarenUser"] || !(bool)account["HasMobileAccess"] || !(bool)account["IsLinkedToLocation"])
						return true;
					UnitWithAncestry(id.Value);
					if (true.Equals(Option("IncludeEverything")))
					{
						Add(Rows("Equipment:Asset", a => Rows("Customers:Building", "FacilityID", id).Any(b => Text(b["BuildingID"]) == Text(a["BuildingID"]))));
						Add(Rows("Scheduling:TaskInstance", "FacilityID", id));
						Add(Rows("WorkOrders:Ticket", "FacilityID", id));
						Follow(Schedule);
						Follow(Equipment);
						Follow(WorkOrders);
					}
					return true;
				case "Customers.SessionState:AccountInformation.Identifier":
					id = Criteria("Buid");
					Add(new[] { Account(id.Value) });
					Add(Rows("Customers.SessionState:FacilityContact", "FacilityID", id));
					return true;
				case "Customers:BusinessUnit.Identifier":
					UnitWithAncestry(Criteria("BusinessUnitID").Value);
					return true;
				case "Customers:BusinessUnit.FromParentCriteria":
					id = Criteria("ParentBusinessUnitID");
					var children = id == null
						? _user["BusinessUnitIDs"].AsArray().Select(u => (int)u)
						: Rows("Customers:BusinessUnitAncestry").Select(Levels).Where(l => l.Length > 1 && l[l.Length - 2] == id).Select(l => l.Last()).Where(Visible);
					foreach (var child in children)
						UnitAlone(child);
					_options["ParentBusinessUnitID"] = id;
					return true;
				case "Customers:BusinessUnit.FromNameSearchCriteria":
				case "Customers:Facility.SearchIdentifier":
					// Facility.SearchIdentifier has no members: its text arrives as the only segment.
					var facilitiesOnly = type.StartsWith("Customers:Facility");
					var query = facilitiesOnly ? _criteria.Keys.SingleOrDefault() : _criteria["Query"];
					foreach (var unit in Rows("Customers:BusinessUnit", u => (!facilitiesOnly || Int(u["BusinessUnitTypeID"]) == 11) && Visible(Int(u["BusinessUnitID"]).Value)
						&& query != null && ((string)u["Name"]).Contains(query.Trim(), StringComparison.OrdinalIgnoreCase)).ToList())
						UnitWithAncestry(Int(unit["BusinessUnitID"]).Value);
					return true;
				case "Customers:BuildingName.FromBusinessUnitCriteria":
					id = Criteria("BusinessUnitID");
					Add(Rows("Customers:Building", b => Within(Int(b["FacilityID"]).Value, id.Value)).Select(b => (string)b["Name"]).Distinct()
						.Select(n => Row("Customers:BuildingName", "Name", n)));
					return true;
				case "Scheduling:ProgramFeature.Identifier":
					Add(Rows("Scheduling:ProgramFeature"));
					return true;
				case "Scheduling:TaskInstance.Identifier":
				case "Scheduling:TaskInstance.FromLocationCriteria":
					Add(_criteria.ContainsKey("LocationID")
						? Rows("Scheduling:TaskInstance", "FacilityID", Criteria("LocationID"))
						: Rows("Scheduling:TaskInstance", "TaskInstanceID", Criteria("TaskInstanceID")));
					Follow(Schedule);
					Follow(Equipment);
					return true;
				case "WorkOrders:Codes.Identifier":
					Add(Rows("WorkOrders:Category").Concat(Rows("WorkOrders:Status")).Concat(Rows("WorkOrders:Priority")));
					return true;
				case "WorkOrders:Ticket.Identifier":
					Add(Rows("WorkOrders:Ticket", t => Int(t["FacilityID"]) == Criteria("FacilityID") && Int(t["TicketID"]) == Criteria("TicketID")));
					Follow(WorkOrders);
					Versions();
					return true;
				case "WorkOrders:Ticket.FromFacilityCriteria":
					var tickets = Rows("WorkOrders:Ticket", "FacilityID", Criteria("FacilityID")).ToList();
					if (true.Equals(Option("OnlyOpenCount")))
						_options["OpenCount"] = tickets.Count(t => Int(t["StatusID"]) != 3);
					else
						Add(tickets);
					Follow(WorkOrders);
					return true;
				case "WorkOrders:Ticket.SearchCriteria":
					Search();
					return true;
				case "WorkOrders:Preferences.Identifier":
					Add(new[] { Preferences(Criteria("PersonID"), Criteria("FacilityID").Value) });
					Add(LocationStakeholders(Criteria("FacilityID").Value));
					return true;
				case "Equipment:Category.FromChainCriteria":
					Add(Rows("Equipment:Category", "ChainBusinessUnitID", Criteria("ChainID")));
					Follow("Equipment:MasterCatToChainCat.CategoryID<-Equipment:Category.CategoryID",
						"Equipment:MasterCategory.MasterCategoryID<-Equipment:MasterCatToChainCat.MasterCategoryID");
					Follow(Definitions);
					return true;
				case "Equipment:Asset.FacilitySearchCriteria":
					id = Criteria("FacilityID");
					var assets = Rows("Equipment:Asset", a => Rows("Customers:Building", "FacilityID", id).Any(b => Text(b["BuildingID"]) == Text(a["BuildingID"]))
						&& (Criteria("BuildingID") == null || Int(a["BuildingID"]) == Criteria("BuildingID"))
						&& new[] { "Description", "WhereLocated", "SerialNumber", "TagNumber" }.All(k => Matches(a[k], k))
						&& (_criteria.GetValueOrDefault("IncludeRetired") == "True" || Int(a["StatusID"]) != 2) && OfProduct(a));
					Window(assets, "AssetID", "Equipment:Asset.SortOrder");
					Follow(Equipment);
					if (_criteria.GetValueOrDefault("IncludeCustomAttributes") == "True")
						AttributeValues("IncludeCustomAttributes");
					return true;
				case "Equipment:Product.SearchCriteria":
					Add(Rows("Equipment:Category", c => Int(c["ChainBusinessUnitID"]) == Criteria("ChainID") && Matches(c["Name"], "CategoryName")));
					Follow("Equipment:MasterCatToChainCat.CategoryID<-Equipment:Category.CategoryID");
					var categories = Replied("Equipment:MasterCatToChainCat").Select(c => Text(c["MasterCategoryID"])).ToList();
					var makers = Rows("Equipment:Manufacturer", m => Matches(m["Name"], "ManufacturerName")).Select(m => Text(m["ManufacturerID"])).ToList();
					Window(Rows("Equipment:Product", p => categories.Contains(Text(p["MasterCategoryID"])) && makers.Contains(Text(p["ManufacturerID"])) && Matches(p["ModelNumber"], "ModelNumber")),
						"ProductID", "Equipment:Product.SortOrder");
					Follow("Equipment:Manufacturer.ManufacturerID<-Equipment:Product.ManufacturerID",
						"Equipment:MasterCategory.MasterCategoryID<-Equipment:Product.MasterCategoryID");
					Follow(Definitions);
					if (true.Equals(Option("IncludeCustomAttributes")))
						AttributeValues(null);
					return true;
			}
			return false;
		}

		private object Option(string key)
		{
			object value;
			return _options.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>Whether a member holds the text the criteria member of that name asks for (or it asks for none).</summary>
		private bool Matches(JsonNode value, string criteria)
		{
			string text;
			return !_criteria.TryGetValue(criteria, out text) || text == null || (Text(value) ?? "").Contains(text, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether an asset's product has the make and model and a chain category the criteria ask for.</summary>
		private bool OfProduct(JsonObject asset)
		{
			var product = Rows("Equipment:Product", "ProductID", asset["ProductID"]).First();
			var maker = Rows("Equipment:Manufacturer", "ManufacturerID", product["ManufacturerID"]).First();
			var categories = Rows("Equipment:MasterCatToChainCat", "MasterCategoryID", product["MasterCategoryID"]).SelectMany(m => Rows("Equipment:Category", "CategoryID", m["CategoryID"]));
			return Matches((string)maker["Name"] + ": " + (string)(product["WebModelNumber"] ?? product["ModelNumber"]), "MakeAndModel")
				&& (_criteria.GetValueOrDefault("CategoryName") == null || categories.Any(c => Matches(c["Name"], "CategoryName")));
		}

		/// <summary>The attribute values of the products and assets in the reply, after the flag that asks the client to build them on assets.</summary>
		private void AttributeValues(string flag)
		{
			if (flag != null)
				Add(new[] { Row("String", "Text", flag) });
			Follow("Equipment:ProductAttribute.ProductID<-Equipment:Product.ProductID", "Equipment:AssetAttribute.AssetID<-Equipment:Asset.AssetID");
		}

		/// <summary>The first WindowSize rows with a sort order row each.</summary>
		private void Window(IEnumerable<JsonObject> rows, string key, string sortOrder)
		{
			var size = Criteria("WindowSize") ?? 50;
			var window = rows.Take(size == 0 ? 50 : size).ToList();
			Add(window);
			Add(window.Select((r, i) => Row(sortOrder, "SortOrdinal", i, key, Int(r[key]))));
		}

		private void Search()
		{
			var statusFilter = Criteria("StatusIDFilter");
			var title = _criteria.GetValueOrDefault("TitleFilter");
			var tickets = Rows("WorkOrders:Ticket", t => Int(t["FacilityID"]) == Criteria("LocationBusinessUnitID")
				&& (Criteria("WorkOrderIDFilter") == null || Int(t["TicketID"]) == Criteria("WorkOrderIDFilter"))
				&& (Criteria("PriorityIDFilter") == null || Int(t["PriorityID"]) == Criteria("PriorityIDFilter"))
				&& (Criteria("AssetID") == null || Int(t["AssetID"]) == Criteria("AssetID"))
				&& (statusFilter == null || (statusFilter == 0 ? Int(t["StatusID"]) != 3 : statusFilter == 255 ? (bool)t["WasEverClosed"] && Int(t["StatusID"]) != 3 : Int(t["StatusID"]) == statusFilter))
				&& (Criteria("CreatedWhoFilter") == null || Int(t["CreatedByPersonID"]) == Criteria("CreatedWhoFilter"))
				&& Matches(t["RoomOrArea"], "ApartmentOrRoomNumberFilter") && Matches(t["Title"], "TitleFilter")
				&& Matches(t["CustomCategoryName"] ?? Rows("WorkOrders:Category", "CategoryID", t["CategoryID"]).Select(c => c["Name"]).FirstOrDefault(), "CategoryDescriptionFilter")
				&& Matches(t["CustomAssignedToName"] ?? (JsonNode)((string)t["AssignedToFirstName"] + " " + (string)t["AssignedToLastName"]), "AssignedToFilter")
				&& InRange(t["DueDate"], "DueDate") && InRange(t["ClosedTimestampUTC"], "ClosedWhenUTC") && InRange(t["CreatedTimestampUTC"], "CreatedWhenUTC")).ToList();
			// The numbering of SortField is not known here: the window is in work order order, turned round when not ascending.
			IEnumerable<JsonObject> sorted = tickets.OrderBy(t => Int(t["TicketID"]));
			if (_criteria.GetValueOrDefault("SortDirection") == "False")
				sorted = sorted.Reverse();
			var size = Criteria("WindowSize") ?? 0;
			Add(sorted.Skip(Math.Max(0, (Criteria("WindowPosition") ?? 0) - 1)).Take(size == 0 ? int.MaxValue : size));
			if (_criteria.GetValueOrDefault("IncludeDetailsAndHistory") == "True")
			{
				Follow(WorkOrders);
				Versions();
			}
			_options["TotalCount"] = tickets.Count;
		}

		private bool InRange(JsonNode value, string filter)
		{
			var when = Wire.Date(value);
			DateTime begin, end;
			var hasBegin = DateTime.TryParse(_criteria.GetValueOrDefault(filter + "BeginFilter"), null, System.Globalization.DateTimeStyles.AdjustToUniversal, out begin);
			var hasEnd = DateTime.TryParse(_criteria.GetValueOrDefault(filter + "EndFilter"), null, System.Globalization.DateTimeStyles.AdjustToUniversal, out end);
			return (!hasBegin || when >= begin) && (!hasEnd || when <= end);
		}

		/// <summary>The stakeholders of a facility, kept as links (never sent) to stored stakeholders.</summary>
		private IEnumerable<JsonObject> LocationStakeholders(int facility)
		{
			var ids = Rows(LocationStakeholder, "FacilityID", facility).Select(l => Text(l["StakeholderID"])).ToList();
			return Rows("WorkOrders:Stakeholder", s => ids.Contains(Text(s["StakeholderID"])));
		}

		/// <summary>A person's e-mail preferences at a facility (person 0: the signed-in user), made on first use.</summary>
		private JsonObject Preferences(int? person, int facility)
		{
			var who = person == null || person == 0 ? Person : person.Value;
			var row = Rows("WorkOrders:Preferences", p => Int(p["PersonID"]) == who && Int(p["FacilityID"]) == facility).FirstOrDefault();
			if (row == null)
				_store.Table("WorkOrders:Preferences").Add(row = Wire.Normalize(Row("WorkOrders:Preferences", "PersonID", who, "FacilityID", facility)));
			return row;
		}
	}
}
