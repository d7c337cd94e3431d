//-add memory and resource
using System.Windows.Forms;
using Microsoft.Win32;

namespace PrinoVex.Recovery.EDB
{
    public struct ThreadData2
    {
        public DataGridView Grid;
        public string FolderName;
    }
}
