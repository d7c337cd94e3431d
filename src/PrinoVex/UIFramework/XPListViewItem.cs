using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    /// <summary>
    /// A <see cref="ListViewItem"/> that knows the group of the <see cref="XPListView"/> it goes into.
    /// </summary>
    [TypeConverter(typeof(XPListViewItemConverter))]
    public class XPListViewItem : ListViewItem
    {
        private int _groupIndex;

        public XPListViewItem()
        {
        }

        public XPListViewItem(string text) : base(text)
        {
        }

        public XPListViewItem(string text, int imageIndex, int groupIndex) : base(text, imageIndex)
        {
            _groupIndex = groupIndex;
        }

        /// <summary>
        /// XPListViewItemConverter serializes items as calls to this constructor, so its parameter
        /// list must stay SubItemsArray, ImageIndex, GroupIndex.
        /// </summary>
        public XPListViewItem(ListViewSubItem[] subItems, int imageIndex, int groupIndex) : base(subItems, imageIndex)
        {
            _groupIndex = groupIndex;
        }

        /// <summary>
        /// Gets the index of the group the item goes into.
        /// </summary>
        public int GroupIndex
        {
            // The group is fixed once the item is constructed. Items are grouped only when they
            // are added or inserted.
            get { return _groupIndex; }
        }

        /// <summary>
        /// Gets the sub items as an array.
        /// </summary>
        public ListViewSubItem[] SubItemsArray
        {
            get
            {
                ListViewSubItem[] subItems = new ListViewSubItem[SubItems.Count];
                ((ICollection)SubItems).CopyTo(subItems, 0);
                return subItems;
            }
        }
    }
}
