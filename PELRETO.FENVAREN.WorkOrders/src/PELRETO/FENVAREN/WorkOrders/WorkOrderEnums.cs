using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GALRALIX;
using PELRETO.FENVAREN.Equipment.Data;

namespace PELRETO.FENVAREN.WorkOrders
{
    /// <summary>
    /// Time Frames that a Due Date could be in.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1709:IdentifiersShouldBeCasedCorrectly",
        MessageId = "e",
        Justification = "FUTURE: Fix this enumeration name.")]
    public enum eDueDateTimeframe
    {
        /// <summary>
        /// Any Time Frame
        /// </summary>
        [EnumDisplayName("ANY")]
        [Description("Any")]
        Any=0,

        /// <summary>
        /// Today
        /// </summary>
        [EnumDisplayName("TODAY")]
        [Description("Today")]
        Today,

        /// <summary>
        /// Next 3 Days
        /// </summary>
        [EnumDisplayName("N3D")]
        [Description("Next 3 Days")]
        Next3Days,

        /// <summary>
        /// Next 7 Days
        /// </summary>
        [EnumDisplayName("N7D")]
        [Description("Next 7 Days")]
        Next7Days,

        /// <summary>
        /// N2W - Next 2 Weeks
        /// </summary>
        [EnumDisplayName("N2W")]
        [Description("Next 2 Weeks")]
        Next2Weeks,

        /// <summary>
        /// Next Month
        /// </summary>
        [EnumDisplayName("N1M")]
        [Description("Next Month")]
        NextMonth,


        /// <summary>
        /// Next 12 Months
        /// </summary>
        [EnumDisplayName("N12M")]
        [Description("Next 12 Months")]
        Next12Months


    }



    /// <summary>
    /// Time Frames that a closed date could be in.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1709:IdentifiersShouldBeCasedCorrectly",
        MessageId = "e",
        Justification = "FUTURE: Fix this enumeration name.")]
    public enum eClosedDateTimeframe
    {
        /// <summary>
        /// Any Time Frame
        /// </summary>
        [EnumDisplayName("ANY")]
        [Description("Any")]
        Any=0,
        
        /// <summary>
        /// Today
        /// </summary>
        [EnumDisplayName("TODAY")]
        [Description("Today")]
        Today,

        /// <summary>
        /// Last 3 Days
        /// </summary>
        [EnumDisplayName("L3D")]
        [Description("Last 3 Days")]
        Last3Days,

        /// <summary>
        /// Last 7 Days
        /// </summary>
        [EnumDisplayName("L7D")]
        [Description("Last 7 Days")]
        Last7Days,

        /// <summary>
        /// Last 2 Weeks
        /// </summary>
        [EnumDisplayName("L2W")]
        [Description("Last 2 Weeks")]
        Last2Weeks,

        /// <summary>
        /// Last Month
        /// </summary>
        [EnumDisplayName("L1M")]
        [Description("Last Month")]
        LastMonth,


        /// <summary>
        /// Last 12 Months
        /// </summary>
        [EnumDisplayName("L12M")]
        [Description("Last 12 Months")]
        Last12Months


    }




}
