using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;

namespace PrinoVex.UIFramework
{
    #region Namespace Specific Helper Classes/Structs/Enums
    /// <summary>
    /// Holds a safe reference to a <see cref="PrinoVex.UIFramework.XPListViewItem"/>.
    /// </summary>
    public class XPListViewItemCollection : System.Windows.Forms.ListView.ListViewItemCollection
    {
        #region Delegates
        public delegate void ItemAddedEventHandler(object sender, ListViewItemEventArgs e);
        public delegate void ItemRemovedEventHandler(object sender, ListViewItemEventArgs e);
        #endregion

        #region Events
        public event ItemAddedEventHandler ItemAdded;
        public event ItemRemovedEventHandler ItemRemoved;
        #endregion


        #region Constructors
        /// <summary>
        /// The owner must be an XPListView: Add, AddRange and Insert cast each item's ListView to
        /// it.
        /// </summary>
        public XPListViewItemCollection(XPListView owner) : base(owner)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a <see cref="PrinoVex.UIFramework.XPListViewItem"/>.
        /// </summary>
        public XPListViewItem Add(XPListViewItem item)
        {
            // Call base
            XPListViewItem lItem = (XPListViewItem)base.Add(item);
            // Add group to ListViewItemCollection
            ListViewAPI.AddItemToGroup((XPListView)lItem.ListView, lItem.Index, lItem.GroupIndex);
            // Raise events
            if (ItemAdded != null)
            {
                ItemAdded(this, new ListViewItemEventArgs(lItem));
            }

            return lItem;
        }


        /// <summary>
        /// This item goes into group 0, since this constructor leaves the group index at its
        /// default.
        /// </summary>
        public XPListViewItem Add(string text)
        {
            return Add(new XPListViewItem(text));
        }

        public XPListViewItem Add(string text, int imageIndex, int groupindex)
        {
            return Add(new XPListViewItem(text, imageIndex, groupindex));
        }

        /// <summary>
        /// The base adds every item first. Each item is then grouped by its final Index, and
        /// ItemAdded is raised once per item in array order.
        /// </summary>
        public void AddRange(XPListViewItem[] values)
        {
            // Call base
            base.AddRange(values);

            // Add groups and raise events
            foreach (XPListViewItem item in values)
            {
                // Add group
                ListViewAPI.AddItemToGroup((XPListView)item.ListView, item.Index, item.GroupIndex);
                // Raise events
                if (ItemAdded != null)
                {
                    ItemAdded(this, new ListViewItemEventArgs(item));
                }
            }
        }

        public bool Contains(XPListViewItem item)
        {
            return base.Contains(item);
        }

        public int IndexOf(XPListViewItem item)
        {
            return base.IndexOf(item);
        }

        public XPListViewItem Insert(int index, XPListViewItem item)
        {
            XPListViewItem xItem = (XPListViewItem)base.Insert(index, item);
            // This runs after the base insert, because before it the item has no ListView and no
            // Index to group by.
            ListViewAPI.AddItemToGroup((XPListView)xItem.ListView, xItem.Index, xItem.GroupIndex);
            if (ItemAdded != null)
            {
                // ItemAdded is raised only after the item is in the list and in its group.
                ItemAdded(this, new ListViewItemEventArgs(xItem));
            }
            return xItem;
        }

        /// <summary>
        /// This hides the base indexer, so callers that hold a ListViewItemCollection reference get
        /// the base one instead.
        /// </summary>
        public new XPListViewItem this[int displayIndex]
        {
            get { return (XPListViewItem)base[displayIndex]; }
            // Replacing an item here neither groups it nor raises ItemAdded or ItemRemoved.
            set { base[displayIndex] = value; }
        }

        public void Remove(XPListViewItem item)
        {
            // ItemRemoved is raised before removal, so handlers still find the item in the list.
            // It is raised even for an item that is not in the list.
            if (ItemRemoved != null)
            {
                ItemRemoved(this, new ListViewItemEventArgs(item));
            }
            base.Remove(item);
        }

        public void CopyTo(XPListViewItem[] array, int index)
        {
            base.CopyTo(array, index);
        }
        #endregion
    }


    public class ListViewItemEventArgs : EventArgs
    {
        #region Declaration Section
        // Here we store the ListViewItem for the event.
        private XPListViewItem mItem;
        #endregion

        #region Constructors

        #region ListViewItemEventArgs
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="item">The <see cref="XPListViewItem"/>s to associate with the event</param>
        public ListViewItemEventArgs(XPListViewItem item)
        {
            mItem = new XPListViewItem();
            // Remember it in private variable
            mItem = item;
        }
        #endregion

        #endregion

        #region Properties

        #region Item

        public XPListViewItem Item
        {
            // Handle Get
            get
            {
                // Always return the stored values
                return mItem;
            }
            // Handle Set
            set
            {
                // Set the value
                mItem = value;
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Wrapper for List View groups.
    /// </summary>
    [TypeConverter(typeof(XPListViewGroupConverter))]
    public class XPListViewGroup
    {
        #region Private Intitalizations
        private string _text;
        private int _index;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public XPListViewGroup()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">Text of the group.</param>
        /// <param name="index">Index of the group.</param>
        public XPListViewGroup(string text, int index)
        {
            _text = text;
            _index = index;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">Text of the group.</param>
        public XPListViewGroup(string text)
        {
            // The group index stays 0 with this constructor.
            _text = text;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the text of the group.
        /// </summary>
        public string GroupText
        {
            get { return this._text; }
            set { this._text = value; }
        }
        /// <summary>
        /// Gets or sets the index of the group.
        /// </summary>
        public int GroupIndex
        {
            get { return this._index; }
            set { this._index = value; }
        }
        #endregion

        /// <summary>
        /// Converts object to a string.
        /// </summary>
        /// <returns>Text of the group.</returns>
        public override string ToString()
        {
            // This gives null when no text was set, as after the parameterless constructor.
            return this._text;
        }
    }
    #endregion

    /// <summary>
    /// List view whose items go into groups by their <see cref="XPListViewItem.GroupIndex"/>.
    /// </summary>
    public class XPListView : ListView
    {
        private XPListViewItemCollection _items;

        public XPListView()
        {
            // The collection is created before the swap below, which stores this same instance.
            _items = new XPListViewItemCollection(this);
            // Mono's ListViewItemCollection(owner) keeps a list of its own (the .NET one works on the owner's):
            // make it the list view's own item collection so that both hold the same items.
            FieldInfo items = typeof(ListView).GetField("items", BindingFlags.Instance | BindingFlags.NonPublic);
            // When the lookup finds no such field, or one of another type, nothing is replaced.
            if (items != null && items.FieldType == typeof(ListView.ListViewItemCollection))
            {
                items.SetValue(this, _items);
            }
        }

        /// <summary>
        /// Gets the items of the list view.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(XPListViewItemCollectionEditor), typeof(UITypeEditor))]
        public new XPListViewItemCollection Items
        {
            // This hides ListView.Items. Code that holds a plain ListView reference gets the base
            // collection, which skips grouping and the events.
            get { return _items; }
        }
    }
}
