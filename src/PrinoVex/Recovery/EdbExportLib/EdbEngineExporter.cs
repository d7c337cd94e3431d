using System;
using System.Collections.Generic;
using System.IO;
using PrinoVex.Recovery.Edb;
using Redemption;

namespace PrinoVex.Recovery.EdbExportLib
{
    public partial class EdbEngineExporter
    {
        #region Event Declaration for event ExportCountUpdate

        /// <summary>
        /// Event occures when count for each categories get updated during export.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">UpdateCountEventArgs</param>
        public delegate void UpdateCountEventHandler(object sender, UpdateCountEventArgs e);

        /// <summary>
        /// Event occurs when count updated during export.
        /// </summary>
        public event UpdateCountEventHandler CountUpdated;

        #endregion

        #region Event Declaration for event DestinationFull

        /// <summary>
        /// Event occures when destination is full.
        /// </summary>
        public delegate void DestinationFullEventHandler();

        /// <summary>
        /// Event declared for event if Destination PST is Full.
        /// </summary>
        public event DestinationFullEventHandler DestinationFull;

        #endregion

        #region Public Members

        /// <summary>
        /// Log4net logger.
        /// </summary>
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine Exporter");

        #endregion

        #region Export of checked folders

        /// <summary>
        /// Path of the RDO folder being exported: its folder names from the IPM root, joined with "\\"
        /// (a leading "\\" when the walk started below the IPM root). Lets a split PST find the folder again.
        /// </summary>
        private string m_strRdoFolderPath;

        /// <summary>
        /// This method exports the checked folders among a mailbox folder and its subfolders.
        /// </summary>
        /// <param name="p_objParentFolder">EdbFolder to export folders inside</param>
        /// <param name="p_ParentRDOFolderObj">RDOFolder in which subfolders will be getting added</param>
        /// <param name="p_arlCheckedFolderIds">list of folders to export</param>
        /// <param name="p_objMailbox">EdbMailbox object; it holds the mailbox folder structure</param>
        /// <returns>true if export succeeds else false</returns>
        private bool ExportEdbFolders(ref EdbFolder p_objParentFolder, RDOFolder p_ParentRDOFolderObj, List<string> p_arlCheckedFolderIds, EdbMailbox p_objMailbox)
        {
            // The folder reference is handed on by value, so the caller's ref variable is never
            // replaced here.
            return ExportCheckedFolders(p_objParentFolder, p_ParentRDOFolderObj, p_arlCheckedFolderIds, p_objMailbox);
        }

        /// <summary>
        /// This method exports the checked folders among a public folder and its subfolders.
        /// </summary>
        /// <param name="p_objParentFolder">EdbFolder object for public folder</param>
        /// <param name="p_ParentRDOFolderObj">RDOFolder in which subfolders will be getting added</param>
        /// <param name="p_arlChecked">list of folders to export</param>
        /// <returns>True if export succeeds else false.</returns>
        private bool ExportEdbPublicSubFolders(EdbFolder p_objParentFolder, RDOFolder p_ParentRDOFolderObj, List<string> p_arlChecked)
        {
            // Set before the walk. This method never resets it, so it stays true after the export
            // returns.
            m_blIsPublicFolder = true;
            // A null mailbox makes ExportCheckedFolders read the public folder table and start its
            // path with "\\".
            return ExportCheckedFolders(p_objParentFolder, p_ParentRDOFolderObj, p_arlChecked, null);
        }

