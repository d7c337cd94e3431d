/*
 * Declares shared value types: a struct of ten boolean prerequisite flags, and three int-backed
 * enums for file type, dialog choice and icon type. The struct holds no logic, and every flag is
 * false in a default or new instance until a caller sets it.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using System.DirectoryServices;
using System.Security.Principal;
//---add memory and resource
using System.Resources;
//-add to provide handling as static.
using System.Runtime.CompilerServices;
//-add error logs namespaces
using log4net;
using log4net.Appender;
using log4net.Config;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.AccessControl;
//---------------------
using System.Net.NetworkInformation;
using System.Security;
using System.Media;
using System.Timers;

namespace PrinoVex.Gadgets
{
    public struct Requisite
    {
        public bool LotusNotes;
        public bool Outlook;
        public bool Redemption;
        public bool Novell;
        public bool NLSXBE;
        public bool OutlookConfigured;
        public bool AccessToFileSystem;
        public bool FrameWork35;
        public bool Office;
        public bool OfficeUpgrade;
    }

    /// <summary>
    /// This is a separate type from the FileType enum in PrinoVex.Recovery.EdbExportLib, so code
    /// that imports both namespaces must qualify the name.
    /// </summary>
    public enum FileType : int
    {
        PDF=0
    }
    public enum Choice : int
    {
        YESNO = 0,
        YES = 1,
        NO =2,
        OK=3

    }

    public enum IconType : int
    {
        ERROR=0,
        WARNING=1,
        INFORMATION=2,
        QUESTION=3
    }
}
