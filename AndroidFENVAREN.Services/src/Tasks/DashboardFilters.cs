/*
 * Supplies the predicates that decide which tasks and tickets each dashboard category shows. Each
 * property getter returns a new lambda on every read. The two GetXFilterForType methods map a
 * DashboardFilterType to one of these predicates. Any type a method does not handle, including
 * work order types passed to the task method and the reverse, gets a predicate that keeps every
 * item.
 */
using System;

using PELRETO.FENVAREN.Scheduling;
using PELRETO.FENVAREN.WorkOrders;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.Services.Tasks
{
    public static class DashboardFilters
    {
        public static Func<TaskInstance, bool> ScheduledTasks {
            get {
                // Every open task is kept here, overdue and regulatory ones included, so its count
                // overlaps those categories.
                return ti => ti.Status == TaskInstance.Status_Code.Open;
            }
        }

        public static Func<TaskInstance, bool> OverdueTasks {
            get {
                return ti => ti.IsOverdue && ti.Status == TaskInstance.Status_Code.Open;
            }
        }

        public static Func<TaskInstance, bool> RegulatoryRequirementTasks {
            get {
                return ti => ti.IsRegulatoryRequirement && ti.Status == TaskInstance.Status_Code.Open;
            }
        }

        public static Func<TaskInstance, bool> CompletedTasks {
            get {
                // Only Done counts as completed. A task whose status is neither Open nor Done
                // appears in no task filter.
                return ti => ti.Status == TaskInstance.Status_Code.Done;
            }
        }

        public static Func<Ticket, bool> WorkOrders {
            get {
                return ti => !ti.IsClosed;
            }
        }

        public static Func<Ticket, bool> OverdueWorkOrders {
            get {
                // This tests IsOverdue alone, with no IsClosed check.
                return ti => ti.IsOverdue;
            }
        }

        public static Func<Ticket, bool> CriticalWorkOrders {
            get {
                // Both conditions must hold: critical priority and not closed.
                return ti => ti.PriorityIsCritical && !ti.IsClosed;
            }
        }

        public static Func<Ticket, bool> CompletedWorkOrders {
            get {
                return ti => ti.IsClosed;
            }
        }

        public static Func<TaskInstance, bool> GetTaskFilterForType (DashboardFilterType filterType)
        {
            switch (filterType) {
            case DashboardFilterType.ScheduledTasks:
                return ScheduledTasks;

            case DashboardFilterType.OverdueTasks:
                return OverdueTasks;

            case DashboardFilterType.RegulatoryRequirementTasks:
                return RegulatoryRequirementTasks;

            case DashboardFilterType.CompletedTasks:
                return CompletedTasks;

            // An unhandled filter type keeps every task instead of throwing.
            default:
                return ti => true;
            }
        }

        public static Func<Ticket, bool> GetWorkOrderFilterForType (DashboardFilterType filterType)
        {
            switch (filterType) {
            case DashboardFilterType.WorkOrders:
                return WorkOrders;

            case DashboardFilterType.OverdueWorkOrders:
                return OverdueWorkOrders;

            case DashboardFilterType.CriticalWorkOrders:
                return CriticalWorkOrders;

            case DashboardFilterType.CompletedWorkOrders:
                return CompletedWorkOrders;

            // As with tasks, an unhandled type keeps every ticket.
            default:
                return ti => true;
            }
        }
    }
}
