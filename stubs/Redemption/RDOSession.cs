// Stand-in for Outlook Redemption (the COM library Interop.Redemption, namespace Redemption, coclass RDOSessionClass)
// through which the exporter writes PST files and Exchange mailboxes; and for the Exchange server it logs on to.
// Only the types and members src/ calls. A store is kept as plain files a person can read:
// - LogonPstStore(path) writes the file at path and, beside it, the directory "<path>.folders" holding the
//   IPM root "Top of Personal Folders";
// - a folder is a directory (its name with %, #, / and other characters a file name cannot hold written as %XX)
//   with "#folder.txt" giving its container class; a saved item is the text file "#NNNN.txt" in its folder
//   (properties, recipients, attachments, bodies), its attachments' data in the directory "#NNNN attachments";
// - the Exchange server is the directory named by the environment variable REDEMPTION_EXCHANGE_SERVER; the
//   directory's name is the server's name. It holds one directory per mailbox, named by the mailbox's
//   legacyExchangeDN (IPM root "Top of Information Store"), and "Public Folders" for the public-folder store
//   (IPM root "IPM_SUBTREE"). A mailbox without a directory there is a mailbox the server does not hold.
// Errors are COMExceptions carrying the MAPI error name, as Redemption raises them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Redemption
{
    public enum TxStoreKind
    {
        skPstUnicode = 2,
        skPrimaryExchangeMailbox = 3,
        skPublicFolders = 5
    }

    public enum rdoDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderNotes = 12,
        olFolderTasks = 13,
        olFolderDrafts = 16
    }

    public class RDOSession
    {
        private readonly List<RDOStore> m_lstStores = new List<RDOStore>();

        public bool LoggedOn { get; private set; }

        public RDOStores Stores
        {
            get { return new RDOStores(m_lstStores); }
        }

        public RDOPstStore LogonPstStore(object Path, object Format, object DisplayName, object Password, object Encryption)
        {
            string strPath = (string)Path;
            if (!File.Exists(strPath))
            {
                File.WriteAllText(strPath, "PST store (Outlook Redemption stand-in)" + Environment.NewLine
                    + "Display name: " + DisplayName + Environment.NewLine + "Format: " + Format + Environment.NewLine
                    + "Folders: " + System.IO.Path.GetFileName(strPath) + ".folders" + Environment.NewLine);
            }
            RDOPstStore objStore = new RDOPstStore(System.IO.Path.Combine(strPath + ".folders", "Top of Personal Folders"));
            m_lstStores.Add(objStore);
            LoggedOn = true;
            return objStore;
        }

        /// <summary>Logs on to the default profile: the Exchange server of this machine.</summary>
        public void Logon(object ProfileName, object Password, object ShowDialog, object NewSession, object ParentWindowHandle, object NoMailbox)
        {
            ServerFolder();
            LoggedOn = true;
        }

        public void LogonExchangeMailbox(string User, string ServerName)
        {
            string strServer = ServerFolder();
            if (!string.IsNullOrEmpty(ServerName) && !string.Equals(ServerName, Path.GetFileName(strServer), StringComparison.OrdinalIgnoreCase))
            {
                throw new COMException("Error in LogonExchangeMailbox: MAPI_E_NETWORK_ERROR", unchecked((int)0x80040115));
            }
            RDOStore objMailbox = FindMailbox(strServer, strDN => string.Equals(strDN, User, StringComparison.OrdinalIgnoreCase));
            if (objMailbox == null)
            {
                throw new COMException("Error in LogonExchangeMailbox: MAPI_E_LOGON_FAILED", unchecked((int)0x80040111));
            }
            m_lstStores.Add(objMailbox);
            if (Directory.Exists(Path.Combine(strServer, "Public Folders")))
            {
                m_lstStores.Add(new RDOStore(Path.Combine(strServer, "Public Folders", "IPM_SUBTREE"), TxStoreKind.skPublicFolders));
            }
            LoggedOn = true;
        }

        /// <summary>Opens the mailbox of a user given by alias (the last cn= of its legacyExchangeDN) or by legacyExchangeDN.</summary>
        public RDOStore GetSharedMailbox(object NameOrAddressOrObject)
        {
            string strName = (string)NameOrAddressOrObject;
            RDOStore objMailbox = FindMailbox(ServerFolder(), strDN => string.Equals(strDN, strName, StringComparison.OrdinalIgnoreCase)
                || strDN.EndsWith("/cn=" + strName, StringComparison.OrdinalIgnoreCase));
            if (objMailbox == null)
            {
                throw new COMException("Error in GetSharedMailbox: MAPI_E_NOT_FOUND", unchecked((int)0x8004010F));
            }
            return objMailbox;
        }

        public void Logoff()
        {
            m_lstStores.Clear();
            LoggedOn = false;
        }

        private static string ServerFolder()
        {
            string strServer = Environment.GetEnvironmentVariable("REDEMPTION_EXCHANGE_SERVER");
            if (string.IsNullOrEmpty(strServer) || !Directory.Exists(strServer))
            {
                throw new COMException("Error in Logon: MAPI_E_LOGON_FAILED", unchecked((int)0x80040111));
            }
            return Path.GetFullPath(strServer).TrimEnd(Path.DirectorySeparatorChar);
        }

        private static RDOStore FindMailbox(string p_strServer, Predicate<string> p_fnMatchDN)
        {
            foreach (string strDir in Directory.GetDirectories(p_strServer))
            {
                if (p_fnMatchDN(RDOFolder.Unescape(Path.GetFileName(strDir))))
                {
                    return new RDOStore(Path.Combine(strDir, "Top of Information Store"), TxStoreKind.skPrimaryExchangeMailbox);
                }
            }
            return null;
        }
    }

    public class RDOSessionClass : RDOSession
    {
    }

    public class RDOStores : IEnumerable
    {
        private readonly List<RDOStore> m_lstStores;

        internal RDOStores(List<RDOStore> p_lstStores)
        {
            m_lstStores = p_lstStores;
        }

        public RDOStore FindExchangePublicFoldersStore()
        {
            return m_lstStores.Find(objStore => objStore.StoreKind == TxStoreKind.skPublicFolders);
        }

        public IEnumerator GetEnumerator()
        {
            return m_lstStores.ToArray().GetEnumerator();
        }
    }

    public class RDOStore
    {
        private readonly string m_strIPMRoot;

        internal RDOStore(string p_strIPMRoot, TxStoreKind p_enKind)
        {
            m_strIPMRoot = p_strIPMRoot;
            StoreKind = p_enKind;
        }

        public TxStoreKind StoreKind { get; }

        public RDOFolder IPMRootFolder
        {
            get
            {
                Directory.CreateDirectory(m_strIPMRoot);
                return new RDOFolder(m_strIPMRoot);
            }
        }
    }

    public class RDOPstStore : RDOStore
    {
        internal RDOPstStore(string p_strIPMRoot) : base(p_strIPMRoot, TxStoreKind.skPstUnicode)
        {
        }

        /// <summary>Creates the IPM subtree of the store with its standard folder, as Outlook does for a new PST.</summary>
        public void ValidateIPMTree()
        {
            RDOFolders objFolders = IPMRootFolder.Folders;
            if (objFolders.Find("Deleted Items") == null)
            {
                objFolders.Add("Deleted Items", rdoDefaultFolders.olFolderDeletedItems);
            }
        }
    }

    public class RDOFolder
    {
        internal readonly string m_strDir;

        internal RDOFolder(string p_strDir)
        {
            m_strDir = p_strDir;
        }

        public string Name
        {
            get { return Unescape(Path.GetFileName(m_strDir)); }
        }

        public RDOFolders Folders
        {
            get { return new RDOFolders(this); }
        }

        public RDOItems Items
        {
            get { return new RDOItems(this); }
        }

        /// <summary>A file name for a name: %, #, the path separators and what a file name cannot hold become %XX.</summary>
        internal static string Escape(string p_strName)
        {
            System.Text.StringBuilder sbName = new System.Text.StringBuilder();
            foreach (char chName in p_strName)
            {
                if (chName == '%' || chName == '#' || chName == '\\' || Array.IndexOf(Path.GetInvalidFileNameChars(), chName) >= 0)
                {
                    sbName.Append('%').Append(((int)chName).ToString("X2"));
                }
                else
                {
                    sbName.Append(chName);
                }
            }
            return sbName.ToString();
        }

        internal static string Unescape(string p_strFileName)
        {
            return Uri.UnescapeDataString(p_strFileName);
        }

        /// <summary>The path of a new item file in this folder.</summary>
        internal string NewItemPath()
        {
            string strPath;
            int iItem = 1;
            while (File.Exists(strPath = Path.Combine(m_strDir, "#" + iItem.ToString("0000") + ".txt")))
            {
                iItem++;
            }
            return strPath;
        }
    }

    public class RDOFolders : IEnumerable
    {
        private readonly RDOFolder m_objParent;

        internal RDOFolders(RDOFolder p_objParent)
        {
            m_objParent = p_objParent;
        }

        public int Count
        {
            get { return List().Count; }
        }

        /// <summary>Adds a folder; a folder of that name (compared case-insensitively) fails with MAPI_E_COLLISION.</summary>
        public RDOFolder Add(string Name, object Type)
        {
            if (Find(Name) != null)
            {
                throw new COMException("Error in IMAPIFolder.CreateFolder: MAPI_E_COLLISION", unchecked((int)0x80040604));
            }
            string strDir = Path.Combine(m_objParent.m_strDir, RDOFolder.Escape(Name));
            Directory.CreateDirectory(strDir);
            string strClass;
            switch ((rdoDefaultFolders)Type)
            {
                case rdoDefaultFolders.olFolderCalendar: strClass = "IPF.Appointment"; break;
                case rdoDefaultFolders.olFolderContacts: strClass = "IPF.Contact"; break;
                case rdoDefaultFolders.olFolderJournal: strClass = "IPF.Journal"; break;
                case rdoDefaultFolders.olFolderNotes: strClass = "IPF.StickyNote"; break;
                case rdoDefaultFolders.olFolderTasks: strClass = "IPF.Task"; break;
                default: strClass = "IPF.Note"; break;
            }
            File.WriteAllText(Path.Combine(strDir, "#folder.txt"), "Name: " + Name + Environment.NewLine + "ContainerClass: " + strClass + Environment.NewLine);
            return new RDOFolder(strDir);
        }

        /// <summary>The folder at a 1-based index.</summary>
        public RDOFolder get__Item(object Index)
        {
            return List()[(int)Index - 1];
        }

        public void Remove(object Index)
        {
            Directory.Delete(get__Item(Index).m_strDir, true);
        }

        public IEnumerator GetEnumerator()
        {
            return List().GetEnumerator();
        }

        internal RDOFolder Find(string p_strName)
        {
            return List().Find(objFolder => string.Equals(objFolder.Name, p_strName, StringComparison.OrdinalIgnoreCase));
        }

        private List<RDOFolder> List()
        {
            List<string> lstDirs = new List<string>(Directory.GetDirectories(m_objParent.m_strDir));
            lstDirs.RemoveAll(strDir => Path.GetFileName(strDir).StartsWith("#"));
            lstDirs.Sort(StringComparer.Ordinal);
            return lstDirs.ConvertAll(strDir => new RDOFolder(strDir));
        }
    }

    public class RDOItems
    {
        private readonly RDOFolder m_objFolder;

        internal RDOItems(RDOFolder p_objFolder)
        {
            m_objFolder = p_objFolder;
        }

        /// <summary>Creates an item in this folder; it is written only when saved.</summary>
        public RDOMail Add(object Type)
        {
            switch ((rdoItemType)Type)
            {
                case rdoItemType.olAppointmentItem: return new RDOAppointmentItem(m_objFolder);
                case rdoItemType.olContactItem: return new RDOContactItem(m_objFolder);
                case rdoItemType.olTaskItem: return new RDOTaskItem(m_objFolder);
                case rdoItemType.olJournalItem: return new RDOJournalItem(m_objFolder);
                case rdoItemType.olNoteItem: return new RDONoteItem(m_objFolder);
                default: return new RDOMail(m_objFolder, "IPM.Note");
            }
        }
    }
}
