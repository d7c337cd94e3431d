/*
 * Checks that XPListView puts items into groups by the index given when they are created, and that
 * the list's item collection raises ItemRemoved and ItemAdded with the affected item.
 */
using System.Linq;
using System.Windows.Forms;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.UIFramework;
using Xunit;

namespace EdbConverter.Tests
{
    public class XPListViewTests
    {
        [Fact]
        public void ItemsGoIntoTheirGroupsAndRemovingOneRaisesItemRemoved()
        {
            Settings.decryptConfigSection("appSettings", typeof(Frmain).Assembly.Location);
            using (XPListView list = new XPListView())
            {
                list.Groups.Add(new ListViewGroup("Inbox"));
                list.Groups.Add(new ListViewGroup("Sent Items"));
                // The last argument selects the group, so the assertions below expect this item
                // under Sent Items.
                XPListViewItem first = list.Items.Add("first", 0, 1);
                list.Items.AddRange(new[] { new XPListViewItem("second", 0, 0), new XPListViewItem("third", 0, 1) });

                // The cast reads the base ListView item collection, which holds all three items.
                Assert.Equal(3, ((ListView)list).Items.Count);
                Assert.Equal(new[] { "second" }, Texts(list.Groups[0]));
                Assert.Equal(new[] { "first", "third" }, Texts(list.Groups[1]));

                XPListViewItem removed = null;
                list.Items.ItemRemoved += (sender, e) => removed = e.Item;
                list.Items.Remove(first);

                Assert.Same(first, removed);
                Assert.Equal(new[] { "third" }, Texts(list.Groups[1]));

                XPListViewItem added = null;
                list.Items.ItemAdded += (sender, e) => added = e.Item;
                // Inserting at list index 0 still places the item after "third" within its group,
                // as the assertion below shows.
                XPListViewItem inserted = list.Items.Insert(0, new XPListViewItem("inserted", 0, 1));

                Assert.Same(inserted, added);
                Assert.Equal(new[] { "third", "inserted" }, Texts(list.Groups[1]));
            }
        }

        /// <summary>
        /// Returns the group's item texts in the order the group holds them.
        /// </summary>
        static string[] Texts(ListViewGroup group)
        {
            return group.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }
    }
}
