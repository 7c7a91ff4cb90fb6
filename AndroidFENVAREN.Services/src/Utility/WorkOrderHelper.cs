/*
 * Maps display labels to a work order's categories: Category.None and custom categories are keyed
 * by Selection, all others by Description; Add throws on a repeated label.
 */
using PELRETO.FENVAREN.WorkOrders;

namespace AndroidFENVAREN.Services.Utility
{
	public class WorkOrderHelper
	{
		public static System.Collections.Generic.Dictionary<string, Category> GetCategoryOptions(Ticket workOrder)
		{
			var options = new System.Collections.Generic.Dictionary<string, Category>();
			foreach (var c in workOrder.AvailableCategories)
			{
				if (c == Category.None || c.IsCustom)
				{
					options.Add(c.Selection, c);
				}
				else
				{
					options.Add(c.Description, c);
				}
			}

			return options;
		}
	}
}
