namespace AndroidFENVAREN.Services.Tasks
{
    /// <summary>
    /// A class for holding data related to an item to show in a DashboardList control.
    /// </summary>
    public class DashboardListItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AndroidFENVAREN.Services.Tasks.DashboardListItem"/> class with the specified type, title, count, and icon.
        /// </summary>
        /// <param name='type'>
        /// The DashboardFilterType this item represents.
        /// </param>
        /// <param name='title'>
        /// The title to show in the row item.
        /// </param>
        /// <param name='count'>
        /// The number to show in the circle area.
        /// </param>
        /// <param name='iconId'>
        /// The icon to show next to the list item.
        /// </param>
        public DashboardListItem (DashboardFilterType type, string title, int count, int iconId)
        {
            // IsCritical is not set here and stays false until the caller sets it.
            this.DashboardFilterType = type;
            Title = title;
            Count = count;
            IconId = iconId;
        }

        /// <summary>
        /// Gets or sets the type of dashboard item this instance represents.
        /// </summary>
        public DashboardFilterType DashboardFilterType {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        public int Count {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        public int IconId {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is critical.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is critical; otherwise, <c>false</c>.
        /// </value>
        public bool IsCritical {
            get;
            set;
        }
    }
}
