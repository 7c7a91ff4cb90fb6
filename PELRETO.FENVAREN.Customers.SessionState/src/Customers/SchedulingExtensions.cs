/*
 * Reports whether the current location context's work schedule holds an open instance of the same
 * task, location and building that is due earlier than the given one. LocationContext.Current must
 * already be loaded.
 */
using System;
using System.Linq;

using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling;

namespace PELRETO.FENVAREN.Customers
{
    public static class SchedulingExtensions
    {
        public static bool HasDependentInstances(this TaskInstance value)
        {
            if (value == null) throw new ArgumentNullException("value");

            return LocationContext.Current.WorkSchedule.Any(ti =>
                ti.LocationID == value.LocationID
                    && ti.TaskID == value.TaskID
                    && ti.EffectiveBuilding == value.EffectiveBuilding
                    && ti.DueBy < value.DueBy
                    && ti.Status == TaskInstance.Status_Code.Open);
        }
    }
}
