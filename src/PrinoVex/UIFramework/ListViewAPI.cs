namespace PrinoVex.UIFramework
{
    /// <summary>
    /// Group handling of the <see cref="XPListView"/>. Mono's Windows Forms has no Win32 list-view
    /// messages (LVM_SETITEM with LVIF_GROUPID), so the managed <see cref="System.Windows.Forms.ListView.Groups"/> is used.
    /// </summary>
    internal static class ListViewAPI
    {
        /// <summary>
        /// Puts the item at <paramref name="index"/> into the group at <paramref name="groupIndex"/>;
        /// like LVM_SETITEM with an unknown group id, an index that names no group leaves the item as it is.
        /// </summary>
        public static void AddItemToGroup(XPListView lst, int index, int groupIndex)
        {
            // Only groupIndex is checked. index must name an existing item, or Items throws.
            if (groupIndex >= 0 && groupIndex < lst.Groups.Count)
            {
                lst.Items[index].Group = lst.Groups[groupIndex];
            }
        }
    }
}
