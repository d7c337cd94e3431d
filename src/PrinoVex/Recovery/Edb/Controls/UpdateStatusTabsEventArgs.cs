using System;
using System.Windows.Forms;
using System.Drawing;

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// Object to update the status bar for different type of events
    /// </summary>
    public class UpdateStatusTabsEventArgs : EventArgs
    {
        /// <summary>
        /// Plain public fields with no constructor, so each starts null until assigned.
        /// </summary>
        public DataGridView sourceDatagrid;
        public DataGridView destDataGrid;
        public DataGridViewRow rowToMove;
        public Image statusImage;
    }
}
