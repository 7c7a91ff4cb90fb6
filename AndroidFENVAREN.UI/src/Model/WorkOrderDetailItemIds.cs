/*
 * Integer identifiers for work order detail items, numbered 1 to 25 without gaps, so 0 names no
 * item. The Hours breakdown and Material cost entries come after the base fields.
 */
namespace AndroidFENVAREN.UI.Model 
{
    public enum WorkOrderDetailItemIds
    {
        Title = 1,
        RoomArea = 2,
        DueDate = 3,
        Priority = 4,
        AssignedTo = 5,
        AssignedToOther = 6,
        AdditionalDetails = 7,
        Status = 8,
        OpenDate = 9,
        InitiatedBy = 10,
        Description = 11,
        Location = 12,
        Category = 13,
        WorkOrderNr = 14,
        ReferenceNr = 15,
        Comments = 16,
        CategoryOther = 17,
        Hours = 18,
        Material = 19,
        HoursHour = 20,
        HoursMinute = 21,
        HoursPerson = 22,
        HoursPersonOther = 23,
        MaterialCost = 24,
        MaterialFor = 25
    }
}
