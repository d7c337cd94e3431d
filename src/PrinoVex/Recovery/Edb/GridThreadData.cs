//-add memory and resource
using System.Windows.Forms;
using Microsoft.Win32;

namespace PrinoVex.Recovery.EDB
{
    /// <summary>
    /// Copies of this struct share one DataGridView reference; the grid itself is not copied.
    /// </summary>
    public struct GridThreadData
    {
        public DataGridView Grid;
        public string FolderName;
    }
}