        /// <summary>
        /// Exports the items of a checked folder into its RDO folder, then creates each subfolder that is checked or
        /// holds a checked folder and walks into it.
        /// </summary>
        /// <param name="p_objMailbox">mailbox of the folder; null for a public folder</param>
        private bool ExportCheckedFolders(EdbFolder p_objParentFolder, RDOFolder p_ParentRDOFolderObj, List<string> p_arlChecked, EdbMailbox p_objMailbox)
        {
            // Returns before m_strRdoFolderPath is touched, so an early exit leaves the path as it
            // was.
            if (m_boolStopExport || null == p_objParentFolder || null == p_ParentRDOFolderObj)
            {
                return false;
            }
            // Saved here and put back in finally, so each sibling builds its path from the same
            // parent. Example: parent path "Root" and folder "Inbox" give "Root\\Inbox". A public
            // walk starting at "Projects" gives "\\Projects", then "\\Projects\\A" for its child
            // "A".
            string strParentPath = m_strRdoFolderPath;
            // a mailbox walk starts at the IPM root, a public one at a folder below it
            string strPath = (null != strParentPath) ? strParentPath + "\\" + p_ParentRDOFolderObj.Name
                : (null == p_objMailbox ? "\\" : "") + p_ParentRDOFolderObj.Name;
            m_strRdoFolderPath = strPath;
            // Split PST count when this folder started. A change means the PST was split while
            // items or a subfolder were being written.
            int iPstCount = m_iSplitPstCount;
            try
            {
                // Logged at Error level, so the progress line shows even when lower levels are
                // filtered out.
                m_objLogFile.Error("Exporting folder: " + p_objParentFolder.strFolderName);
                // objPublicFolder is only dereferenced when p_objMailbox is null. A mailbox walk
                // never uses it.
                EDBPublicFolder objPublicFolder = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
                System.Collections.Hashtable hshFolders = (null != p_objMailbox) ? p_objMailbox.MailBoxFolders : objPublicFolder.PublicFolders;
                // The top folders named here and "Public Folder" never get items of their own. Any
                // other folder gets them only when its ID is in the checked list.
                if ((p_objParentFolder.strFolderName != (null != p_objMailbox ? "Top of Information Store" : "Top of Personal Folders"))
                    && (p_objParentFolder.strFolderName != "Public Folder") && p_arlChecked.Contains(p_objParentFolder.strFolderID))
                {
                    // Items are written before the subfolders are walked. A split during this call
                    // changes m_iSplitPstCount, which the loop below picks up.
                    ExportAllItems(p_ParentRDOFolderObj, p_objParentFolder);
                }
                for (int i = 0; i < p_objParentFolder.alistSubFolderIds.Count; i++)
                {
                    // Stop is checked before every subfolder. The remaining siblings are skipped,
                    // and finally still restores the path.
                    if (m_boolStopExport)
                    {
                        return false;
                    }
                    // IDs with no entry in the folder table are skipped.
                    EdbFolder objMySubFolder = (EdbFolder)hshFolders[p_objParentFolder.alistSubFolderIds[i]];
                    if (null == objMySubFolder)
                    {
                        continue;
                    }
                    // Shared flag, written by the Check methods and by deeper calls of this
                    // method. It must be read below before the recursive call resets it.
                    m_IsAnyFolderSelected = false;
                    if (null != p_objMailbox)
                    {
                        CheckAnyFolderSelected(objMySubFolder, p_objMailbox, p_arlChecked);
                    }
                    else
                    {
                        CheckAnyPublicSubFolderSelected(objMySubFolder, objPublicFolder, p_arlChecked);
                    }
                    // A subfolder gets an RDO folder only when it is checked itself or the check
                    // above set the flag.
                    if (!(m_IsAnyFolderSelected || p_arlChecked.Contains(objMySubFolder.strFolderID)))
                    {
                        continue;
                    }
                    // After a split the parent RDO folder lies in the previous PST, so it is
                    // looked up again by path in the new one. The count is then taken again, so
                    // one split causes one lookup.
                    if (iPstCount != m_iSplitPstCount)
                    {
                        p_ParentRDOFolderObj = FolderInSplitPst(strPath);
                        iPstCount = m_iSplitPstCount;
                    }
                    // The result is not checked, so a failed subfolder does not stop its siblings.
                    // A null from AddRdoSubFolder makes the call return false at once.
                    ExportCheckedFolders(objMySubFolder, AddRdoSubFolder(p_ParentRDOFolderObj, objMySubFolder), p_arlChecked, p_objMailbox);
                }
                // True even when some subfolders failed.
                return true;
            }
            catch (Exception exc)
            {
                // Any failure in this folder ends its walk with false. The parent goes on with its
                // next subfolder.
                m_objLogFile.Debug(exc.Message);
                m_objLogFile.Debug(exc.StackTrace);
                return false;
            }
            finally
            {
                // Runs on every exit from the try, including the stop returns inside the loop.
                m_strRdoFolderPath = strParentPath;
            }
        }

