using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    /// <summary>
    /// A binding list of child items that knows its parent, so that an <see cref="BindingList{T}.AddingNew"/>
    /// handler receiving the list as sender can create the new item for that parent.
    /// </summary>
    public class ParentBindingList<TParent, TItem> : BindingList<TItem>
    {
        public ParentBindingList(TParent parent, IEnumerable<TItem> items)
            : base(items == null ? new List<TItem>() : items.ToList())
        {
            Parent = parent;
        }

        public TParent Parent { get; }
    }
}
