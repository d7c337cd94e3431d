using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    /// <summary>
    /// XPListViewItemCollectionEditor define <see cref="XPListViewItem"/> editor.
    /// </summary>
    internal class XPListViewItemCollectionEditor : CollectionEditor
    {
        public XPListViewItemCollectionEditor(Type type)
            : base(type)
        {
        }

        protected override object CreateInstance(Type itemType)
        {
            // This always returns an XPListViewItem, whatever type is asked for, so designer-added
            // items pass the casts in XPListViewItemCollection and start in group 0.
            return new XPListViewItem();
        }

        protected override System.Type CreateCollectionItemType()
        {
            return typeof(XPListViewItem);
        }
    }

    /// <summary>
    /// XPListViewItemConverter define the <see cref="XPListViewItem"/> collection converter.
    /// </summary>
    internal class XPListViewItemConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor support lets the designer write each item into code as a
            // constructor call.
            if (destinationType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // These types must match XPListViewItem(ListViewSubItem[], int, int). The false passed
            // below marks the descriptor incomplete, so the item's other properties are also
            // written after construction.
            if (destinationType == typeof(InstanceDescriptor))
            {
                // Get the parameter of the constructor.
                Type[] paramTypes = new Type[] { typeof(ListViewItem.ListViewSubItem[]), typeof(int), typeof(int) };

                // Get the item.
                XPListViewItem item = (XPListViewItem)value;

                // Get the value of constructor parameter by the index.
                object[] paramValues = new object[] { item.SubItemsArray, item.ImageIndex, item.GroupIndex };

                // Return the <see cref="XPListViewItem"/> instance descriptor.
                return new InstanceDescriptor(typeof(XPListViewItem).GetConstructor(paramTypes), paramValues, false);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// XPListViewGroupConvertor define the <see cref="XPListViewGroup"/> collection converter.
    /// </summary>
    internal class XPListViewGroupConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // This matches XPListViewGroup(string, int). A group made with the text-only
            // constructor is written with index 0.
            if (destinationType == typeof(InstanceDescriptor))
            {
                // Get the parameter of the constructor.
                Type[] paramTypes = new Type[] { typeof(string), typeof(int) };

                // Get the item.
                XPListViewGroup group = (XPListViewGroup)value;

                // Get the value of constructor parameter by the index.
                object[] paramValues = new object[] { group.GroupText, group.GroupIndex };

                // Return the <see cref="XPListViewGroup"/> instance descriptor.
                return new InstanceDescriptor(typeof(XPListViewGroup).GetConstructor(paramTypes), paramValues, false);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