        /// <summary>
        /// Adds the RDO folder for an EDB folder, of the type its container class gives. A name that exists
        /// already is taken when that folder can be found, else the name gets "_n" (up to 50 tries).
        /// </summary>
        private RDOFolder AddRdoSubFolder(RDOFolder p_ParentRDOFolderObj, EdbFolder p_objFolder)
        {
            // Any other container class, including none, gives an Inbox-type folder.
            rdoDefaultFolders enFolderType = rdoDefaultFolders.olFolderInbox;
            switch (p_objFolder.strContainerClass)
            {
                case "IPF.Journal": enFolderType = rdoDefaultFolders.olFolderJournal; break;
                case "IPF.Appointment": enFolderType = rdoDefaultFolders.olFolderCalendar; break;
                case "IPF.StickyNote": enFolderType = rdoDefaultFolders.olFolderNotes; break;
                case "IPF.Task": enFolderType = rdoDefaultFolders.olFolderTasks; break;
                case "IPF.Contact": enFolderType = rdoDefaultFolders.olFolderContacts; break;
            }
            // "%25" is decoded last, so "%252F" ends as the text "%2F", not "/". "%5C" becomes
            // "_", so a name cannot add a level to the "\\"-joined path that FolderInSplitPst
            // splits. A null folder name throws here. The caller logs it and returns false.
            string strCleanName = p_objFolder.strFolderName.Replace("%2F", "/").Replace("%5C", "_").Replace("%25", "%");
            string strFolderName = strCleanName;
            // Stops early once export is stopped. After the plain name, the suffixes "_1" to "_49"
            // are tried.
            for (int iTryCount = 1; iTryCount <= 50 && !m_boolStopExport; iTryCount++)
            {
                try
                {
                    return p_ParentRDOFolderObj.Folders.Add(strFolderName, enFolderType);
                }
                catch (Exception exc)
                {
                    m_objLogFile.Debug(exc.Message);
                    // A failed Add is taken as a name clash. An existing folder with exactly that
                    // name is reused, and the items merge into it. CompareTo here is
                    // culture-sensitive.
                    foreach (RDOFolder objRDOFolder in p_ParentRDOFolderObj.Folders)
                    {
                        if (objRDOFolder.Name.CompareTo(strFolderName) == 0)
                        {
                            return objRDOFolder;
                        }
                    }
                    // Built from the decoded base name each time, so "A_1" is followed by "A_2",
                    // never "A_1_2".
                    strFolderName = strCleanName + "_" + iTryCount;
                }
            }
            // After 50 failed tries or a stop, the caller gets null and skips this subtree.
            return null;
        }

        /// <summary>
        /// This method exports all items of a folder directly into the given RDO folder. A PST that has reached the
        /// split limit (GB) first continues in a new PST.
        /// </summary>
        /// <param name="p_rdoFolder">RDOFolder in which items are to be added</param>
        /// <param name="p_FolderObj">EdbFolder whose items are exported</param>
        private void ExportAllItems(RDOFolder p_rdoFolder, EdbFolder p_FolderObj)
        {
            // Checked once before each checked folder's items are written. In a new PST the folder
            // is found at the current path.
            if (SplitPst())
            {
                p_rdoFolder = FolderInSplitPst(m_strRdoFolderPath);
            }
            ExportAllItems(p_rdoFolder, p_rdoFolder, p_FolderObj);
        }

        /// <summary>
        /// Starts the next PST "name_n.pst" when the current one has reached the split limit (GB).
        /// </summary>
        /// <returns>true when a new PST was started</returns>
        private bool SplitPst()
        {
            // A limit of zero or less turns splitting off. The limit is in GB: 1 gives 1 << 30 =
            // 1,073,741,824 bytes.
            if (m_iSplitLimit <= 0 || null == m_objDestPstStore || !File.Exists(m_strDestination)
                || new FileInfo(m_strDestination).Length < (m_iSplitLimit << 30))
            {
                return false;
            }
            // Drops the last four characters, so the destination must end in ".pst".
            string strPstPath = m_strDestination.Substring(0, m_strDestination.Length - ".pst".Length);
            if (m_iSplitPstCount > 0)
            {
                // After the first split the name already ends in "_n". Cutting at the last '_'
                // restores the base. Example: "box.pst" becomes "box_1.pst", then "box_2.pst", not
                // "box_1_2.pst". An underscore in the base name is kept, because the cut starts
                // only from the second split.
                strPstPath = strPstPath.Substring(0, strPstPath.LastIndexOf('_'));
            }
            m_iSplitPstCount++;
            m_strDestination = strPstPath + "_" + m_iSplitPstCount + ".pst";
            m_objLogFile.Debug("PST reached split limit, continuing in : " + m_strDestination);
            m_objDestPstStore = m_objRDOSession.LogonPstStore(m_strDestination, 1, System.Configuration.ConfigurationManager.AppSettings["ProductName"], null, null);
            // Makes sure the IPM tree exists before its root is taken for later folder lookups.
            m_objDestPstStore.ValidateIPMTree();
            m_objIPMRootFolder = m_objDestPstStore.IPMRootFolder;
            return true;
        }

        /// <summary>
        /// The folder of the given path in the current PST (created as needed).
        /// </summary>
        private RDOFolder FolderInSplitPst(string p_strPath)
        {
            // A path with no '\\' is the mailbox start folder itself, so the new PST's IPM root
            // stands in for it. Public paths always start with "\\" and never take this branch.
            if (p_strPath.IndexOf('\\') < 0)
            {
                return m_objIPMRootFolder;
            }
            // Passes the full path and its last part. "Root\\Inbox\\Work" gives "Work".
            return findFolder(p_strPath, p_strPath.Substring(p_strPath.LastIndexOf('\\') + 1));
        }

        #endregion

    }
}
