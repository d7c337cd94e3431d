/*
 * Exports recovered EDB mailbox and public-folder trees either into new PST files or into live
 * Exchange stores, through Redemption RDO sessions. Each public entry point picks a destination,
 * opens a session and store, then walks the EdbFolder tree by subfolder ids. The destination is
 * either a free PST file name or an Exchange mailbox found through a legacyExchangeDN looked up in
 * Active Directory. For each source folder the walk creates a matching RDO folder and copies its
 * items through ExportAllItems. Instance fields hold the current session, store, root folder,
 * mailbox name and id, and per-type item counters, which raiseUpdateEvent reads to fire
 * CountUpdated with first and last flags around each export. The static m_boolStopExport flag, set
 * by StopExport, is checked all through the walk so a running export ends early, and the finally
 * blocks release the COM objects and raise a closing update.
 */
#region

using System;
using System.Data;
using System.DirectoryServices;
using System.IO;

using Redemption;
using PrinoVex.Recovery.Edb;
#endregion

namespace PrinoVex.Recovery.EdbExportLib
{
    /// <summary>
    /// Exports EDB mailbox and public folder content to PST files or to Exchange.
    /// </summary>
    public partial class EdbEngineExporter
    {
        #region Private Fields

        #region Other Variables

        /// <summary>
        /// Mailbox name with a trailing terminator and the "Mailbox -" prefix removed, but not
        /// passed through RemoveInvalidCharacters. raiseUpdateEvent sends it as MailBox, and the
        /// disk-full reopen builds the new PST file name from it. Public-folder exports set it to
        /// "Public Folder", which makes raiseUpdateEvent report m_strFolderId instead of
        /// m_strMailBoxId. It must be set before raiseUpdateEvent runs, because that method calls
        /// Contains on it.
        /// </summary>
        private string m_strMailBoxName;
        /// <summary>
        /// Mailbox id reported as MailBoxId in update events for every export whose
        /// m_strMailBoxName does not contain "Public Folder".
        /// </summary>
        private string m_strMailBoxId;
        /// <summary>
        /// Failure text stored by an export path just before it gives up on session or store
        /// creation.
        /// </summary>
        private string m_strDisplayMsg;
        /// <summary>
        /// Mailbox name given to ExportMailboxToExchange. ExportItemsToExchange passes it to
        /// GetSharedMailbox when reading the root folder of the chosen store fails.
        /// </summary>
        private string m_strTempName = "";
        /// <summary>
        /// Full path of the PST file currently being written. It is static and public so a
        /// DestinationFull handler can assign a new folder to it. The disk-full branches compare it
        /// before and after raising DestinationFull to learn whether the handler supplied one.
        /// </summary>
        public static string m_strDestination = "";
        /// <summary>
        /// Name of the public-folder export, set to "Public Folder" by every public-folder path.
        /// </summary>
        private string m_strFolderName;
        /// <summary>
        /// Id reported as MailBoxId for public-folder exports; every public path assigns the same
        /// fixed string to it.
        /// </summary>
        private string m_strFolderId;
        /// <summary>
        /// Session that owns m_objDestPstStore during a PST export. The finally blocks release it
        /// and set it back to null so the next export starts without an old session.
        /// </summary>
        private RDOSession m_objRDOSession;
        /// <summary>
        /// PST store opened by LogonPstStore. findFolder also reads its IPMRootFolder, so that
        /// method only works while a PST export has this store open.
        /// </summary>
        private RDOPstStore m_objDestPstStore;
        /// <summary>
        /// RDOStore field that none of these export methods read or assign.
        /// </summary>
        private RDOStore m_objPstStore;
        /// <summary>
        /// Root folder of the destination PST that the mailbox exports write into. It is released
        /// and nulled in their finally blocks.
        /// </summary>
        private RDOFolder m_objIPMRootFolder;
        /// <summary>
        /// Scratch folder named prinovex_temp_folder in a private store. ExportAllItems creates
        /// mail, contact and other message items in it, saves them, then moves them to the real
        /// destination. The four-argument ExportEdbPublicSubFolders creates or finds it once per
        /// export, and the five-argument ExportPublicItemsToExchange deletes and releases it.
        /// </summary>
        private RDOFolder m_objRDOPrivTempFolder;
        /// <summary>
        /// Set to the IPM root by the selection-aware mailbox exports.
        /// </summary>
        private RDOFolder m_objRDOFolder;
        /// <summary>
        /// Running count of mail items saved and moved into a destination folder. It matches slot 0
        /// of m_bUpdateUICount and of the event count array. Nothing in these methods resets it, so
        /// on one instance it keeps growing across exports.
        /// </summary>
        private int m_iMailCount;
        /// <summary>
        /// Contacts saved and moved (slot 1). Like the other counters, no method here resets it.
        /// </summary>
        private int m_iContCount;
        /// <summary>
        /// Appointments saved (slot 2).
        /// </summary>
        private int m_iAppCount;
        /// <summary>
        /// Notes saved from sticky-note folders (slot 3).
        /// </summary>
        private int m_iNoteCount;
        /// <summary>
        /// Tasks saved (slot 4).
        /// </summary>
        private int m_iTaskCount;
        /// <summary>
        /// Journal and activity items saved (slot 5).
        /// </summary>
        private int m_iJrnlCount;
        /// <summary>
        /// Reset to 0 by each export that takes a split limit.
        /// </summary>
        private int m_iSplitPstCount;
        /// <summary>
        /// Split limit in the unit the caller passes, stored by the export methods that accept
        /// p_intSplitLimit.
        /// </summary>
        private long m_iSplitLimit;
        private int m_iDefaultFolderType;
        /// <summary>
        /// One flag per item type, indexed like the counters (0 mail, 1 contact, 2 appointment, 3
        /// note, 4 task, 5 journal). ExportAllItems sets a flag when it saves an item of that type
        /// and clears all six after each row, so a flag only lives for one row.
        /// </summary>
        private bool[] m_bUpdateUICount = new bool[6];
        /// <summary>
        /// True while a public-folder tree is being walked and false for mailbox exports. The
        /// folder walkers set it before exporting items.
        /// </summary>
        private bool m_blIsPublicFolder;
        /// <summary>
        /// While true, raiseUpdateEvent sends only the first-update flag and leaves out the item
        /// counts. Exports set it just before their opening event.
        /// </summary>
        private bool m_bIsFirstUpdate;
        /// <summary>
        /// When true, raiseUpdateEvent marks the event as the last one. The finally blocks set it
        /// before the closing event, and ExportAllItems clears it again.
        /// </summary>
        private bool m_bIsLastUpdate;
        /// <summary>
        /// Split-state flag that none of these export methods read or assign.
        /// </summary>
        private bool m_bIsFileSplit;
        /// <summary>
        /// Guards creation of m_objRDOPrivTempFolder so the recursive walk creates or finds it only
        /// once per export. ExportPublicItemsToExchange clears it when it discards the folder.
        /// </summary>
        private bool m_bIsTempFolderCreated;
        /// <summary>
        /// Folder-creation flag that none of these export methods read or assign.
        /// </summary>
        private bool m_bIsFolderCreated;
        /// <summary>
        /// Set when a MAPI_E_NOT_ENOUGH_DISK error is caught. While true, the selection-aware PST
        /// exports return false and skip their closing update. Only the successful reopen branches
        /// set it back to false, so it stays true after a failed export returns.
        /// </summary>
        private bool m_bIsDestFull;
        /// <summary>
        /// Cancellation flag set by StopExport. It is static, so one call stops exports on every
        /// instance. The export methods check it at entry and inside their folder and item loops,
        /// and nothing in them sets it back to false.
        /// </summary>
        public static bool m_boolStopExport;
        /// <summary>
        /// Split flag that none of these export methods read or assign.
        /// </summary>
        private bool m_blSplit;
        /// <summary>
        /// Result of CheckAnyPublicSubFolderSelected and CheckAnyFolderSelected. Those checks only
        /// ever set it to true, so a caller must clear it before each check, as the public
        /// subfolder walker does for every child.
        /// </summary>
        private bool m_IsAnyFolderSelected;

        private bool m_blPathChanged;
        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// This method is used to export a Mailbox to PST.
        /// </summary>
        /// <param name="p_objMailbox">EdbMailbox object for Mailbox</param>
        /// <param name="p_strExportFilePath">Destination File path</param>
        /// <returns>Returns true if export succeeds.</returns>

        public bool ExportMailboxToPST(ref EdbMailbox p_objMailbox, string p_strExportFilePath)
        {
            // Exports every folder of the mailbox into a new PST file in the folder
            // p_strExportFilePath, with no selection and no split. It cleans the name, picks a
            // free file name, opens a session and PST store, then runs the two-argument
            // ExportEdbFolders on each top-level folder id. The do/while(false) block lets each
            // failure check break out to the shared finally with the result still false. Failures
            // in single folders are logged and skipped, so the result is true once the walk
            // finishes.
            bool blRetVal = false;
            string strMsg;
            try
            {
                do
                {

                    // A stop requested before the export starts gives false, but the finally block
                    // still runs and raises a closing update.
                    if (m_boolStopExport)
                    {
                        blRetVal = false;
                        break;
                    }
                    m_blIsPublicFolder = false;
                    // storing values
                    m_objLogFile.Error("Exporting :" + p_objMailbox.strMailBoxName);
                    string strMailboxName = p_objMailbox.strMailBoxName;

                    // Removes the last character whenever the name contains a null character
                    // anywhere, which strips a single trailing terminator, for example "Alice\0"
                    // becomes "Alice".
                    if (strMailboxName.Contains("\0"))
                    {
                        strMailboxName = p_objMailbox.strMailBoxName.Remove(p_objMailbox.strMailBoxName.Length - 1);
                    }

                    // Only the text "Mailbox -" is removed, so "Mailbox - Alice" becomes " Alice"
                    // and keeps its leading space.
                    if (strMailboxName.Contains("Mailbox -"))
                    {
                        strMailboxName = strMailboxName.Replace("Mailbox -", "");
                    }
                    // The update events get this cleaned but unsanitised name; only the file name
                    // below uses the sanitised copy.
                    m_strMailBoxName = strMailboxName;
                    m_strMailBoxId = p_objMailbox.strMailBoxId;

                    strMailboxName = RemoveInvalidCharacters(strMailboxName);

                    // Picks a file name that does not exist yet. If "Alice.pst" exists, it tries
                    // "Alice(1).pst", then "Alice(2).pst" and so on, and takes the first free one.
                    // From here on p_strExportFilePath holds the full file path, not the folder.
                    if (System.IO.File.Exists(Path.Combine(p_strExportFilePath, strMailboxName + ".pst")))
                    {
                        bool exists = true;
                        int count = 1;
                        string folderPath = null;
                        while (exists)
                        {
                            folderPath = Path.Combine(p_strExportFilePath, strMailboxName + "(" + count + ").pst");
                            exists = System.IO.File.Exists(folderPath);
                            if (!exists)
                            {
                                p_strExportFilePath = folderPath;
                                break;
                            }
                            ++count;
                        }
                    }
                    else
                    {
                        p_strExportFilePath = Path.Combine(p_strExportFilePath, strMailboxName + ".pst");
                    }
                    // code for creating pst store
                    m_bIsFirstUpdate = true;
                    // Opening event: because m_bIsFirstUpdate is true, it carries only the
                    // first-update flag.
                    raiseUpdateEvent();
                    m_objRDOSession = new RDOSessionClass();
                    if (m_objRDOSession == null)
                    {
                        strMsg = "Failed to export : Unable to create Session.";
                        m_objLogFile.Error(strMsg);
                        blRetVal = false;
                        break;
                    }
                    // Opens the PST at the chosen path, using the fixed display name shown here.
                    // An exception from this call goes to the outer catch, so the method returns
                    // false.
                    m_objDestPstStore = m_objRDOSession.LogonPstStore(
                        p_strExportFilePath, 1, "PrinoVex Exchange Recovery", null, null);

                    // created PST Store created. Sarting Migration for Mailbox
                    m_objLogFile.Error("Session created successfully for " + strMailboxName);
                    if (m_objDestPstStore == null)
                    {
                        strMsg = "Failed to export : Unable to create PST store.";
                        m_objLogFile.Error(strMsg);
                        blRetVal = false;
                        break;
                    }
                    // ValidateIPMTree is called on the new store before its IPMRootFolder is read.
                    m_objDestPstStore.ValidateIPMTree();
                    m_objIPMRootFolder = m_objDestPstStore.IPMRootFolder;
                    // Each top-level id is looked up in MailBoxFolders and exported under the PST
                    // root. An exception for one folder, including an invalid cast, is logged and
                    // the loop goes on with the next id.
                    for (int fldrCount = 0; fldrCount < p_objMailbox.alistSubFolderIds.Count; fldrCount++)
                    {
                        try
                        { 
                            EdbFolder objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_objMailbox.alistSubFolderIds[fldrCount]];
                            ExportEdbFolders(ref objFolder, m_objIPMRootFolder);
                        }
                        catch (Exception exx)
                        {
                            m_objLogFile.Error(exx.Message);
                            m_objLogFile.Error(exx.StackTrace.ToString());
                        }
                    }
                    // Forces a garbage collection before logoff so COM wrappers no longer
                    // referenced from the folder walk can be collected.
                    GC.Collect();
                    if (m_objRDOSession != null && m_objRDOSession.LoggedOn)
                    {
                        m_objRDOSession.Logoff();
                    }
                    // Reached only when the whole block ran without a break, so true means the
                    // store was opened and the walk finished.
                    blRetVal = true;
                }
                while (false);
            }
            catch (Exception exc)
            {
                m_objLogFile.Error(exc.Message);
                m_objLogFile.Error(exc.StackTrace);
            }
            finally
            {
                // Releases the root folder, then the store, then the session, and nulls each
                // field. This runs on every exit path, so the next export never reuses a COM
                // object from this one.
                if (m_objIPMRootFolder != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objIPMRootFolder);
                }
                m_objIPMRootFolder = null;
                //Release RDOIPSStore
                if (m_objDestPstStore != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objDestPstStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objDestPstStore);
                }
                m_objDestPstStore = null;
                //Release RDOSession
                if (m_objRDOSession != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objRDOSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRDOSession);
                }
                m_objRDOSession = null;
                // Clears the first flag and sets the last flag so the closing event carries the
                // final counts.
                m_bIsFirstUpdate = false;
                m_bIsLastUpdate = true;
                raiseUpdateEvent();
            }

            return blRetVal;

        }
        /// <summary>
        /// This method is used to export a Mailbox to PST.
        /// </summary>
        /// <param name="p_objMailbox">EdbMailbox object for Mailbox</param>
        /// <param name="p_strExportFilePath">Destination File path</param>
        /// <returns>Returns true if export succeeds.</returns>
        public bool ExportMailboxToPST(ref EdbMailbox p_objMailbox, string p_strExportFilePath, System.Collections.Generic.List<string> p_arlFolderIds, int p_intSplitLimit)
        {
            // Same flow as the two-argument overload, with these differences: it exports only the
            // folders in p_arlFolderIds through the four-argument ExportEdbFolders, stores the
            // split limit, and records the file path in m_strDestination. It reads the store
            // display name from the ProductName app setting. If store creation fails with
            // MAPI_E_NOT_ENOUGH_DISK, it raises DestinationFull and reopens the PST in whatever
            // folder a handler puts into m_strDestination. It returns false on an empty selection,
            // on a stop request and when the destination is full.
            bool blRetVal = false;
            // ToString is called on the setting outside the try block. If the ProductName key is
            // missing, the exception reaches the caller before any cleanup code is set up.
            string appName = System.Configuration.ConfigurationManager.AppSettings["ProductName"].ToString();
            string strMsg;
            try
            {

                do
                {
                    // With a null or empty selection nothing is exported and the result is false.
                    // The finally block still releases state and raises a closing update unless
                    // m_bIsDestFull is already true.
                    if (p_arlFolderIds == null || 0 == p_arlFolderIds.Count)
                    {
                        break;
                    }


                    if (m_boolStopExport)
                    {
                        blRetVal = false;
                        break;
                    }
                    // The limit is stored and the split file counter restarts at 0 for each
                    // mailbox.
                    m_iSplitLimit = p_intSplitLimit;
                    m_iSplitPstCount = 0;
                    m_blIsPublicFolder = false;
                    // storing values
                    m_objLogFile.Error("Exporting :" + p_objMailbox.strMailBoxName);
                    string strMailboxName = p_objMailbox.strMailBoxName;

                    if (strMailboxName.Contains("\0"))
                    {
                        strMailboxName = p_objMailbox.strMailBoxName.Remove(p_objMailbox.strMailBoxName.Length - 1);
                    }

                    if (strMailboxName.Contains("Mailbox -"))
                    {
                        strMailboxName = strMailboxName.Replace("Mailbox -", "");
                    }

                    m_strMailBoxName = strMailboxName;
                    m_strMailBoxId = p_objMailbox.strMailBoxId;

                    strMailboxName = RemoveInvalidCharacters(strMailboxName);

                    if (System.IO.File.Exists(Path.Combine(p_strExportFilePath, strMailboxName + ".pst")))
                    {
                        bool exists = true;
                        int count = 1;
                        string folderPath = null;
                        while (exists)
                        {
                            folderPath = Path.Combine(p_strExportFilePath, strMailboxName + "(" + count + ").pst");
                            exists = System.IO.File.Exists(folderPath);
                            if (!exists)
                            {
                                p_strExportFilePath = folderPath;
                                break;
                            }
                            ++count;
                        }
                    }
                    else
                    {
                        p_strExportFilePath = Path.Combine(p_strExportFilePath, strMailboxName + ".pst");
                    }
                    // The path is stored before logon so the disk-full handler below can compare
                    // it with the value a DestinationFull handler may assign.
                    m_strDestination = p_strExportFilePath;
                    // code for creating pst store
                    m_bIsFirstUpdate = true;
                    raiseUpdateEvent();
                    m_objRDOSession = new RDOSessionClass();
                    if (m_objRDOSession == null)
                    {
                        m_strDisplayMsg = "Failed to export : Unable to create Session.";
                        m_objLogFile.Error(m_strDisplayMsg);
                        blRetVal = false;
                        break;
                    }
                    // Store creation has its own try so that a disk-full failure can be recovered
                    // here instead of ending the export.
                    try
                    {
                        m_objDestPstStore = m_objRDOSession.LogonPstStore(
                          m_strDestination, 1, appName, null, null);
                    }
                    catch (Exception exc)
                    {
                        // The failure is recognised only by the text MAPI_E_NOT_ENOUGH_DISK in the
                        // exception message. The old path is kept, m_bIsDestFull is set, and
                        // DestinationFull subscribers are invoked synchronously. A subscriber
                        // signals a new target by assigning the static m_strDestination.
                        if (exc.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            string strOldpath = "";
                            strOldpath = m_strDestination;
                            m_bIsDestFull = true;
                            if (null != DestinationFull)
                            {
                                DestinationFull();
                            }
                            // The path changed, so a new target folder was given. The code drops
                            // the current session objects and opens a fresh session and PST there.
                            if (!strOldpath.Equals(m_strDestination))
                            {
                                
                                try
                                {
                                    // Cleared first so that, if the reopen succeeds, the later
                                    // m_bIsDestFull check and the closing update behave as for a
                                    // normal export.
                                    m_bIsDestFull = false;
                                    appName = System.Configuration.ConfigurationManager.AppSettings["ProductName"].ToString();
                                    if ((m_objRDOSession != null) && m_objRDOSession.LoggedOn)
                                    {
                                        m_objRDOSession.Logoff();
                                    }

                                    if (m_objIPMRootFolder != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(m_objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objIPMRootFolder);
                                    }
                                    m_objIPMRootFolder = null;
                                    //Release RDOIPSStore
                                    if (m_objDestPstStore != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(m_objDestPstStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objDestPstStore);
                                    }
                                    m_objDestPstStore = null;
                                    //Release RDOSession
                                    if (m_objRDOSession != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(m_objRDOSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRDOSession);
                                    }
                                    m_objRDOSession = null;

                                    // code for creating pst store
                                    m_objRDOSession = new RDOSessionClass();
                                    // Path.Combine followed by GetDirectoryName gives back
                                    // m_strDestination itself, which is then treated as a folder.
                                    // For example, a handler value of E:\Out with mailbox "Alice"
                                    // becomes E:\Out\Alice.pst. The name here is m_strMailBoxName,
                                    // without sanitising and without the numbered suffix search.
                                    string newDestpath = Path.GetDirectoryName(Path.Combine(m_strDestination, m_strMailBoxName + ".pst"));
                                    newDestpath = Path.Combine(newDestpath, m_strMailBoxName + ".pst");
                                    
                                    m_objDestPstStore = m_objRDOSession.LogonPstStore(
                                             newDestpath, 1, appName, null, null);
                                    m_objDestPstStore.ValidateIPMTree();
                                    m_objIPMRootFolder = m_objDestPstStore.IPMRootFolder;
                                    m_strDestination = newDestpath;
                                    m_objLogFile.Debug("Remaining file saved at path : " + m_strDestination);
                                    // Appends an old/new path record to SaveInfo.csv in the
                                    // executable's folder. Removing the file name from the
                                    // executable path leaves the folder with its trailing
                                    // separator, so C:\App\Tool.exe gives C:\App\SaveInfo.csv.
                                    string appPath = System.Windows.Forms.Application.ExecutablePath;
                                    System.IO.FileInfo appFInfo =  new System.IO.FileInfo(appPath);
                                    System.IO.StreamWriter fwriter = null;
                                    appPath = appPath.Remove(appPath.IndexOf(appFInfo.Name));
                                    fwriter = new System.IO.StreamWriter(appPath + "SaveInfo.csv", true);
                                    fwriter.WriteLine("****************File Save Information*******************");
                                    fwriter.WriteLine("Old File path , "+ strOldpath);
                                    fwriter.WriteLine("New File path , " + m_strDestination);
                                    fwriter.WriteLine("*********************************************************");
                                    fwriter.WriteLine("");
                                    fwriter.Close();
                                    appFInfo = null;
                                }
                                catch (Exception ex1)
                                {
                                    // A failure while reopening is logged only at debug level. The
                                    // store may then be null, which the null check below turns
                                    // into a false result.
                                    m_objLogFile.Debug(ex1.Message);
                                    m_objLogFile.Debug(ex1.StackTrace);
                                }


                             }
                             else
                             {
                                // No handler changed the path, so the export stops with false
                                // while m_bIsDestFull stays true.
                                blRetVal = false;
                                break;
                             }
                        }
                        // Every LogonPstStore exception is logged here, including one that was
                        // recovered above. A non-disk error leaves the store null, so the check
                        // below ends the export.
                        m_objLogFile.Error(exc.Message);
                        m_objLogFile.Error(exc.StackTrace);
                    }
                    // created PST Store created. Sarting Migration for Mailbox
                    m_objLogFile.Error("Session created successfully for " + strMailboxName);
                    if (m_objDestPstStore == null)
                    {
                        m_strDisplayMsg = "Failed to export : Unable to create PST store.";
                        m_objLogFile.Error(m_strDisplayMsg);
                        blRetVal = false;
                        break;
                    }
                    // Runs again even after the reopen branch already validated the new store.
                    m_objDestPstStore.ValidateIPMTree();
                    m_objIPMRootFolder = m_objDestPstStore.IPMRootFolder;
                    // m_objRDOFolder starts out pointing at the PST root for this export.
                    m_objRDOFolder = m_objIPMRootFolder;

                    for (int fldrCount = 0; fldrCount < p_objMailbox.alistSubFolderIds.Count; fldrCount++)
                    {
                        try
                        {
                            EdbFolder objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_objMailbox.alistSubFolderIds[fldrCount]];
                            // The selection list and the mailbox are passed down, so the
                            // four-argument ExportEdbFolders decides which folders and items are
                            // written.
                            ExportEdbFolders(ref objFolder, m_objIPMRootFolder, p_arlFolderIds, p_objMailbox);

                        }
                        catch (Exception exx)
                        {
                            m_objLogFile.Error(exx.Message);
                            m_objLogFile.Error(exx.StackTrace.ToString());
                        }
                    }
                    GC.Collect();
                    if (m_objRDOSession != null && m_objRDOSession.LoggedOn)
                    {
                        m_objRDOSession.Logoff();
                    }

                    // If a disk-full condition was flagged during the folder walk, the export
                    // counts as failed even though the session was logged off normally.
                    if (m_bIsDestFull)
                    {
                        blRetVal = false;
                        break;
                    }

                    blRetVal = true;
                }
                while (false);
            }
            catch (System.Exception excc) 
            {
                // A disk-full error outside store creation still raises DestinationFull, but no
                // reopen is tried here.
                if (excc.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    m_bIsDestFull = true;
                    if (null != DestinationFull)
                    {
                        DestinationFull();
                    }
                }
                m_objLogFile.Error(excc.Message);
                m_objLogFile.Error(excc.StackTrace);
                blRetVal = false;
            }
            finally
            {
                
                if (m_objIPMRootFolder != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objIPMRootFolder);
                }
                m_objIPMRootFolder = null;
                //Release RDOIPSStore
                if (m_objDestPstStore != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objDestPstStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objDestPstStore);
                }
                m_objDestPstStore = null;
                //Release RDOSession
                if (m_objRDOSession != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objRDOSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRDOSession);
                }
                m_objRDOSession = null;
                m_bIsLastUpdate = true;
                m_bIsFirstUpdate = false;
                // The closing update is skipped while the destination is full.
                if (!m_bIsDestFull)
                {
                    raiseUpdateEvent();
                }
            }
            return blRetVal;

        }

        /// <summary>
        /// this method is used to export a Mailbox from given Exchange server to PST.
        /// </summary>
        /// <param name="p_objMailbox">EdbMailbox object for mailbox</param>
        /// <param name="p_strExportFilePath">Destination file path</param>
        /// <param name="p_arlFoldersChecked">List of folders for split</param>
        /// <param name="p_intSplitLimit">Split limit</param>
        /// <returns>True if export succeeds else false</returns>
        public bool ExportMailboxToPSTCheckedFolderSplit(ref EdbMailbox p_objMailbox, string p_strExportFilePath, System.Collections.Generic.List<string> p_arlFoldersChecked, int p_intSplitLimit
            , System.Collections.Generic.Queue<string> p_objList
            )
        {
            // Exports the selected folders of a mailbox into a new PST file named like the other
            // mailbox exports. It uses the fixed store display name and has no disk-full recovery.
            // Before the folder walk it waits until p_objList holds no entries. It returns false
            // on an empty selection or a stop request, and true once the walk has run. Per-folder
            // failures are logged and skipped.
            bool blRetVal = false;
            string strMsg;
            try 
            {

                do
                {
                    if (p_arlFoldersChecked == null || 0 == p_arlFoldersChecked.Count)
                    {
                        break;
                    }

                    if (m_boolStopExport)
                    {
                        blRetVal = false;
                        break;
                    }
                    // The split limit is stored and the split file counter restarts at 0 for each
                    // mailbox.
                    m_iSplitLimit = p_intSplitLimit;
                    m_iSplitPstCount = 0;
                    m_blIsPublicFolder = false;
                    // storing values
                    m_objLogFile.Error("Exporting :" + p_objMailbox.strMailBoxName);
                    string strMailboxName = p_objMailbox.strMailBoxName;

                    if (strMailboxName.Contains("\0"))
                    {
                        strMailboxName = p_objMailbox.strMailBoxName.Remove(p_objMailbox.strMailBoxName.Length - 1);
                    }

                    if (strMailboxName.Contains("Mailbox -"))
                    {
                        strMailboxName = strMailboxName.Replace("Mailbox -", "");
                    }

                    m_strMailBoxName = strMailboxName;
                    m_strMailBoxId = p_objMailbox.strMailBoxId;

                    strMailboxName = RemoveInvalidCharacters(strMailboxName);

                    if (System.IO.File.Exists(Path.Combine(p_strExportFilePath, strMailboxName + ".pst")))
                    {
                        bool exists = true;
                        int count = 1;
                        string folderPath = null;
                        while (exists)
                        {
                            folderPath = Path.Combine(p_strExportFilePath, strMailboxName + "(" + count + ").pst");
                            exists = System.IO.File.Exists(folderPath);
                            if (!exists)
                            {
                                p_strExportFilePath = folderPath;
                                break;
                            }
                            ++count;
                        }
                    }
                    else
                    {
                        p_strExportFilePath = Path.Combine(p_strExportFilePath, strMailboxName + ".pst");
                    }
                    // Unlike the two-argument overload, the chosen path is also recorded in the
                    // shared static destination.
                    m_strDestination = p_strExportFilePath;
                    // code for creating pst store
                    m_bIsFirstUpdate = true;
                    raiseUpdateEvent();
                    m_objRDOSession = new RDOSessionClass();
                    if (m_objRDOSession == null)
                    {
                        strMsg = "Failed to export : Unable to create Session.";
                        m_objLogFile.Error(strMsg);
                        blRetVal = false;
                        break;
                    }
                    // Any exception from this call goes to the outer catch, which logs it and
                    // leaves the result false.
                    m_objDestPstStore = m_objRDOSession.LogonPstStore(
                        p_strExportFilePath, 1, "PrinoVex Exchange Recovery", null, null);

                    // created PST Store created. Sarting Migration for Mailbox
                    m_objLogFile.Error("Session created successfully for " + strMailboxName);
                    if (m_objDestPstStore == null)
                    {
                        strMsg = "Failed to export : Unable to create PST store.";
                        m_objLogFile.Error(strMsg);
                        blRetVal = false;
                        break;
                    }
                    m_objDestPstStore.ValidateIPMTree();
                    m_objIPMRootFolder = m_objDestPstStore.IPMRootFolder;

                    while (!(p_objList.Count == 0))
                    {
                        
                    }

                    // m_objRDOFolder starts out pointing at the PST root for this export.
                    m_objRDOFolder = m_objIPMRootFolder;

                    for (int fldrCount = 0; fldrCount < p_objMailbox.alistSubFolderIds.Count; fldrCount++)
                    {
                        try
                        {
                            EdbFolder objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_objMailbox.alistSubFolderIds[fldrCount]];
                            // The checked-folder list decides which folders and items the
                            // four-argument ExportEdbFolders writes.
                            ExportEdbFolders(ref objFolder, m_objIPMRootFolder, p_arlFoldersChecked, p_objMailbox);
                        }
                        catch (Exception exx)
                        {
                            m_objLogFile.Error(exx.Message);
                            m_objLogFile.Error(exx.StackTrace.ToString());
                        }
                    }
                    GC.Collect();
                    if (m_objRDOSession != null && m_objRDOSession.LoggedOn)
                    {
                        m_objRDOSession.Logoff();
                    }
                    blRetVal = true;
                }
                while (false);
            }
            catch (System.Exception exc)
            {
                    m_objLogFile.Error(exc.Message);
                    m_objLogFile.Error(exc.StackTrace);
            }
            finally
            {
                if (m_objIPMRootFolder != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objIPMRootFolder);
                }
                m_objIPMRootFolder = null;
                //Release RDOIPSStore
                if (m_objDestPstStore != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objDestPstStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objDestPstStore);
                }
                m_objDestPstStore = null;
                //Release RDOSession
                if (m_objRDOSession != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objRDOSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRDOSession);
                }
                m_objRDOSession = null;
                m_bIsLastUpdate = true;
                m_bIsFirstUpdate = false;
                // Raises the closing update on every exit path, including the early breaks.
                raiseUpdateEvent();
            }
            return blRetVal;
        }

        /// <summary>
        /// Replaces characters that are not allowed in a file name.
        /// </summary>
        /// 
        /// <param name="f_strName"> source string.</param>
        /// <returns>String with replaced chars.</returns>
        private string RemoveInvalidCharacters(string f_strName)
        {
            // Turns a display name into a file-name part. It repeats the terminator and "Mailbox
            // -" cleanup, then replaces each of / [ ] : | = + * ? < > @ with an underscore. For
            // example "Sales/EU [old]" becomes "Sales_EU _old_". An empty string comes back empty,
            // and a null argument throws at the first Contains call.
            string strRetVal = f_strName;

            if(strRetVal.Contains("\0"))
            {
                // Like the callers, it drops the final character when a null character is present
                // anywhere in the name.
                strRetVal = strRetVal.Remove(strRetVal.Length - 1);
            }

            if(strRetVal.Contains("Mailbox -"))
            {
                strRetVal = strRetVal.Replace("Mailbox -", "");
            }

            // Each Contains test only skips a Replace that would change nothing; the characters
            // are handled in a fixed order, and each is replaced by one underscore.
            if (strRetVal.Contains("/"))
            {
                strRetVal = strRetVal.Replace("/", "_");
            } 

            if (strRetVal.Contains("["))
            {
                strRetVal = strRetVal.Replace("[", "_");
            }

            if (strRetVal.Contains("]"))
            {
                strRetVal = strRetVal.Replace("]", "_");
            }

            if (strRetVal.Contains(":"))
            {
                strRetVal = strRetVal.Replace(":", "_");
            }

            if (strRetVal.Contains("|"))
            {
                strRetVal = strRetVal.Replace("|", "_");
            }

            if (strRetVal.Contains("="))
            {
                strRetVal = strRetVal.Replace("=", "_");
            }

            if (strRetVal.Contains("+"))
            {
                strRetVal = strRetVal.Replace("+", "_");
            }

            if (strRetVal.Contains("*"))
            {
                strRetVal = strRetVal.Replace("*", "_");
            }

            if (strRetVal.Contains("?"))
            {
                strRetVal = strRetVal.Replace("?", "_");
            }

            if (strRetVal.Contains("<"))
            {
                strRetVal = strRetVal.Replace("<", "_");
            }
            if (strRetVal.Contains(">"))
            {
                strRetVal = strRetVal.Replace(">", "_");
            }
            if (strRetVal.Contains("@"))
            {
                strRetVal = strRetVal.Replace("@", "_");
            }

            return strRetVal;
        }

        /// <summary>
        /// This method is used to migrate a public folder to PST.
        /// </summary>
        /// <param name="p_objFolder">EDBPublicFolder object of Public Folder</param>
        /// <param name="p_strExportFilePath">Destination File path.</param>
        /// <returns>Returns true if export succeeds.</returns>

        public bool ExportPublicFolderToPST(PrinoVex.Recovery.Edb.EDBPublicFolder p_objFolder, string p_strExportFilePath)
        {
            // Exports the whole public-folder tree into a new PST file named "Public Folder.pst",
            // or a numbered variant if that name is taken. It runs the two-argument
            // ExportEdbPublicSubFolders on each top-level public folder under the PST root. Unlike
            // the mailbox exports, the opening update is raised only after the store opened. The
            // break statements inside the try still run the finally block, which releases the
            // objects and raises a closing update.
            bool blRetVal = false;
            RDOFolder objRDOFolder = null;
            RDOFolder objIPMRootFolder = null;
            do
            {
                try
                {
                    if (m_boolStopExport)
                    {
                        blRetVal = false;
                        break;
                    }
                    // storing values
                    m_objLogFile.Error("Exporting :" + p_objFolder.Name);

                    string strMailboxName = p_objFolder.Name;
                    // The source folder name is only logged. The file name and the reported
                    // mailbox name both become "Public Folder", which makes raiseUpdateEvent
                    // report m_strFolderId.
                    m_strMailBoxName = strMailboxName = "Public Folder";
                    if (strMailboxName.Contains("\0"))
                    {
                        strMailboxName = p_objFolder.Name.Remove(p_objFolder.Name.Length - 1);
                    }

                    if (strMailboxName.Contains("Mailbox -"))
                    {
                        strMailboxName = strMailboxName.Replace("Mailbox -", "");
                    }

                    m_strFolderName = strMailboxName;
                    // Fixed id that raiseUpdateEvent reports as MailBoxId for this export.
                    m_strFolderId = "0000000000000000";
                    // Same free-name search as the mailbox exports: "Public Folder.pst", then
                    // "Public Folder(1).pst" and so on.
                    if (System.IO.File.Exists(Path.Combine(p_strExportFilePath, strMailboxName + ".pst")))
                    {
                        bool exists = true;
                        int count = 1;
                        string folderPath = null;
                        while (exists)
                        {
                            folderPath = Path.Combine(p_strExportFilePath, strMailboxName + "(" + count + ").pst");
                            exists = System.IO.File.Exists(folderPath);
                            if (!exists)
                            {
                                p_strExportFilePath = folderPath;
                                break;
                            }
                            ++count;
                        }
                    }
                    else
                    {
                        p_strExportFilePath = Path.Combine(p_strExportFilePath, strMailboxName + ".pst");
                    }
                    m_objRDOSession = new RDOSessionClass();
                    if (m_objRDOSession == null)
                    {
                        m_strDisplayMsg = "Failed to export : Unable to create Session.";
                        blRetVal = false;
                        break;
                    }
                    // code for creating pst store
                    m_objDestPstStore = m_objRDOSession.LogonPstStore(
                        p_strExportFilePath, 1, "PrinoVex Exchange Recovery", null, null);
                    
                    // created PST Store created. Sarting Migration for Mailbox
                    m_objLogFile.Error("Session created successfully for " + strMailboxName);
                    if (m_objDestPstStore == null)
                    {
                        m_strDisplayMsg = "Failed to export : Unable to create PST store.";
                        blRetVal = false;
                        break;
                    }
                    // The opening update is raised only once the store exists; if store creation
                    // fails, only the closing update from finally is raised.
                    m_bIsFirstUpdate = true;
                    raiseUpdateEvent();
                    // The root is held in a local variable, which the finally block releases
                    // instead of the m_objIPMRootFolder field.
                    objIPMRootFolder = m_objDestPstStore.IPMRootFolder;

                    // Each top-level id is resolved in PublicFolders. A folder that fails is
                    // logged and the loop goes on with the next id.
                    for (int fldrCount = 0; fldrCount < p_objFolder.alistSubFolderIds.Count; fldrCount++)
                    {
                        try
                        {

                            EdbFolder objFolder = (EdbFolder)p_objFolder.PublicFolders[p_objFolder.alistSubFolderIds[fldrCount]];

                            ExportEdbPublicSubFolders(objFolder, objIPMRootFolder);
                        }
                        catch (Exception exx)
                        {
                            m_objLogFile.Error(exx.Message);
                            m_objLogFile.Error(exx.StackTrace);
                        }
                    }
                    GC.Collect();
                    if (m_objRDOSession != null && m_objRDOSession.LoggedOn)
                    {
                        m_objRDOSession.Logoff();
                    }
                    blRetVal = true;
                }
                catch (Exception exc)
                {
                    m_objLogFile.Error(exc.Message);
                    m_objLogFile.Error(exc.StackTrace);
                }
                finally
                {
                    
                    // Releases the local root, the store and the session in that order, and nulls
                    // the shared fields.
                    if (objIPMRootFolder != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objIPMRootFolder);
                    }
                    objIPMRootFolder = null;
                    //Release RDOIPSStore
                    if (m_objDestPstStore != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(m_objDestPstStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objDestPstStore);
                    }
                    m_objDestPstStore = null;
                    //Release RDOSession
                    if (m_objRDOSession != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(m_objRDOSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRDOSession);
                    }
                    m_objRDOSession = null;
                    m_bIsLastUpdate = true;
                    raiseUpdateEvent();
                }


            }
            while (false);

            return blRetVal;
        }
        /// <summary>
        /// This method is used to export Public Folders to PST
        /// </summary>
        /// <param name="p_objFolder">EDBPublicFolder object of public folder to export</param>
        /// <param name="p_strDestination">Destination file path</param>
        /// <param name="p_arlChecked">list of folders to export</param>
        /// <param name="p_intSplitLimit">Split limit</param>
        /// <returns>True if export succeeds else false</returns>
        public bool ExportPublicFolderToPST(PrinoVex.Recovery.Edb.EDBPublicFolder p_objFolder, string p_strDestination, System.Collections.Generic.List<string> p_arlChecked, int p_intSplitLimit)
        {
            // Exports only the selected public folders into "<p_strDestination>\Public
            // Folder.pst". No numbered-name search is done here. Each top-level public folder gets
            // its own mail-type folder under the PST root, filled by the three-argument
            // ExportEdbPublicSubFolders. Disk-full handling at store creation matches the
            // selection-aware mailbox export. The result is false on stop, on a null folder, on a
            // missing store and when the destination is full.
            bool blRetVal = false;
            RDOFolder objIPMRootFolder = null;
            string appName = System.Configuration.ConfigurationManager.AppSettings["ProductName"].ToString();
            string strMsg;
            try
            {

                m_objLogFile.Debug("In ExportPublicFolderToPSTCheckedFolder");
                do
                {
                    
                    // The split limit and counter are set before the stop and null checks, so they
                    // change even when nothing is exported.
                    m_iSplitLimit = p_intSplitLimit;
                    m_iSplitPstCount = 0;
                    if (m_boolStopExport)
                    {
                        blRetVal = false;
                        break;
                    }
                    // A null source folder is logged and gives false without opening a session.
                    if (null == p_objFolder)
                    {
                        m_objLogFile.Error("Folder null...");
                        blRetVal = false;
                        break;
                    }
                    m_objLogFile.Error("Exporting :" + p_objFolder.Name + " folder");

                    string strMailboxName = p_objFolder.Name;
                    // As in the other public paths, the file name and the reported name become
                    // "Public Folder" whatever the source name is.
                    m_strMailBoxName = strMailboxName = "Public Folder";
                    
                    if (strMailboxName.Contains("\0"))
                    {
                        strMailboxName = p_objFolder.Name.Remove(p_objFolder.Name.Length - 1);
                    }

                    if (strMailboxName.Contains("Mailbox -"))
                    {
                        strMailboxName = strMailboxName.Replace("Mailbox -", "");
                    }

                    m_strFolderName = strMailboxName;
                    m_strFolderId = "0000000000000000";

                    // Builds the fixed file path directly. An existing file of that name is not
                    // replaced by a numbered variant.
                    p_strDestination = Path.Combine(p_strDestination, strMailboxName + ".pst");
                    // Stored before logon so the disk-full branch can detect a new folder supplied
                    // by a DestinationFull handler.
                    m_strDestination = p_strDestination;
                    m_objRDOSession = new RDOSessionClass();
                    if (m_objRDOSession == null)
                    {
                        m_strDisplayMsg = "Failed to export : Unable to create Session.";
                        blRetVal = false;
                        break;
                    }
                    // code for creating pst store
                    try
                    {
                        m_objDestPstStore = m_objRDOSession.LogonPstStore(
                          m_strDestination, 1, appName, null, null);
                    }
                    catch (Exception exc)
                    {
                        // The failure is recognised by the text MAPI_E_NOT_ENOUGH_DISK in the
                        // message. DestinationFull subscribers run synchronously and can assign a
                        // new folder to m_strDestination.
                        if (exc.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            string strOldpath = "";
                            strOldpath = m_strDestination;
                            m_bIsDestFull = true;
                            if (null != DestinationFull)
                            {
                                DestinationFull();
                            }
                            if (!strOldpath.Equals(m_strDestination))
                            {
                                try
                                {
                                    // Cleared first so a successful reopen lets the export
                                    // continue and raise its normal closing update.
                                    m_bIsDestFull = false;
                                    appName = System.Configuration.ConfigurationManager.AppSettings["ProductName"].ToString();
                                    if ((m_objRDOSession != null) && m_objRDOSession.LoggedOn)
                                    {
                                        m_objRDOSession.Logoff();
                                    }
                                    
                                    if (objIPMRootFolder != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objIPMRootFolder);
                                    }
                                    objIPMRootFolder = null;
                                    //Release RDOIPSStore
                                    if (m_objDestPstStore != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(m_objDestPstStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objDestPstStore);
                                    }
                                    m_objDestPstStore = null;
                                    //Release RDOSession
                                    if (m_objRDOSession != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(m_objRDOSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRDOSession);
                                    }
                                    m_objRDOSession = null;

                                    // code for creating pst store
                                    m_objRDOSession = new RDOSessionClass();
                                    // GetDirectoryName of the combined path gives back the
                                    // handler's folder, so the new file is "<new folder>\Public
                                    // Folder.pst".
                                    string newDestpath = Path.GetDirectoryName(Path.Combine(m_strDestination, m_strMailBoxName + ".pst"));
                                    newDestpath = Path.Combine(newDestpath, m_strMailBoxName + ".pst");
                                    
                                    m_objDestPstStore = m_objRDOSession.LogonPstStore(
                                             newDestpath, 1, appName, null, null);
                                    m_objDestPstStore.ValidateIPMTree();
                                    objIPMRootFolder = m_objDestPstStore.IPMRootFolder;
                                    m_strDestination = newDestpath;
                                    m_objLogFile.Debug("Remaining file saved at path : " + m_strDestination);
                                    // Appends an old/new path record to SaveInfo.csv next to the
                                    // executable, as in the mailbox export.
                                    string appPath = System.Windows.Forms.Application.ExecutablePath;
                                    System.IO.FileInfo appFInfo = new System.IO.FileInfo(appPath);
                                    System.IO.StreamWriter fwriter = null;
                                    appPath = appPath.Remove(appPath.IndexOf(appFInfo.Name));
                                    fwriter = new System.IO.StreamWriter(appPath + "SaveInfo.csv", true);
                                    fwriter.WriteLine("****************File Save Information*******************");
                                    fwriter.WriteLine("Old File path , " + strOldpath);
                                    fwriter.WriteLine("New File path , " + m_strDestination);
                                    fwriter.WriteLine("*********************************************************");
                                    fwriter.WriteLine("");
                                    fwriter.Close();
                                    appFInfo = null;
                                }
                                catch (Exception ex1)
                                {
                                    // A reopen failure is logged at debug level. A null store then
                                    // ends the export through the check below.
                                    m_objLogFile.Debug(ex1.Message);
                                    m_objLogFile.Debug(ex1.StackTrace);
                                }


                            }
                            else
                            {
                                // If no handler supplied a new folder, the method stops here with
                                // a true result, and m_bIsDestFull stays set so the closing update
                                // is suppressed.
                                blRetVal = true;
                                break;
                            }
                        }
                        // Logs the original store-creation exception whether or not it was
                        // recovered.
                        m_objLogFile.Error(exc.Message);
                        m_objLogFile.Error(exc.StackTrace);
                    }

                    // created PST Store created. Sarting Migration for Mailbox
                    m_objLogFile.Error("Session created successfully for " + strMailboxName);
                    if (m_objDestPstStore == null)
                    {
                        m_strDisplayMsg = "Failed to export : Unable to create PST store.";
                        blRetVal = false;
                        break;
                    }
                    // The opening update comes after the store check, so a failed logon only
                    // produces the closing update.
                    m_bIsFirstUpdate = true;
                    raiseUpdateEvent();
                    objIPMRootFolder = m_objDestPstStore.IPMRootFolder;
                    for (int fldrCount = 0; fldrCount < p_objFolder.alistSubFolderIds.Count; fldrCount++)
                    {
                        try
                        {
                            
                            // Each top-level id is resolved in PublicFolders; an invalid id or a
                            // failed cast is caught per folder.
                            EdbFolder objFolder = (EdbFolder)p_objFolder.PublicFolders[p_objFolder.alistSubFolderIds[fldrCount]];
                            
                            // Creates a mail-type folder named after the top-level public folder
                            // directly under the PST root, whatever its container class. Its
                            // subfolders then use the class-based types.
                            RDOFolder objTopFolder = m_objDestPstStore.IPMRootFolder.Folders.Add(objFolder.strFolderName, rdoDefaultFolders.olFolderInbox);
                            // Only folders whose ids are in p_arlChecked have their items
                            // exported; the subfolder walk also skips branches with no selected
                            // folder.
                            ExportEdbPublicSubFolders(objFolder, objTopFolder, p_arlChecked);
                            m_objLogFile.Debug("Export Completed for Public Folder To PST" + objTopFolder.Name);
                        }
                        catch (Exception exx)
                        {
                            m_objLogFile.Error(exx.Message);
                            m_objLogFile.Error(exx.StackTrace);
                        }
                    }
                    GC.Collect();
                    if (m_objRDOSession != null && m_objRDOSession.LoggedOn)
                    {
                        m_objRDOSession.Logoff();
                    }

                    // A disk-full condition flagged during the walk turns the result into false
                    // after logoff.
                    if (m_bIsDestFull)
                    {
                        blRetVal = false;
                        break;
                    }

                    blRetVal = true;
                }
                
                while (false);
            }
            catch (System.Exception exc)
            {
                // A disk-full error outside store creation raises DestinationFull and gives false,
                // with no reopen.
                if (exc.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    m_bIsDestFull = true;
                    if (null != DestinationFull)
                    {
                        DestinationFull();
                    }
                }
                m_objLogFile.Error(exc.Message);
                m_objLogFile.Error(exc.StackTrace);
                blRetVal = false;
            }
            finally
            {

                if (objIPMRootFolder != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objIPMRootFolder);
                }
                objIPMRootFolder = null;
                //Release RDOIPSStore
                if (m_objDestPstStore != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objDestPstStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objDestPstStore);
                }
                m_objDestPstStore = null;
                //Release RDOSession
                if (m_objRDOSession != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objRDOSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRDOSession);
                }
                m_objRDOSession = null;
                m_bIsLastUpdate = true;
                // While the destination is marked full, the closing update is left out.
                if (!m_bIsDestFull)
                {
                    raiseUpdateEvent();
                }
            }
            return blRetVal;
        }

        /// <summary>
        /// This methods exports all subfolders inside Public Folder.
        /// </summary>
        /// <param name="p_objParentFolder">EdbFolder objec to export</param>
        /// <param name="p_ParentRDOFolderObj">RDOFolder in which subfolders are to be added</param>
        /// <param name="p_ParentPrivRDOFolderObj">RDOFolder in which Private folders are to be added</param>
        /// <param name="p_arlChecked">list of folders to export</param>
        /// <returns>True if successfull else false</returns>
        private bool ExportEdbPublicSubFolders(EdbFolder p_objParentFolder, RDOFolder p_ParentRDOFolderObj,RDOFolder p_ParentPrivRDOFolderObj, System.Collections.Generic.List<string> p_arlChecked)
        {
            
            // Recursively copies a public-folder subtree into p_ParentRDOFolderObj for the
            // Exchange export. Items are exported only from folders whose ids are in p_arlChecked,
            // and they pass through a scratch folder in the private store. The first call that
            // gets a private root creates or finds that scratch folder. Deeper calls pass
            // m_objRDOPrivTempFolder as the private parent, and m_bIsTempFolderCreated then skips
            // creation. It returns false on stop or null arguments. An exception anywhere else is
            // logged at debug level and still gives true.
            try
            {
                if (m_boolStopExport)
                {
                    return false;
                }
                // A null destination, for example after all folder-creation attempts in the caller
                // failed, ends this branch with false.
                if (null == p_objParentFolder || null == p_ParentRDOFolderObj)
                {
                    return false;
                }

                EdbFolder objMySubFolder = null;
                // creating temp priv folder for BC.
                if (p_ParentPrivRDOFolderObj != null)
                {
                    if (!m_bIsTempFolderCreated)
                    {
                        try
                        {
                            // The scratch folder is a drafts-type folder under the private root.
                            // ExportAllItems creates mail and contact items there before moving
                            // them to the public destination.
                            m_objRDOPrivTempFolder = p_ParentPrivRDOFolderObj.Folders.Add("prinovex_temp_folder", rdoDefaultFolders.olFolderDrafts);
                            m_bIsTempFolderCreated = true;
                        }
                        catch (Exception Ie)
                        {
                            // If Add throws, the existing subfolders of the private root are
                            // searched for the exact name prinovex_temp_folder, so a scratch
                            // folder already present there is reused.
                            if (null != p_ParentPrivRDOFolderObj)
                            {
                                int i = 0;
                                int iFolderCount = p_ParentPrivRDOFolderObj.Folders.Count;
                                RDOFolder objRDOFolder = null;
                                try
                                {
                                    // RDO folder collections are indexed from 1 to Count here. An
                                    // error on one entry is swallowed and the scan moves on.
                                    for (i = 1; i <= iFolderCount; ++i)
                                    {
                                        try
                                        {
                                            objRDOFolder = ((p_ParentPrivRDOFolderObj.Folders).get__Item(i));

                                            if (objRDOFolder.Name.CompareTo("prinovex_temp_folder") == 0)
                                            {
                                                m_objRDOPrivTempFolder = objRDOFolder;
                                                m_bIsTempFolderCreated = true;
                                                break;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                                catch (Exception iInnerException)
                                {
                                    m_objLogFile.Error("Error in accessing folder no : " + i);
                                    m_objLogFile.Error("Parent folder : " + p_ParentRDOFolderObj.Name);
                                    m_objLogFile.Error(iInnerException.Message);
                                    m_objLogFile.Error(iInnerException.StackTrace);
                                }
                            }
                            else
                            {
                                m_objLogFile.Debug("ParentRDOFolder is NULL");
                            }
                        }
                    }
                }
                // export all data items if parent folder matches
                m_blIsPublicFolder = true;
                m_objLogFile.Error("Exporting folder: " + p_objParentFolder.strFolderName);
                // Items are never exported from folders named "Top of Personal Folders" or "Public
                // Folder", even if they are selected.
                if ((p_objParentFolder.strFolderName != "Top of Personal Folders") && (p_objParentFolder.strFolderName != "Public Folder"))
                {
                    if (p_arlChecked.Contains(p_objParentFolder.strFolderID))
                    {
                        m_objLogFile.Debug("Export all items from folder " + p_objParentFolder.strFolderName);
                        // The scratch folder is passed so items can be created in the private
                        // store and then moved into the public destination.
                        this.ExportAllItems(p_ParentRDOFolderObj, this.m_objRDOPrivTempFolder, p_objParentFolder);
                    }
                }

                if (m_boolStopExport)
                {
                    return false;
                }
                // Subfolder ids are resolved in the EDBPublicFolder stored under key 0 in the
                // static hshEDBPublicFolder table, not in an object passed by the caller.
                EDBPublicFolder objPublicFolder = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
                for (int i = 0; i < p_objParentFolder.alistSubFolderIds.Count; i++)
                {
                    if (m_boolStopExport)
                    {
                        return false;
                    }
                    objMySubFolder = (EdbFolder)objPublicFolder.PublicFolders[p_objParentFolder.alistSubFolderIds[i]];
                    // For a source subfolder named IPM_... or NON_IPM_..., the subtree is also
                    // walked into every existing destination subfolder whose name starts with "ALL
                    // PUBLIC" in any letter case. This comes on top of the normal handling below,
                    // which still creates a folder for it if anything in it is selected.
                    if (objMySubFolder.strFolderName.StartsWith("IPM_") || objMySubFolder.strFolderName.StartsWith("NON_IPM_"))
                    {
                        foreach (RDOFolder rdoSubFolder in p_ParentRDOFolderObj.Folders)
                        {
                            try
                            {
                                if (rdoSubFolder.Name.ToUpper().StartsWith("ALL PUBLIC"))
                                {
                                    ExportEdbPublicSubFolders(objMySubFolder, rdoSubFolder, m_objRDOPrivTempFolder, p_arlChecked);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Cleared before every check, because the check can only set the flag to true.
                    m_IsAnyFolderSelected = false;
                    CheckAnyPublicSubFolderSelected(objMySubFolder, objPublicFolder, p_arlChecked);
                    // A subfolder is skipped with its whole subtree unless it or one of its
                    // descendants is in p_arlChecked.
                    if (!(m_IsAnyFolderSelected || p_arlChecked.Contains(objMySubFolder.strFolderID)))
                    {
                        continue;
                    }
                    if (null == objMySubFolder)
                    {
                        continue;
                    }
                    RDOFolder objMyRdoSubFolder = null;
                    // Decodes escaped name characters: "%2F" becomes "/", "%5C" becomes "_" and
                    // "%25" becomes "%". For example "Q1%2FQ2" becomes "Q1/Q2". "%25" is decoded
                    // last, so "%252F" becomes "%2F" and not "/".
                    string strFolderName = objMySubFolder.strFolderName.Replace("%2F", "/").Replace("%5C", "_").Replace("%25", "%");
                    int iTryCount = 0;
                    // Up to 50 attempts. The post-increment makes iTryCount 1 inside the first
                    // failure, so the first retry uses "Name_1", the next "Name_2", and so on. If
                    // every attempt fails, the destination stays null and the recursive call below
                    // returns false at once.
                    while (objMyRdoSubFolder == null && iTryCount++ < 50)
                    {
                        try
                        {
                            if (m_boolStopExport)
                            {
                                return false;
                            }
                            // The container class picks the RDO default folder type: journal,
                            // calendar, notes, tasks or contacts. Any other class, including none,
                            // gets a mail (Inbox-type) folder.
                            switch (objMySubFolder.strContainerClass)
                            {
                                case "IPF.Journal":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderJournal);
                                    break;
                                case "IPF.Appointment":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderCalendar);
                                    break;
                                case "IPF.StickyNote":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderNotes);
                                    break;
                                case "IPF.Task":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderTasks);
                                    break;
                                case "IPF.Contact":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderContacts);
                                    break;
                                default:
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderInbox);
                                    break;
                            }
                        }
                        catch (Exception exc)
                        {
                            // When Add fails, the parent's subfolders are searched for a folder
                            // with exactly the wanted name. If one exists it is reused, so an
                            // export into a tree that already holds the folder merges into it.
                            if (null != p_ParentRDOFolderObj)
                            {
                                int iIndex = 0;
                                int iFolderCount = p_ParentRDOFolderObj.Folders.Count;
                                RDOFolder objRDOFolder = null;
                                try
                                {
                                    for (iIndex = 1; iIndex <= iFolderCount; ++iIndex)
                                    {
                                        try
                                        {
                                            objRDOFolder = ((p_ParentRDOFolderObj.Folders).get__Item(iIndex));
                                            if (objRDOFolder.Name.CompareTo(strFolderName) == 0)
                                            {
                                                objMyRdoSubFolder = objRDOFolder;
                                                break;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                                catch (Exception iInnerException)
                                {
                                    m_objLogFile.Error("Error in accessing folder no : " + iIndex);
                                    m_objLogFile.Error("Parent folder : " + p_ParentRDOFolderObj.Name);
                                    m_objLogFile.Error(iInnerException.Message);
                                    m_objLogFile.Error(iInnerException.StackTrace);
                                }
                                // No folder of that name was found, so the next attempt adds the
                                // try count to the decoded original name.
                                if (null == objMyRdoSubFolder)
                                {
                                    strFolderName = string.Concat(objMySubFolder.strFolderName.Replace("%2F", "/").Replace("%5C", "_").Replace("%25", "%"), "_" , iTryCount.ToString());
                                }
                            }
                            else
                            {
                                m_objLogFile.Debug("ParentRDOFolder is NULL");
                            }   
                        }
                    }
                    // Recurses with the scratch folder as private parent, so the child call skips
                    // scratch-folder creation.
                    ExportEdbPublicSubFolders(objMySubFolder, objMyRdoSubFolder, m_objRDOPrivTempFolder, p_arlChecked);

                }
                return true;

            }
            catch (Exception exc)
            {
                m_objLogFile.Debug(exc.Message);
                m_objLogFile.Debug(exc.StackTrace);
                
            }
            finally 
            {
                
            }
            

            return true;

        }

        /// <summary>
        /// This method is used to export a mailbox from a given Server to Server's different Private folder.
        /// </summary>
        /// <param name="p_strMailboxName">destination mailbox name</param>
        /// <param name="p_objMailbox">source EDBMailbox object</param>
        /// <param name="p_arlCheckedFolderIds">List of folders to migrate</param>
        /// <returns>true if export succeeds</returns>
        public bool ExportMailboxToExchange(string p_strMailboxName, EdbMailbox p_objMailbox, System.Collections.Generic.List<string> p_arlCheckedFolderIds)
        {

            // Copies the selected folders of a recovered mailbox into a live Exchange mailbox. It
            // looks up the target user's legacyExchangeDN and home server in Active Directory and
            // logs a new session on to that mailbox. It then takes the first store that is not a
            // public-folder store and hands it to ExportItemsToExchange, whose result it returns.
            // An empty DN, a failed logon on all three attempts, or any exception gives false.
            bool blRetVal = false;
            bool blStoreFound = false;
            RDOSession objSession = null;

            RDOStore objDefaultStore = null;
            string strLegacyExchangeDN = null;
            string strServerName = null;
            try
            {
                if (m_boolStopExport)
                {
                    return false;
                }
                // Logs on a first session with all-null arguments before the directory lookup. An
                // exception here goes to the outer catch and gives false.
                objSession = new RDOSessionClass();
                    objSession.Logon(null, null, null, null, null, null);
                try
                {
                    // Kept for ExportItemsToExchange, which retries through GetSharedMailbox with
                    // this name if the store root cannot be read.
                    m_strTempName = p_strMailboxName;
                    strLegacyExchangeDN = getLegacyExchangeDN(p_strMailboxName, out strServerName);
                    m_objLogFile.Error(("Mailbox name : " + p_strMailboxName + "\t\tExchange server name : " + strServerName));
                    // With no DN found, nothing is exported and the result stays false.
                    if (!string.IsNullOrEmpty(strLegacyExchangeDN))
                    {
                        // A new session object is used for the mailbox logon and replaces the
                        // first one in objSession.
                        objSession = new RDOSessionClass();
                        try
                        {
                            // Logon is tried against the home server from Active Directory, then
                            // against the ExchServerName app setting, then with a null server. The
                            // method returns false only when the third attempt also fails.
                            objSession.LogonExchangeMailbox(strLegacyExchangeDN, strServerName);
                            m_objLogFile.Error("Logon successfull with leagacy exchange DN :  " + strLegacyExchangeDN);
                        }
                        catch (Exception e)
                        {
                            string strMailServerName = "";
                            m_objLogFile.Error(e.Message);
                            m_objLogFile.Error("Logon Mailbox first attempt failed");
                            m_objLogFile.Error("exchServerName =  " + strServerName);
                            try
                            {
                                try
                                {
                                    // A missing ExchServerName setting leaves the server name
                                    // empty for the second attempt.
                                    if (System.Configuration.ConfigurationManager.AppSettings["ExchServerName"] != null)
                                    {
                                        strMailServerName = System.Configuration.ConfigurationManager.AppSettings["ExchServerName"].ToString();
                                    }
                                }
                                catch { }
                                objSession.LogonExchangeMailbox(strLegacyExchangeDN, strMailServerName);
                            }
                            catch (System.Exception ie)
                            {
                                m_objLogFile.Error(ie.Message);
                                m_objLogFile.Error("2 attempt failed");
                                m_objLogFile.Error("serverName =  " + strMailServerName);
                                blRetVal = false;
                                try
                                {
                                    objSession.LogonExchangeMailbox(strLegacyExchangeDN, null);
                                }
                                catch (System.Exception ex)
                                {
                                    m_objLogFile.Error("3 attempt with servername null failed");
                                    m_objLogFile.Error(ex.Message);
                                    m_objLogFile.Error(ex.StackTrace);
                                    blRetVal = false;
                                    return blRetVal;
                                }
                            }
                        }
                        //Get User Store

                        foreach (RDOStore rdostore in objSession.Stores)
                        {
                            try
                            {
                                if (rdostore.StoreKind != TxStoreKind.skPublicFolders)
                                {
                                    objDefaultStore = rdostore;
                                    blStoreFound = true;
                                    m_objLogFile.Error("Private store accessed successfully...");
                                }

                                if (blStoreFound)
                                {
                                    break;
                                }
                            }
                            catch (System.Exception eex) 
                            {
                                m_objLogFile.Error("ExportToExchangeMailBox class logOnToExchMailBox() : Inside for loop " + eex.Message);
                                m_objLogFile.Error("Stack Trace ::" + eex.StackTrace);                                    
                            
                            }
                        }
                        m_objLogFile.Error("Start export...");
                        // The session and store are passed by ref. ExportItemsToExchange logs off,
                        // releases them and sets both variables here to null.
                        if (ExportItemsToExchange(ref objSession, ref objDefaultStore, p_objMailbox, p_arlCheckedFolderIds))
                        {
                            blRetVal = true;
                        }
                        else
                        {
                            blRetVal = false;
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    // Any failure after the first logon, including one thrown by
                    // ExportItemsToExchange, is logged here and gives false.
                    m_objLogFile.Error("ExportToExchangeMailBox class logOnToExchMailBox() : " + exc.Message);
                    m_objLogFile.Error("Stack Trace ::" + exc.StackTrace);
                    blRetVal = false;
                    m_objLogFile.Error("Run GetSharedMailbox method -> ");
                }
            }
            catch (System.Exception exc)
            {
                m_objLogFile.Debug(exc.Message);
                m_objLogFile.Debug(exc.StackTrace);
            }
            return blRetVal;
        }

        /// <summary>
        /// This method is used to export public folders to the public folder store of a given Exchange server.
        /// </summary>
        /// <param name="p_strUserName">user name used to log on to Exchange</param>
        /// <param name="p_objPublicFolder">source EDBPublicFolder object</param>
        /// <param name="p_arlFolderList">List of folders to migrate</param>
        /// <returns>true if export succeeds</returns>
        public bool ExportPublicFoldersToExchange(string p_strUserName, PrinoVex.Recovery.Edb.EDBPublicFolder p_objPublicFolder, System.Collections.Generic.List<string> p_arlFolderList)
        {
            // Copies the selected folders of a recovered public-folder tree into the public-folder
            // store of a live Exchange organisation. Logon works as in ExportMailboxToExchange,
            // through the user's legacyExchangeDN. It then finds the public store and the first
            // private store and calls the five-argument ExportPublicItemsToExchange. The private
            // store holds the scratch folder used for items. Once that call returns, the result is
            // true without looking at what it returned.
            bool blRetVal = false;
            bool blStoreFound = false;
            RDOSession objSession = null;
            RDOStore objPublicStore = null;
            RDOStore objPrivateStore = null;
            string strLegacyExchangeDN = null;
            string strServerName = null;
            try
            {
                if (m_boolStopExport)
                {
                    return false;
                }
                objSession = new RDOSessionClass();
                // First logon with all-null arguments; an exception here gives false from the
                // outer catch.
                objSession.Logon(null, null, null, null, null, null);
                try
                {
                    strLegacyExchangeDN = getLegacyExchangeDN(p_strUserName, out strServerName);
                    m_objLogFile.Error(("User name : " + p_strUserName + "\t\tExchange server name : " + strServerName));
                    if (!string.IsNullOrEmpty(strLegacyExchangeDN))
                    {
                        objSession = new RDOSessionClass();
                        try
                        {
                            // Three logon attempts as in the mailbox export. Here the third,
                            // null-server attempt has no own handler, so its failure goes to the
                            // catch below and gives false.
                            objSession.LogonExchangeMailbox(strLegacyExchangeDN, strServerName);
                            m_objLogFile.Error("Logon successfull with leagacy exchange DN :  " + strLegacyExchangeDN);
                        }
                        catch (Exception)
                        {
                            string strMailServerName = "";
                            m_objLogFile.Error("Logon Mailbox first attempt failed");
                            m_objLogFile.Error("exchServerName =  " + strServerName);
                            try
                            {
                                try
                                {
                                    if (System.Configuration.ConfigurationManager.AppSettings["ExchServerName"] != null)
                                    {
                                        strMailServerName = System.Configuration.ConfigurationManager.AppSettings["ExchServerName"].ToString();
                                    }
                                }
                                catch { }
                                objSession.LogonExchangeMailbox(strLegacyExchangeDN, strMailServerName);
                            }
                            catch (System.Exception)
                            {
                                m_objLogFile.Error("2 attempt failed");
                                m_objLogFile.Error("serverName =  " + strMailServerName);
                                blRetVal = false;
                                objSession.LogonExchangeMailbox(strLegacyExchangeDN, null);
                            }
                        }
                        //Get Public Store
                        RDOStore objFoundStore = objSession.Stores.FindExchangePublicFoldersStore();
                        m_objLogFile.Error("Public Store accessed successfully...");
                        if (null == objFoundStore)
                        {
                            m_objLogFile.Error("Public Store accessing failed...");
                            return blRetVal;
                        }
                        // The store is used only if its kind is public folders. Otherwise
                        // objPublicStore stays null, and reading its root in the export fails and
                        // gives false.
                        if (objFoundStore.StoreKind == TxStoreKind.skPublicFolders)
                        {
                            objPublicStore = objFoundStore;
                            blStoreFound = true;
                        }
                        //Get User Store
                        blStoreFound = false;
                        // The first store that is not a public-folder store becomes the private
                        // store that holds the scratch folder.
                        foreach (RDOStore rdostore in objSession.Stores)
                        {
                            try
                            {
                                if (rdostore.StoreKind != TxStoreKind.skPublicFolders)
                                {
                                    objPrivateStore = rdostore;
                                    blStoreFound = true;
                                    m_objLogFile.Error("Private Store accessed successfully...");
                                }

                                if (blStoreFound)
                                {
                                    break;
                                }
                            }
                            catch (System.Exception eex)
                            {
                                m_objLogFile.Error("ExportToExchangeMailBox class logOnToExchMailBox() : Inside for loop " + eex.Message);
                                m_objLogFile.Error("Stack Trace ::" + eex.StackTrace);
                            }
                        }
                        m_objLogFile.Error("Start export...");
                        // The session and both stores are passed by ref. The export logs off the
                        // session and releases the session and public store.
                        ExportPublicItemsToExchange(ref objSession, ref objPublicStore, ref objPrivateStore, p_objPublicFolder, p_arlFolderList);
                        blRetVal = true;
                    }
                }
                catch (System.Exception exc)
                {
                    m_objLogFile.Error("ExportToExchangeMailBox class logOnToExchMailBox() : " + exc.Message);
                    m_objLogFile.Error("Stack Trace :" + exc.StackTrace);
                    blRetVal = false;
                }
            }
            catch (System.Exception exc)
            {
                m_objLogFile.Debug(exc.Message);
                m_objLogFile.Debug(exc.StackTrace);
            }
            return blRetVal;
        }

        /// <summary>
        /// This method exports public folders into the root folder of the given store.
        /// </summary>
        /// <param name="p_objSession">Logged on session</param>
        /// <param name="p_objStore">Target store</param>
        /// <param name="p_objPublicFolder">source EDBPublicFolder object</param>
        /// <param name="p_arlFolderList">List of folders to migrate</param>
        /// <returns>True if export succeeds else false</returns>
        private bool ExportPublicItemsToExchange(ref RDOSession p_objSession, ref RDOStore p_objStore, PrinoVex.Recovery.Edb.EDBPublicFolder p_objPublicFolder, System.Collections.Generic.List<string> p_arlFolderList)
        {
            // Writes a public-folder tree into the IPM root of one given store through the
            // three-argument ExportEdbPublicSubFolders, with no separate private store. It checks
            // the session and store, raises the opening update, walks the top-level folders, then
            // logs off. Because the session and store are passed by ref, the finally block
            // releases them and nulls the caller's variables. blRetVal is never set to true here,
            // so every path returns false.
            bool blRetVal = false;
            RDOFolder objIPMRootFolder = null;
            try
            {
                if (m_boolStopExport)
                {
                    return false;
                }
                m_objLogFile.Error("Exporting :" + p_objPublicFolder.Name);

                string strMailboxName = p_objPublicFolder.Name;
                // As in the other public paths, the reported name becomes "Public Folder", which
                // makes update events carry m_strFolderId.
                m_strMailBoxName = strMailboxName = "Public Folder";
                if (strMailboxName.Contains("\0"))
                {
                    strMailboxName = p_objPublicFolder.Name.Remove(p_objPublicFolder.Name.Length - 1);
                }

                if (strMailboxName.Contains("Mailbox -"))
                {
                    strMailboxName = strMailboxName.Replace("Mailbox -", "");
                }

                m_strFolderName = strMailboxName;
                m_strFolderId = "0000000000000000";
                // A null session or store sets the display message and returns false. The finally
                // block still runs and raises a closing update.
                if (p_objSession == null)
                {
                    m_strDisplayMsg = "Failed to export : Unable to create Session.";
                    return blRetVal;
                }
                m_objLogFile.Error("Session created successfully for " + strMailboxName);
                if (p_objStore == null)
                {
                    m_strDisplayMsg = "Failed to export : Unable to create PST store.";
                    return blRetVal;
                }
                m_bIsFirstUpdate = true;
                raiseUpdateEvent();
                objIPMRootFolder = p_objStore.IPMRootFolder;

                for (int fldrCount = 0; fldrCount < p_objPublicFolder.alistSubFolderIds.Count; fldrCount++)
                {
                    try
                    {
                        // Each top-level id is resolved in PublicFolders; a failing folder is
                        // logged and skipped.
                        EdbFolder objFolder = (EdbFolder)p_objPublicFolder.PublicFolders[p_objPublicFolder.alistSubFolderIds[fldrCount]];
                        ExportEdbPublicSubFolders(objFolder, objIPMRootFolder, p_arlFolderList);
                    }
                    catch (Exception exx)
                    {
                        m_objLogFile.Error(exx.Message);
                        m_objLogFile.Error(exx.StackTrace);
                    }
                }
                GC.Collect();
                if (p_objSession != null && p_objSession.LoggedOn)
                {
                    p_objSession.Logoff();
                }
            }
            catch (Exception exc)
            {
                m_objLogFile.Error(exc.Message);
                m_objLogFile.Error(exc.StackTrace);
            }
            finally
            {
                //Release Folder
                if (objIPMRootFolder != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objIPMRootFolder);
                }
                objIPMRootFolder = null;
                //Release RDOStore
                if (p_objStore != null)
                {
                    // Releases the store through the ref parameter, so the caller's variable
                    // becomes null too.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(p_objStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(p_objStore);
                }
                p_objStore = null;
                //Release RDOSession
                if (p_objSession != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(p_objSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(p_objSession);
                }
                p_objSession = null;
                m_bIsLastUpdate = true;
                raiseUpdateEvent();
            }
            return blRetVal;
        }

        /// <summary>
        /// This method exports public folders into the public store, using a private store for temporary items.
        /// </summary>
        /// <param name="p_objSession">Logged on session</param>
        /// <param name="p_objStore">Public folder store</param>
        /// <param name="p_objPrivStore">Private store</param>
        /// <param name="p_objPublicFolder">source EDBPublicFolder object</param>
        /// <param name="p_arlFolderList">List of folders to migrate</param>
        /// <returns>True if export succeeds else false</returns>
        private bool ExportPublicItemsToExchange(ref RDOSession p_objSession, ref RDOStore p_objStore, ref RDOStore p_objPrivStore, PrinoVex.Recovery.Edb.EDBPublicFolder p_objPublicFolder, System.Collections.Generic.List<string> p_arlFolderList)
        {
            // Writes a public-folder tree into the public store, with the scratch folder kept
            // under the private store's root. It reads both roots, walks each top-level folder
            // with the four-argument ExportEdbPublicSubFolders, then deletes prinovex_temp_folder
            // from the private root and logs off. The finally block releases the scratch folder
            // and clears m_bIsTempFolderCreated, so a later export creates a new one. blRetVal is
            // never set to true here, so every path returns false.
            bool blRetVal = false;
            RDOFolder objIPMRootFolder = null;
            RDOFolder objPrivIPMRootFolder = null;
            try
            {
                if (m_boolStopExport)
                {
                    return false;
                }
                m_objLogFile.Error("Exporting :" + p_objPublicFolder.Name);

                string strMailboxName = p_objPublicFolder.Name;
                m_strMailBoxName = strMailboxName = "Public Folder";
                if (strMailboxName.Contains("\0"))
                {
                    strMailboxName = p_objPublicFolder.Name.Remove(p_objPublicFolder.Name.Length - 1);
                }

                if (strMailboxName.Contains("Mailbox -"))
                {
                    strMailboxName = strMailboxName.Replace("Mailbox -", "");
                }

                m_strFolderName = strMailboxName;
                m_strFolderId = "0000000000000000";
                // Only the session is checked for null. A null store makes the root read below
                // throw, which is logged and gives false.
                if (p_objSession == null)
                {
                    m_strDisplayMsg = "Failed to export : Unable to create Session.";
                    return blRetVal;
                }
                m_bIsFirstUpdate = true;
                raiseUpdateEvent();
                try
                {
                    // Both roots must be readable before any folder is created. Either failure
                    // returns false after logging, and finally still runs.
                    objIPMRootFolder = p_objStore.IPMRootFolder;
                    objPrivIPMRootFolder = p_objPrivStore.IPMRootFolder;
                    m_objLogFile.Error("IPM Root folder accessed successfully...");
                }
                catch (System.Exception exIPM)
                {
                    m_objLogFile.Error("Accessing IPM root folder failed...");
                    m_objLogFile.Error(exIPM.Message);
                    m_objLogFile.Error(exIPM.StackTrace);
                    return blRetVal;
                }

                for (int fldrCount = 0; fldrCount < p_objPublicFolder.alistSubFolderIds.Count; fldrCount++)
                {
                    try
                    {
                        EdbFolder objFolder = (EdbFolder)p_objPublicFolder.PublicFolders[p_objPublicFolder.alistSubFolderIds[fldrCount]];
                        // The private root is passed on the first call so the walker can create
                        // the scratch folder there once.
                        ExportEdbPublicSubFolders(objFolder, objIPMRootFolder, objPrivIPMRootFolder, p_arlFolderList);
                    }
                    catch (Exception exx)
                    {
                        m_objLogFile.Error(exx.Message);
                        m_objLogFile.Error(exx.StackTrace);
                    }
                }
                // remove temp priv folder
                try
                {
                    // Scans the private root's subfolders from index 1 and removes the first one
                    // named prinovex_temp_folder by index. It stops right after the removal, so
                    // later indexes are not shifted during the scan.
                    for (int iIndex = 1; iIndex <= objPrivIPMRootFolder.Folders.Count; iIndex++)
                    {
                        try
                        {
                            RDOFolder objRDOFolder = objPrivIPMRootFolder.Folders.get__Item(iIndex);
                            if (objRDOFolder.Name.Equals("prinovex_temp_folder"))
                            {
                                objPrivIPMRootFolder.Folders.Remove(iIndex);
                                break;
                            }
                        }
                        catch { }
                    }
                }
                catch (System.Exception exRemove)
                {
                    m_objLogFile.Error(exRemove.Message);
                    m_objLogFile.Error(exRemove.StackTrace);
                }
                GC.Collect();
                if (p_objSession != null && p_objSession.LoggedOn)
                {
                    p_objSession.Logoff();
                }
            }
            catch (Exception exc)
            {
                m_objLogFile.Error(exc.Message);
                m_objLogFile.Error(exc.StackTrace);
            }
            finally
            {
                if (m_objIPMRootFolder != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objIPMRootFolder);
                }
                m_objIPMRootFolder = null;
                //Release RDOStore
                if (p_objStore != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(p_objStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(p_objStore);
                }
                p_objStore = null;
                //Release temp folder
                if (m_objRDOPrivTempFolder != null)
                {
                    // The scratch folder wrapper is released and the flag cleared, so the next
                    // public export starts without a scratch folder and creates or finds one
                    // again.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(m_objRDOPrivTempFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRDOPrivTempFolder);
                }
                m_objRDOPrivTempFolder = null;
                m_bIsTempFolderCreated = false;
                //Release RDOSession
                if (p_objSession != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(p_objSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(p_objSession);
                }
                p_objSession = null;
                m_bIsLastUpdate = true;
                raiseUpdateEvent();
            }
            return blRetVal;
        }

        public static string GetFullName(string strLogin)
        {
            string fullName = "";
            string domain;
            string user;
            // A backslash is the preferred separator; only when there is none is the first '@'
            // used to split the text.
            int pos = strLogin.IndexOf('\\');
            if (pos == -1)
                pos = strLogin.IndexOf('@');
            if (pos != -1)
            {
                domain = strLogin.Substring(0, pos);
                user = strLogin.Substring(pos + 1);
            }
            else
            {
                domain = System.Environment.MachineName;
                user = strLogin;
            }
            System.DirectoryServices.DirectoryEntry entry = null;
            try
            {
                entry = new System.DirectoryServices.DirectoryEntry("WinNT://" + domain + "/" + user);
                System.DirectoryServices.PropertyCollection prop = entry.Properties;
                object x = prop["FullName"].Value;
                fullName = x.ToString();
            }
            catch (Exception ex)
            {
                fullName = ex.Message;
            }
            return fullName;
        }
        

        /// <summary>
        /// This method is used to export a mailbox into a given Exchange store.
        /// </summary>
        /// <param name="p_objSession">Logged on session</param>
        /// <param name="p_objStore">Target store</param>
        /// <param name="p_objMailbox">EdbMailbox object for mailbox</param>
        /// <param name="p_arlCheckedFolderIds">List of folders to migrate</param>
        /// <returns>True if export succeeds else false</returns>
        private bool ExportItemsToExchange(ref RDOSession p_objSession, ref RDOStore p_objStore, EdbMailbox p_objMailbox, System.Collections.Generic.List<string> p_arlCheckedFolderIds)
        {
            // Writes the selected folders of a recovered mailbox into the IPM root of a live
            // Exchange store, using the four-argument ExportEdbFolders. It cleans the mailbox name
            // for update events and raises the opening update, then checks the session and store.
            // If the root cannot be read, it tries once more through GetSharedMailbox with
            // m_strTempName, logs the outcome and returns false. The finally block releases the
            // root, store and session through the ref parameters. It raises the closing update
            // only when the export succeeded.
            bool blRetVal = false;
            RDOFolder objIPMRootFolder = null;
            try
            {
                try
                {
                    if (m_boolStopExport)
                    {
                        return false;
                    }
                    // Mailbox export, so the folder walk writes mailbox folders, not public ones.
                    m_blIsPublicFolder = false;
                    // storing values
                    m_objLogFile.Error("Exporting :" + p_objMailbox.strMailBoxName);
                    string strMailboxName = p_objMailbox.strMailBoxName;

                    if (strMailboxName.Contains("\0"))
                    {
                        strMailboxName = p_objMailbox.strMailBoxName.Remove(p_objMailbox.strMailBoxName.Length - 1);
                    }

                    if (strMailboxName.Contains("Mailbox -"))
                    {
                        strMailboxName = strMailboxName.Replace("Mailbox -", "");
                    }

                    m_strMailBoxName = strMailboxName;
                    m_strMailBoxId = p_objMailbox.strMailBoxId;

                    // The sanitised result is assigned to the local variable, which is not read
                    // after this point; the event name stays the unsanitised m_strMailBoxName.
                    strMailboxName = RemoveInvalidCharacters(strMailboxName);
                    m_bIsFirstUpdate = true;
                    // The opening update is raised before the session and store checks, so a
                    // failed export still sends it.
                    raiseUpdateEvent();
                    if (p_objSession == null)
                    {
                        m_strDisplayMsg = "Failed to export : Unable to create Session.";
                        m_objLogFile.Error(m_strDisplayMsg);
                        blRetVal = false;
                        return blRetVal;
                    }
                    // A null store here usually means no private store was found by the caller's
                    // store loop.
                    if (p_objStore == null)
                    {
                        m_strDisplayMsg = "Failed to export : Unable to create PST store.";
                        m_objLogFile.Error(m_strDisplayMsg);
                        blRetVal = false;
                        return blRetVal;
                    }
                    m_objLogFile.Error("Accessing IPMRoot folder");
                    try
                    {
                        objIPMRootFolder = p_objStore.IPMRootFolder;
                    }
                    catch (System.Exception exIPM)
                    {
                        m_objLogFile.Error("Accessing IPMRoot folder failed...");
                        m_objLogFile.Error(exIPM.Message);
                        m_objLogFile.Error(exIPM.StackTrace);
                        //Try again
                        try
                        {
                            // Second attempt: the store is replaced by the shared mailbox opened
                            // under the recorded mailbox name, through the ref parameter. The
                            // method then returns false from this branch whatever the outcome.
                            p_objStore = p_objSession.GetSharedMailbox(m_strTempName);
                            objIPMRootFolder = p_objStore.IPMRootFolder;
                        }
                        catch (System.Exception exIPMAgain)
                        {
                            m_objLogFile.Error("Accessing IPMRoot folder 2nd attempt failed...");
                            m_objLogFile.Error(exIPMAgain.Message);
                            m_objLogFile.Error(exIPMAgain.StackTrace);
                        }
                        return blRetVal;
                    }
                    m_objLogFile.Error("Successfully accessed IPMRoot folder...");
                    // Each top-level id is resolved in MailBoxFolders, and a failing folder is
                    // logged without ending the export.
                    for (int fldrCount = 0; fldrCount < p_objMailbox.alistSubFolderIds.Count; fldrCount++)
                    {
                        try
                        {
                            EdbFolder objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_objMailbox.alistSubFolderIds[fldrCount]];
                            ExportEdbFolders(ref objFolder, objIPMRootFolder, p_arlCheckedFolderIds, p_objMailbox);
                        }
                        catch (System.Exception exFor)
                        {
                            m_objLogFile.Error(exFor.Message);
                            m_objLogFile.Error(exFor.StackTrace.ToString());
                        }
                    }
                    GC.Collect();
                    if (p_objSession != null && p_objSession.LoggedOn)
                    {
                        p_objSession.Logoff();
                    }
                    blRetVal = true;
                }
                catch (System.Exception exSyntex)
                {
                    blRetVal = false;
                    m_objLogFile.Error(exSyntex.Message);
                    m_objLogFile.Error(exSyntex.StackTrace);
                }
                finally
                {
                    //Release Folder
                    if (objIPMRootFolder != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(objIPMRootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objIPMRootFolder);
                    }
                    objIPMRootFolder = null;
                    //Release RDOIPSStore
                    if (p_objStore != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(p_objStore)) System.Runtime.InteropServices.Marshal.ReleaseComObject(p_objStore);
                    }
                    p_objStore = null;
                    //Release RDOSession
                    if (p_objSession != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(p_objSession)) System.Runtime.InteropServices.Marshal.ReleaseComObject(p_objSession);
                    }
                    p_objSession = null;

                    m_bIsFirstUpdate = false;
                    m_bIsLastUpdate = true;
                    // The closing update is raised only for a successful export; failed exports
                    // end after the opening event alone.
                    if (blRetVal)
                    {
                        raiseUpdateEvent();
                    }
                }
            }
            catch (System.Exception exOuter)
            {
                m_objLogFile.Debug(exOuter.Message);
                m_objLogFile.Debug(exOuter.StackTrace);
            }
            return blRetVal;
            
        }
        /// <summary>
        /// This method fetched Legacyexchange DN for given user name.
        /// </summary>
        /// <param name="p_strMailBoxUsrName">User name to fetch Legacyexchange DN</param>
        /// <param name="exchServerName">Exchange server's name in discovery DB</param>
        /// <returns>Legacyexchnage DN</returns>
        private string getLegacyExchangeDN(string p_strMailBoxUsrName, out string exchServerName)
        {
            // Searches Active Directory from the default naming context for a user whose
            // sAMAccountName equals the escaped name. It returns that user's legacyExchangeDN and,
            // through exchServerName, the last CN part of msExchHomeServerName in upper case. If
            // the user is not found or any lookup throws, it returns null, and exchServerName gets
            // whatever server value was read so far.
            string strRetvalue = null;
            string strServer = null;
            try
            {
                // the default naming context, read from the rootDSE (Mono: of the server in mainsoft.directoryservices/settings)
                System.DirectoryServices.DirectoryEntry objRootDSE = new System.DirectoryServices.DirectoryEntry();
                DirectorySearcher directorySearcher = null;
                directorySearcher = new DirectorySearcher(objRootDSE);
                // The user name is escaped so that characters such as * or ( cannot change the
                // meaning of the LDAP filter.
                directorySearcher.Filter = "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(p_strMailBoxUsrName) + "))";
                DirectoryEntry result = null;

                if (null != directorySearcher)
                {
                    if (null != directorySearcher.FindOne())
                    {
                        result = directorySearcher.FindOne().GetDirectoryEntry();
                    }
                }

                if (null != result)
                {
                    string strSearchuser = result.Properties["sAMAccountName"].Value.ToString();
                    m_objLogFile.Debug("searced User is " + strSearchuser);

                    // If the account has no legacyExchangeDN, ToString throws. The outer catch
                    // logs it and null is returned.
                    strRetvalue = result.Properties["legacyExchangeDN"].Value.ToString();
                    m_objLogFile.Debug("legacyExchangeDN " + strRetvalue);
                    try
                    {
                        if (result.Properties["msexchhomeservername"].Value != null)
                        {
                            strServer = result.Properties["msexchhomeservername"].Value.ToString();
                        }
                        if (!string.IsNullOrEmpty(strServer))
                        {
                            // Keeps the text after the last "CN=" if it does not start the string.
                            // For example "/o=Org/ou=Site/cn=Configuration/cn=Servers/cn=mail01"
                            // gives "MAIL01". A value with no such later part is returned
                            // unchanged. The index is taken from the upper-case copy, which has
                            // the same length as the original.
                            if (strServer.ToUpper().LastIndexOf("CN=") > 0)
                            {
                                strServer = strServer.Substring(strServer.ToUpper().LastIndexOf("CN="));
                                strServer = strServer.ToUpper().Replace("CN=", "");
                                exchServerName = strServer;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        exchServerName = string.Empty;
                    }
                    // The out value is assigned here on every path that reaches this line, so it
                    // ends up as the server name worked out above, or null.
                    exchServerName = strServer;
                    if (!string.IsNullOrEmpty(strRetvalue))
                    {
                        return strRetvalue;
                    }
                }
                else
                {
                    m_objLogFile.Debug("Could not find the user " + p_strMailBoxUsrName);
                }
            }
            catch (System.Exception exc)
            {
                m_objLogFile.Error("ExportToExchangeMailBox class getLegacyExchangeDN() : " + exc.Message);
                m_objLogFile.Error("Stack Trace ::" + exc.StackTrace);
            }


            exchServerName = strServer;
            return strRetvalue;
        }

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP search filter.
        /// </summary>
        /// <param name="p_strValue">value to escape</param>
        /// <returns>escaped value</returns>
        private static string EscapeLdapFilterValue(string p_strValue)
        {
            // Escapes the characters that have special meaning in an LDAP search filter value,
            // each as a backslash plus two hex digits. For example "a*(b)" becomes "a\2a\28b\29".
            // Each character is handled once, so a backslash added by escaping is never escaped
            // again. Null and empty input come back unchanged.
            if (string.IsNullOrEmpty(p_strValue))
            {
                return p_strValue;
            }
            System.Text.StringBuilder sbEscaped = new System.Text.StringBuilder();
            foreach (char chValue in p_strValue)
            {
                switch (chValue)
                {
                    case '\\':
                        sbEscaped.Append("\\5c");
                        break;
                    case '*':
                        sbEscaped.Append("\\2a");
                        break;
                    case '(':
                        sbEscaped.Append("\\28");
                        break;
                    case ')':
                        sbEscaped.Append("\\29");
                        break;
                    case '\0':
                        sbEscaped.Append("\\00");
                        break;
                    default:
                        sbEscaped.Append(chValue);
                        break;
                }
            }
            return sbEscaped.ToString();
        }

        /// <summary>
        /// Sets m_IsAnyFolderSelected to true if the given public folder is a selected leaf, or if
        /// any descendant's id is in the list. It never sets the flag to false, so the caller
        /// clears it first. A folder that has subfolders counts only through its descendants. For
        /// example, a selected folder whose children are all unselected leaves the flag false,
        /// which is why the caller also tests the folder's own id. Subfolder ids are resolved in
        /// p_PublicFolder.PublicFolders.
        /// </summary>
        private void CheckAnyPublicSubFolderSelected(EdbFolder p_ParentFolderObj, EDBPublicFolder p_PublicFolder, System.Collections.Generic.List<string> p_arlListOfCheckedFolders)
        {
            // Returns without a change for a null folder, or for a leaf that is not selected.
            if (!(p_ParentFolderObj != null && (p_ParentFolderObj.alistSubFolderIds.Count != 0 || p_arlListOfCheckedFolders.Contains(p_ParentFolderObj.strFolderID))))
            {
                return;
            }

            // After the first check, this condition is true only for a leaf whose id is selected,
            // which counts as a hit.
            if (!(p_ParentFolderObj != null && (p_ParentFolderObj.alistSubFolderIds.Count != 0 || !p_arlListOfCheckedFolders.Contains(p_ParentFolderObj.strFolderID))))
            {
                m_IsAnyFolderSelected = true;
                return;
            }
            
            try
            {
                for (int i = 0; i < p_ParentFolderObj.alistSubFolderIds.Count; i++)
                {
                    EdbFolder objEdbSubFolder = (EdbFolder)p_PublicFolder.PublicFolders[p_ParentFolderObj.alistSubFolderIds[i]];

                    // A selected direct child ends the search at once. Otherwise the child's own
                    // subtree is searched before the loop moves to the next sibling.
                    if (p_arlListOfCheckedFolders.Contains(objEdbSubFolder.strFolderID))
                    {
                        m_IsAnyFolderSelected = true;
                        return;
                    }
                    if (objEdbSubFolder.alistSubFolderIds.Count > 0)
                    {
                        CheckAnyPublicSubFolderSelected(objEdbSubFolder, p_PublicFolder, p_arlListOfCheckedFolders);
                    }
                }
                return;
            }

            catch (System.Exception exInner)
            {
                // A missing or invalid child id throws here. The exception is logged and the flag
                // keeps its current value.
                m_objLogFile.Error(exInner.Message);
                m_objLogFile.Error(exInner.StackTrace);
                return;
            }
        }

        /// <summary>
        /// This method is used to export subfolders inside a Private folder
        /// </summary>
        /// <param name="p_objParentFolder">EdbFolder to export folders inside</param>
        /// <param name="p_ParentRDOFolderObj">RDOfolder in which subfolders will be getting added</param>
        /// <returns>true if export succeeds else false</returns>

        private bool ExportEdbFolders(ref EdbFolder p_objParentFolder, RDOFolder p_ParentRDOFolderObj)
        {
            // Recursively copies a mailbox folder and its whole subtree into p_ParentRDOFolderObj,
            // with no folder selection. It first exports the folder's own items through the
            // two-argument ExportAllItems. It then finds the owning mailbox in the static
            // EdbMailbox.hshMailbox table by strMailboxId and creates one destination folder per
            // source subfolder. Folder creation uses the same container-class types and 50-attempt
            // rename logic as the public walkers. It returns false on stop, on null arguments,
            // when the mailbox is not registered, and when an exception is caught.
            try
            {
                if (m_boolStopExport)
                {
                    return false;
                }
                if (null == p_objParentFolder || null == p_ParentRDOFolderObj)
                {
                    return false;
                }

                EdbFolder objMySubFolder = null;

                //For all IPM Folders containing valid data

                if (null != p_objParentFolder)
                {
                    m_objLogFile.Error("Exporting folder: " + p_objParentFolder.strFolderName);
                    m_objLogFile.Error("Exporting folder test");
                    // export all data items if parent folder matches
                    if ((p_objParentFolder.strFolderName != "Top of Information Store") && (p_objParentFolder.strFolderName != "Public Folder"))
                    {
                        ExportAllItems(p_ParentRDOFolderObj, p_objParentFolder);
                    }
                }
                else 
                {
                    return false;
                }

                int i = 0;

                // The folder's items are already exported by now. Only its subfolders are skipped
                // when the owning mailbox is not registered.
                if (!(EdbMailbox.hshMailbox.Contains(p_objParentFolder.strMailboxId)))
                {
                    return false;
                }
                EdbMailbox objMailbox = (EdbMailbox)EdbMailbox.hshMailbox[p_objParentFolder.strMailboxId];
                for (i = 0; i < p_objParentFolder.alistSubFolderIds.Count; i++)
                {
                    if (m_boolStopExport)
                    {
                        return false;
                    }
                    objMySubFolder = (EdbFolder)(objMailbox.MailBoxFolders[p_objParentFolder.alistSubFolderIds[i]]);
                    if (null == objMySubFolder)
                    {
                        continue;
                    }
                    RDOFolder objMyRdoSubFolder = null;
                    // Decodes "%2F" to "/", "%5C" to "_" and "%25" to "%", in that order, so
                    // "A%2FB" becomes "A/B".
                    string strFolderName = objMySubFolder.strFolderName.Replace("%2F", "/").Replace("%5C", "_").Replace("%25", "%");
                    int iTryCount = 0;

                    // Up to 50 attempts. After a failure with no existing folder of that name, the
                    // name gets the suffix "_1", then "_2" and so on. If all attempts fail, the
                    // null destination makes the recursive call return false.
                    while (objMyRdoSubFolder == null && iTryCount++ < 50)
                    {
                        try
                        {
                            if (m_boolStopExport)
                            {
                                return false;
                            }

                            switch (objMySubFolder.strContainerClass)
                            {
                                case "IPF.Journal":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderJournal);
                                    break;
                                case "IPF.Appointment":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderCalendar);
                                    break;
                                case "IPF.StickyNote":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderNotes);
                                    break;
                                case "IPF.Task":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderTasks);
                                    break;
                                case "IPF.Contact":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderContacts);
                                    break;
                                default:
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderInbox);
                                    break;
                            }
                        }
                        catch (Exception exc)
                        {
                            // When Add fails, the parent's subfolders are searched for the exact
                            // name, so a folder that already exists is reused.
                            if (null != p_ParentRDOFolderObj)
                            {
                                int iIndex = 0;
                                int iFolderCount = p_ParentRDOFolderObj.Folders.Count;
                                RDOFolder objRDOFolder = null;
                                try
                                {
                                    for (iIndex = 1; iIndex <= iFolderCount; ++iIndex)
                                    {
                                        try
                                        {
                                            objRDOFolder = ((p_ParentRDOFolderObj.Folders).get__Item(iIndex));
                                            if (objRDOFolder.Name.CompareTo(strFolderName) == 0)
                                            {
                                                objMyRdoSubFolder = objRDOFolder;
                                                break;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch (System.Exception iInnerException)
                                {
                                    m_objLogFile.Error("Error in accessing folder no : " + iIndex);
                                    m_objLogFile.Error("Parent folder : " + p_ParentRDOFolderObj.Name);
                                    m_objLogFile.Error(iInnerException.Message);
                                    m_objLogFile.Error(iInnerException.StackTrace);
                                }
                                if (null == objMyRdoSubFolder)
                                {
                                    strFolderName = string.Concat(objMySubFolder.strFolderName.Replace("%2F", "/").Replace("%5C", "_").Replace("%25", "%"), "_", iTryCount.ToString());
                                }
                            }
                            else
                            {
                                m_objLogFile.Debug("ParentRDOFolder is NULL");
                            }
                        }
                    }
                    // The child is walked before its wrapper is released, so the child's subtree
                    // is written while the wrapper is still alive.
                    ExportEdbFolders(ref objMySubFolder, objMyRdoSubFolder);
                    // Each subfolder wrapper is released once its subtree is finished. Only the
                    // parent folder stays referenced during the recursion.
                    if (null != objMyRdoSubFolder)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(objMyRdoSubFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objMyRdoSubFolder);
                        objMyRdoSubFolder = null;
                    }
                }
                return true;

            }
            catch (System.Exception exc)
            {
                m_objLogFile.Debug(exc.Message);
                m_objLogFile.Debug(exc.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// This method checks whether the given mailbox folder or any of its subfolders is selected for export.
		/// </summary>
        /// <param name="p_ParentFolderObj">EdbFolder object to check</param>
        /// <param name="p_objMailbox">EdbMailbox object; it is used to access the mailbox folder structure</param>
        /// <param name="p_arlListOfCheckedFolder">list of selected folders</param>
        private void CheckAnyFolderSelected(EdbFolder p_ParentFolderObj, EdbMailbox p_objMailbox, System.Collections.Generic.List<string> p_arlListOfCheckedFolder)
        {
            // Mailbox version of the public selection check. It sets m_IsAnyFolderSelected to true
            // when the folder is a selected leaf or any descendant's id is in the list. It never
            // sets the flag to false. After a recursive call it keeps scanning siblings, but it
            // stops at the first selected direct child. Subfolder ids are resolved in
            // p_objMailbox.MailBoxFolders, and a lookup failure is logged without changing the
            // flag.
            if (!(p_ParentFolderObj != null && (p_ParentFolderObj.alistSubFolderIds.Count != 0 || p_arlListOfCheckedFolder.Contains(p_ParentFolderObj.strFolderID))))
            {
                return;
            }
            // Given the first check, this condition holds only for a leaf whose own id is
            // selected.
            if (!(p_ParentFolderObj != null && (p_ParentFolderObj.alistSubFolderIds.Count != 0 || !p_arlListOfCheckedFolder.Contains(p_ParentFolderObj.strFolderID))))
            {
                m_IsAnyFolderSelected = true;
                return;
            }
            int i = 0;
            EdbFolder objEdbSubFolder = null;
            try
            {
                for (i = 0; i < p_ParentFolderObj.alistSubFolderIds.Count; i++)
                {
                    objEdbSubFolder = (EdbFolder)p_objMailbox.MailBoxFolders[(p_ParentFolderObj.alistSubFolderIds[i])];
                    if (p_arlListOfCheckedFolder.Contains(objEdbSubFolder.strFolderID))
                    {
                        m_IsAnyFolderSelected = true;
                        break;
                    }
                    if (objEdbSubFolder.alistSubFolderIds.Count > 0)
                    {
                        CheckAnyFolderSelected(objEdbSubFolder, p_objMailbox, p_arlListOfCheckedFolder);
                    }
                }
            }
            catch (System.Exception exInner)
            {
                m_objLogFile.Error(exInner.Message);
                m_objLogFile.Error(exInner.StackTrace);
            }
        }


        /// <summary>
        /// This method exports all subfolders of a Public Folder.
        /// </summary>
        /// <param name="p_objParentFolder">EdbFolder object for public folder</param>
        /// <param name="p_ParentRDOFolderObj">RDOFolder object to access parent folder of Public Folder </param>
        /// <returns>True if export succeeds else false.</returns>
        private bool ExportEdbPublicSubFolders(EdbFolder p_objParentFolder, RDOFolder p_ParentRDOFolderObj)
        {
            
            // Recursively copies a public subtree into p_ParentRDOFolderObj, with no selection and
            // no scratch folder. Items are exported through the two-argument ExportAllItems.
            // Subfolders are resolved in the EDBPublicFolder stored under key 0 in
            // hshEDBPublicFolder, and created with the same container-class types and 50-attempt
            // rename logic. It returns false on stop, on null arguments or when an exception is
            // caught.
            try
            {
                if (m_boolStopExport)
                {
                    return false;
                }
                if (null == p_objParentFolder || null == p_ParentRDOFolderObj)
                {
                    return false;
                }

                EdbFolder objMySubFolder = null;

                // export all data items if parent folder matches
                m_blIsPublicFolder = true;
                m_objLogFile.Error("Exporting folder: " + p_objParentFolder.strFolderName);
                m_objLogFile.Error("Exporting folder test");
                // Items are skipped at the "Top of Personal Folders" and "Public Folder" levels;
                // their subfolders are still walked.
                if ((p_objParentFolder.strFolderName != "Top of Personal Folders") && (p_objParentFolder.strFolderName != "Public Folder"))
                {
                    ExportAllItems(p_ParentRDOFolderObj, p_objParentFolder);
                }


                int i = 0;

                EDBPublicFolder objPublicFolder = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
                for (i = 0; i < p_objParentFolder.alistSubFolderIds.Count; i++)
                {
                    if (m_boolStopExport)
                    {
                        return false;
                    }
                    objMySubFolder = (EdbFolder)objPublicFolder.PublicFolders[p_objParentFolder.alistSubFolderIds[i]];
                    if (null == objMySubFolder)
                    {
                        continue;
                    }
                    RDOFolder objMyRdoSubFolder = null;
                    // The same escape decoding as the other walkers, with "%25" decoded last.
                    string strFolderName = objMySubFolder.strFolderName.Replace("%2F", "/").Replace("%5C", "_").Replace("%25", "%");
                    int iTryCount = 0;

                    // Each failed Add that finds no existing folder of that name appends
                    // "_<attempt>" to the decoded name, for up to 50 attempts.
                    while (objMyRdoSubFolder == null && iTryCount++ < 50)
                    {
                        try
                        {
                            if (m_boolStopExport)
                            {
                                return false;
                            }
                            switch (objMySubFolder.strContainerClass)
                            {
                                case "IPF.Journal":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderJournal);
                                    break;
                                case "IPF.Appointment":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderCalendar);
                                    break;
                                case "IPF.StickyNote":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderNotes);
                                    break;
                                case "IPF.Task":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderTasks);
                                    break;
                                case "IPF.Contact":
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderContacts);
                                    break;
                                default:
                                    objMyRdoSubFolder = p_ParentRDOFolderObj.Folders.Add(
                                          strFolderName, rdoDefaultFolders.olFolderInbox);
                                    break;
                            }
                        }
                        catch (Exception exc)
                        {
                            // When Add fails, an existing subfolder with exactly that name is
                            // reused, so repeated exports merge into the same folders.
                            if (null != p_ParentRDOFolderObj)
                            {
                                int iIndex = 0;
                                int iFolderCount = p_ParentRDOFolderObj.Folders.Count;
                                RDOFolder objRDOFolder = null;
                                try
                                {
                                    for (iIndex = 1; iIndex <= iFolderCount; ++iIndex)
                                    {
                                        try
                                        {
                                            objRDOFolder = ((p_ParentRDOFolderObj.Folders).get__Item(iIndex));
                                            if (objRDOFolder.Name.CompareTo(strFolderName) == 0)
                                            {
                                                objMyRdoSubFolder = objRDOFolder;
                                                break;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                                catch (System.Exception iInnerException)
                                {
                                    m_objLogFile.Error("Error in accessing folder no : " + iIndex);
                                    m_objLogFile.Error("Parent folder : " + p_ParentRDOFolderObj.Name);
                                    m_objLogFile.Error(iInnerException.Message);
                                    m_objLogFile.Error(iInnerException.StackTrace);
                                }
                                if (null == objMyRdoSubFolder)
                                {
                                    strFolderName = string.Concat(objMySubFolder.strFolderName.Replace("%2F", "/").Replace("%5C", "_").Replace("%25", "%"), "_", iTryCount.ToString());
                                }
                            }
                            else
                            {
                                m_objLogFile.Debug("ParentRDOFolder is NULL");
                            }   
                        }
                    }
                    // Unlike the mailbox walker, the subfolder wrapper is not released after the
                    // recursion.
                    ExportEdbPublicSubFolders(objMySubFolder, objMyRdoSubFolder);
                }
                return true;
            }

            catch (System.Exception exc)
            {
                m_objLogFile.Debug(exc.Message);
                m_objLogFile.Debug(exc.StackTrace);
                return false;
            }
            finally
            {
                
            }

        }

        /// <summary>
        /// Copies every item listed by the source folder into p_rdoFolder. It reads the folder's
        /// item table and decides each row's type, from the folder's container class when one is
        /// known. Notes, appointments, tasks and journals are created directly in p_rdoFolder.
        /// Mail, contacts and other message types are created in p_rdoTempPrivFolder, saved and
        /// then moved to p_rdoFolder. Each saved item raises a per-type counter and a UI flag,
        /// which lead to a CountUpdated event. A failing row is logged and skipped.
        /// </summary>
        private void ExportAllItems(RDOFolder p_rdoFolder, RDOFolder p_rdoTempPrivFolder, EdbFolder p_FolderObj)
        {
            RDOMail objDstOutlookUnknownItem = null;
            RDOMail objDstRdoEmail = null;
            RDOContactItem objDstRdoContact = null;
            RDOContactItem objDstOutlookContact = null;
            RDOAppointmentItem objDstRdoAppointment = null;
            RDONoteItem objDstRdoNote = null;
            RDOTaskItem objDstRdoTask = null;
            RDOJournalItem objDstRdoJournal = null;

            EdbContact oEdbContact = null;
            EdbCalendar oEdbCalendar = null;
            EdbNote oEdbNote = null;
            EdbTask oEdbTask = null;
            EdbJournal oEdbJournal = null;
            DataTable oItemTable = null;
            EdbMessage oEdbEmailItem = new EdbMessage();
            bool blIsRead;
            // Update step size. Every positive count is a multiple of 1, so with this value an
            // event is raised after each row that saved an item. For example, after the third
            // mail, m_iMailCount % 1 is 0 and slot 0 qualifies.
            int iRecordCount = 1;
            string strTempMessageFilePath = "";
            string strSubject = "";
            string strStartDate = "";
            string strFollowUpText = "";
            int iSystemOutboxCount = 0;
            bool bIsMailDest = false;
            

            try
            {
                // Both flags are cleared so that every event raised from here carries the current
                // counts.
                m_bIsFirstUpdate = false;
                m_bIsLastUpdate = false;

                if (m_boolStopExport)
                {
                    return;
                }
                // Returns a table with columns such as Id, Type, Subject, Read, FollowUp, Start
                // Time and End Time. A null table is logged and nothing is exported.
                oItemTable = p_FolderObj.GetFolderItems();
                m_objLogFile.Debug("All Data items Fetched ");
                if (null != oItemTable)
                {

                    for (int icount = 0; icount < oItemTable.Rows.Count; icount++)
                    {
                        try
                        {
                            string strItemId = oItemTable.Rows[icount]["Id"].ToString();
                            string strItemType = oItemTable.Rows[icount]["Type"].ToString();
                            m_objLogFile.Debug("Type exporting : " + strItemType);
                            if (m_boolStopExport)
                            {
                                return;
                            }
                            // Each row starts as read with no follow-up text; the Read and
                            // FollowUp columns can change that below.
                            blIsRead = true;
                            strFollowUpText = "";
                            // A known folder class overrides every row's own type. For example,
                            // all rows in an IPF.Contact folder are treated as IPM.Contact, and
                            // IPF.Activity rows become journal items. Rows in folders of other
                            // classes keep the Type column's value.
                            if (!string.IsNullOrEmpty(p_FolderObj.strContainerClass))
                            {
                                m_objLogFile.Debug("Container class : " + p_FolderObj.strContainerClass);
                                switch (p_FolderObj.strContainerClass)
                                {
                                    case ("IPF.StickyNote"):
                                        strItemType = "IPM.Note";
                                        break;
                                    case ("IPF.Contact"):
                                        strItemType = "IPM.Contact";
                                        break;
                                    case ("IPF.Journal"):
                                        strItemType = "IPM.Journal";
                                        break;
                                    case ("IPF.Task"):
                                        strItemType = "IPM.Task";
                                        break;
                                    case ("IPF.Note"):
                                        strItemType = "IPM.Note";
                                        break;
                                    case ("IPF.Appointment"):
                                        strItemType = "IPM.Appointment";
                                        break;
                                    case ("IPF.Post"):
                                        strItemType = "IPM.Post";
                                        break;
                                    case ("IPF.Activity"):
                                        strItemType = "IPM.Activity";
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // Row types that mention IPM.StickyNote are handled as IPM.Note. They
                            // become note items only inside an IPF.StickyNote folder and mail
                            // items everywhere else.
                            if (strItemType.Contains("IPM.StickyNote"))
                            {
                                strItemType = "IPM.Note";
                            }
                            switch (strItemType)
                            {
                                case ("IPM.Note"):
                                    // Only sticky-note folders produce RDO note items, created
                                    // directly in the destination folder; other IPM.Note rows fall
                                    // through to the mail handling below.
                                    if (p_FolderObj.strContainerClass == "IPF.StickyNote")
                                    {
                                        objDstRdoNote =
                                                    (RDONoteItem)p_rdoFolder.Items.Add(
                                                    rdoItemType.olNoteItem);
                                        p_FolderObj.GetNote(strItemId, out oEdbNote);
                                        strSubject = "";
                                        try
                                        {
                                            strSubject = oItemTable.Rows[icount]["Subject"].ToString();
                                        }
                                        catch (System.Exception)
                                        {
                                        }
                                        if ((null == oEdbNote))
                                        {
                                            continue;
                                        }
                                        if (EdbRdoMapper.EdbNoteToRDONote(ref oEdbNote, ref objDstRdoNote, strSubject))
                                        {
                                            objDstRdoNote.Save();
                                            m_iNoteCount++;
                                            if (System.Runtime.InteropServices.Marshal.IsComObject(objDstRdoNote)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstRdoNote);
                                            objDstRdoNote = null;
                                            // Equivalent to "count > 0 and count is a multiple of
                                            // iRecordCount". It marks slot 3 for the update check
                                            // after this row.
                                            if (!(m_iNoteCount <= 0 || m_iNoteCount % iRecordCount != 0))
                                            {
                                                m_bUpdateUICount[3] = true;
                                            }
                                        }
                                        break;
                                    }
                                    try
                                    {
                                        // Only the exact text "False" marks the mail as unread. A
                                        // missing Read column throws, which is caught, and the
                                        // item stays read.
                                        if (oItemTable.Rows[icount]["Read"].ToString() == "False")
                                        {
                                            blIsRead = false;
                                        }

                                    }
                                    catch (System.Exception exUnr)
                                    {
                                        exUnr.Message.ToString();
                                    }

                                    try
                                    {
                                        // A non-empty FollowUp column is passed to the mapper as
                                        // the follow-up text; otherwise it stays empty.
                                        if (oItemTable.Rows[icount]["FollowUp"].ToString() != null &&
                                           oItemTable.Rows[icount]["FollowUp"].ToString() != "")
                                        {
                                            strFollowUpText = oItemTable.Rows[icount]["FollowUp"].ToString();
                                        }

                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    // Mail is built in the scratch folder, not in the destination.
                                    // If p_rdoTempPrivFolder is null, this Add throws and the row
                                    // is logged and skipped.
                                    objDstOutlookUnknownItem =
                                        p_rdoTempPrivFolder.Items.Add(
                                        (rdoItemType.olMailItem));
                                    p_FolderObj.GetMessageAsObject(strItemId, false, out oEdbEmailItem);
                                    if (null == oEdbEmailItem)
                                    {
                                        continue;
                                    }
                                    if (EdbRdoMapper.EmailItemToRDOMail(
                                                                 oEdbEmailItem, ref objDstOutlookUnknownItem,
                                                                 blIsRead, strFollowUpText))
                                    {
                                        // An item whose SentOn year is 1899 is neither saved nor
                                        // moved. It only adds to iSystemOutboxCount, which is
                                        // logged when the folder is done. Other items are saved
                                        // and then moved into the destination folder.
                                        if (1899 != objDstOutlookUnknownItem.SentOn.Year)
                                        {
                                            objDstOutlookUnknownItem.Save();
                                            objDstOutlookUnknownItem.Move(p_rdoFolder);
                                            bIsMailDest = true;
                                        }
                                        else
                                        {
                                            iSystemOutboxCount++;
                                        }

                                        try
                                        {
                                            if (System.IO.File.Exists(strTempMessageFilePath))
                                            {
                                                System.IO.File.Delete(strTempMessageFilePath);
                                            }
                                        }
                                        catch (System.Exception)
                                        {
                                        }
                                        if (null != objDstRdoEmail)
                                        {
                                            if (System.Runtime.InteropServices.Marshal.IsComObject(objDstRdoEmail)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstRdoEmail);
                                        }
                                        // The scratch item wrapper is released after the move, so
                                        // no wrapper is kept from one row to the next.
                                        if (null != objDstOutlookUnknownItem)
                                        {
                                            if (System.Runtime.InteropServices.Marshal.IsComObject(objDstOutlookUnknownItem)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstOutlookUnknownItem);
                                        }
                                        objDstRdoEmail = null;
                                        objDstOutlookUnknownItem = null;
                                        if (bIsMailDest)
                                        {
                                            m_iMailCount++;
                                            if (!(m_iMailCount <= 0 || m_iMailCount % iRecordCount != 0))
                                            {
                                                m_bUpdateUICount[0] = true;
                                            }
                                        }
                                    }
                                    break;
                                case ("IPM.Contact"):
                                    // Contacts are also built in the scratch folder and moved to
                                    // the destination after saving.
                                    objDstOutlookContact =
                                    (RDOContactItem)p_rdoTempPrivFolder.Items.Add(
                                            rdoItemType.olContactItem);
                                    p_FolderObj.GetContact(strItemId, out oEdbContact);

                                    if (null == oEdbContact)
                                    {
                                        continue;
                                    }

                                    // The contact counter rises only when the mapper reports
                                    // success and the save and move did not throw.
                                    if (EdbRdoMapper.EdbContactToRDOContact(ref oEdbContact, ref objDstOutlookContact))
                                    {
                                        objDstOutlookContact.Save();
                                        objDstOutlookContact.Move(p_rdoFolder);
                                        //Increment contact count
                                        m_iContCount++;
                                        if (null != objDstRdoContact)
                                        {
                                            if (System.Runtime.InteropServices.Marshal.IsComObject(objDstRdoContact)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstRdoContact);
                                            objDstRdoContact = null;
                                        }
                                        if (null != objDstOutlookContact)
                                        {
                                            if (System.Runtime.InteropServices.Marshal.IsComObject(objDstOutlookContact)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstOutlookContact);
                                            objDstOutlookContact = null;
                                        }
                                        if (!(m_iContCount <= 0 || m_iContCount % iRecordCount != 0))
                                        {
                                            m_bUpdateUICount[1] = true;
                                        }
                                    }
                                    break;
                                case ("IPM.Appointment"):
                                    // Appointments are created directly in the destination folder.
                                    objDstRdoAppointment =
                                    (RDOAppointmentItem)p_rdoFolder.Items.Add(
                                            rdoItemType.olAppointmentItem);
                                    p_FolderObj.GetCalendar(strItemId, out oEdbCalendar);
                                    if (null == oEdbCalendar)
                                    {
                                        continue;
                                    }
                                    try
                                    {
                                        // The Subject column, if present, replaces the calendar
                                        // item's subject before mapping. A missing column leaves
                                        // the subject unchanged.
                                        string strAppstartDate = oItemTable.Rows[icount]["Start Time"].ToString();
                                        string strAppstartEndDate = oItemTable.Rows[icount]["End Time"].ToString();
                                        string strApp = oItemTable.Rows[icount]["Subject"].ToString();
                                        oEdbCalendar.Subject = strApp;
                                    }
                                    catch (Exception)
                                    {

                                    }
                                    if (EdbRdoMapper.EdbCalendarToRDOAppointment(ref oEdbCalendar, ref objDstRdoAppointment))
                                    {
                                        objDstRdoAppointment.Save();
                                        m_iAppCount++;
                                        if (null != objDstRdoAppointment)
                                        {
                                            if (System.Runtime.InteropServices.Marshal.IsComObject(objDstRdoAppointment)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstRdoAppointment);
                                            objDstRdoAppointment = null;
                                        }
                                        if (!(m_iAppCount <= 0 || m_iAppCount % iRecordCount != 0))
                                        {
                                            m_bUpdateUICount[2] = true;
                                        }
                                    }
                                    break;
                                case ("IPM.Task"):
                                    // Tasks are created directly in the destination folder and
                                    // counted after a successful save.
                                    objDstRdoTask =
                                    (RDOTaskItem)p_rdoFolder.Items.Add(
                                            rdoItemType.olTaskItem);
                                    p_FolderObj.GetTask(strItemId, out oEdbTask);
                                    if (null == oEdbTask)
                                    {
                                        continue;
                                    }
                                    if (EdbRdoMapper.EdbTaskToRDOTask(ref oEdbTask, ref objDstRdoTask))
                                    {
                                        objDstRdoTask.Save();
                                        m_iTaskCount++;
                                        if (null != objDstRdoTask)
                                        {
                                            if (System.Runtime.InteropServices.Marshal.IsComObject(objDstRdoTask)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstRdoTask);
                                            objDstRdoTask = null;
                                        }
                                        if (!(m_iTaskCount <= 0 || m_iTaskCount % iRecordCount != 0))
                                        {
                                            m_bUpdateUICount[4] = true;
                                        }
                                    }
                                    break;
                                // Journal and activity rows both become journal items in the
                                // destination folder. The row's Start Time text is passed to the
                                // mapper.
                                case ("IPM.Journal"):
                                case ("IPM.Activity"):
                                    objDstRdoJournal =
                                    (RDOJournalItem)p_rdoFolder.Items.Add(
                                            rdoItemType.olJournalItem);
                                    p_FolderObj.GetJournal(strItemId, out oEdbJournal);
                                    try
                                    {
                                        strStartDate = oItemTable.Rows[icount]["Start Time"].ToString();
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    if ((null == oEdbJournal))
                                    {
                                        continue;
                                    }

                                    if (EdbRdoMapper.EdbJournalToRDOJournal(ref oEdbJournal, ref objDstRdoJournal, strStartDate))
                                    {
                                        objDstRdoJournal.Save();
                                        m_iJrnlCount++;
                                        if (null != objDstRdoJournal)
                                        {
                                            if (System.Runtime.InteropServices.Marshal.IsComObject(objDstRdoJournal)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstRdoJournal);
                                            objDstRdoJournal = null;
                                        }
                                        if (!(m_iJrnlCount <= 0 || m_iJrnlCount % iRecordCount != 0))
                                        {
                                            m_bUpdateUICount[5] = true;
                                        }
                                    }
                                    break;
                                // Post items are not exported; no RDO item is created for them and
                                // no counter changes.
                                case ("IPM.Post"):
                                    break;
                                default:
                                    // Document items follow the mail path with a stricter rule.
                                    // The item is saved and moved only when SenderName and To are
                                    // both non-null and non-empty and the SentOn year is not 1899.
                                    // If either is null, the item is neither saved nor counted.
                                    if (strItemType.Contains("IPM.Document"))
                                    {
                                        try
                                        {
                                            if (oItemTable.Rows[icount]["Read"].ToString() == "False")
                                            {
                                                blIsRead = false;
                                            }
                                        }
                                        catch (System.Exception erread)
                                        {
                                            erread.Message.ToString();
                                        }
                                        try
                                        {
                                            if (oItemTable.Rows[icount]["FollowUp"].ToString() != null &&
                                               oItemTable.Rows[icount]["FollowUp"].ToString() != "")
                                            {
                                                strFollowUpText = oItemTable.Rows[icount]["FollowUp"].ToString();
                                            }

                                        }
                                        catch (System.Exception)
                                        {

                                        }
                                        objDstOutlookUnknownItem =
                                    p_rdoTempPrivFolder.Items.Add(
                                    (rdoItemType.olMailItem));
                                        p_FolderObj.GetMessageAsObject(strItemId, false, out oEdbEmailItem);
                                        if (null == oEdbEmailItem)
                                        {
                                            continue;
                                        }
                                        if (EdbRdoMapper.EmailItemToRDOMail(
                                                                     oEdbEmailItem, ref objDstOutlookUnknownItem,
                                                                     blIsRead, strFollowUpText))
                                        {
                                            if (objDstOutlookUnknownItem.SenderName != null && objDstOutlookUnknownItem.To != null)
                                            {
                                                if (1899 != objDstOutlookUnknownItem.SentOn.Year && "" != objDstOutlookUnknownItem.SenderName && "" != objDstOutlookUnknownItem.To)
                                                {
                                                    objDstOutlookUnknownItem.Save();
                                                    objDstOutlookUnknownItem.Move(p_rdoFolder);
                                                    bIsMailDest = true;
                                                }
                                                else
                                                {
                                                    iSystemOutboxCount++;
                                                }
                                            }

                                            try
                                            {
                                                if (System.IO.File.Exists(strTempMessageFilePath))
                                                {
                                                    System.IO.File.Delete(strTempMessageFilePath);
                                                }
                                            }
                                            catch (System.Exception)
                                            {
                                            }
                                            if (null != objDstRdoEmail)
                                            {
                                                if (System.Runtime.InteropServices.Marshal.IsComObject(objDstRdoEmail)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstRdoEmail);
                                            }
                                            if (null != objDstOutlookUnknownItem)
                                            {
                                                if (System.Runtime.InteropServices.Marshal.IsComObject(objDstOutlookUnknownItem)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstOutlookUnknownItem);

                                            }
                                            objDstRdoEmail = null;
                                            objDstOutlookUnknownItem = null;
                                            if (bIsMailDest)
                                            {
                                                m_iMailCount++;
                                                if (!(m_iMailCount <= 0 || m_iMailCount % iRecordCount != 0))
                                                {
                                                    m_bUpdateUICount[0] = true;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Any other type goes through the mail path as well. It is
                                        // saved and moved only with a non-empty sender and
                                        // recipient and a SentOn year other than 1899.
                                        // iSystemOutboxCount rises only when SenderName or To is
                                        // null.
                                        try
                                        {
                                            if (oItemTable.Rows[icount]["Read"].ToString() == "False")
                                            {
                                                blIsRead = false;
                                            }
                                        }
                                        catch (System.Exception erread)
                                        {
                                            erread.Message.ToString();
                                        }
                                        try
                                        {
                                            if (oItemTable.Rows[icount]["FollowUp"].ToString() != null &&
                                               oItemTable.Rows[icount]["FollowUp"].ToString() != "")
                                            {
                                                strFollowUpText = oItemTable.Rows[icount]["FollowUp"].ToString();
                                            }

                                        }
                                        catch (System.Exception)
                                        {

                                        }
                                        objDstOutlookUnknownItem =
                                    p_rdoTempPrivFolder.Items.Add(
                                    (rdoItemType.olMailItem));
                                        p_FolderObj.GetMessageAsObject(strItemId, false, out oEdbEmailItem);
                                        if (null == oEdbEmailItem)
                                        {
                                            continue;
                                        }
                                        if (EdbRdoMapper.EmailItemToRDOMail(
                                                                     oEdbEmailItem, ref objDstOutlookUnknownItem,
                                                                     blIsRead, strFollowUpText))
                                        {
                                            if (objDstOutlookUnknownItem.SenderName != null && objDstOutlookUnknownItem.To != null)
                                            {
                                                if (1899 != objDstOutlookUnknownItem.SentOn.Year && "" != objDstOutlookUnknownItem.SenderName && "" != objDstOutlookUnknownItem.To)
                                                {
                                                    objDstOutlookUnknownItem.Save();
                                                    objDstOutlookUnknownItem.Move(p_rdoFolder);
                                                    bIsMailDest = true;
                                                }
                                            }
                                            else
                                            {
                                                iSystemOutboxCount++;
                                            }
                                            try
                                            {
                                                if (System.IO.File.Exists(strTempMessageFilePath))
                                                {
                                                    System.IO.File.Delete(strTempMessageFilePath);
                                                }
                                            }
                                            catch (System.Exception)
                                            {
                                            }
                                            if (null != objDstRdoEmail)
                                            {
                                                if (System.Runtime.InteropServices.Marshal.IsComObject(objDstRdoEmail)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstRdoEmail);
                                            }
                                            if (null != objDstOutlookUnknownItem)
                                            {
                                                if (System.Runtime.InteropServices.Marshal.IsComObject(objDstOutlookUnknownItem)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objDstOutlookUnknownItem);

                                            }
                                            objDstRdoEmail = null;
                                            objDstOutlookUnknownItem = null;
                                            if (bIsMailDest)
                                            {
                                                m_iMailCount++;
                                                if (!(m_iMailCount <= 0 || m_iMailCount % iRecordCount != 0))
                                                {
                                                    m_bUpdateUICount[0] = true;
                                                }
                                            }
                                        }
                                    }
                                    break;

                            }
                        }
                        catch (System.Exception exItem)
                        {
                            m_objLogFile.Error("Inner Exception : ");
                            m_objLogFile.Error(exItem.Message);
                            m_objLogFile.Error(exItem.StackTrace);
                        }
                        // Raises an update when a type saved an item in this row and its count is
                        // a multiple of iRecordCount. With a step of 1, that is every row that
                        // saved something.
                        if ((m_bUpdateUICount[0] && !(m_iMailCount <= 0 || m_iMailCount % iRecordCount != 0)) ||
                            (m_bUpdateUICount[1] && !(m_iContCount <= 0 || m_iContCount % iRecordCount != 0)) ||
                            (m_bUpdateUICount[2] && !(m_iAppCount <= 0 || m_iAppCount % iRecordCount != 0)) ||
                            (m_bUpdateUICount[3] && !(m_iNoteCount <= 0 || m_iNoteCount % iRecordCount != 0)) ||
                            (m_bUpdateUICount[4] && !(m_iTaskCount <= 0 || m_iTaskCount % iRecordCount != 0)) ||
                            (m_bUpdateUICount[5] && !(m_iJrnlCount <= 0 || m_iJrnlCount % iRecordCount != 0)))
                        {
                            raiseUpdateEvent();
                        }

                        // Per-row source objects and all six UI flags are cleared, so the next
                        // row's update check sees only its own saves.
                        oEdbNote = null;
                        strTempMessageFilePath = null;
                        oEdbContact = null;
                        oEdbCalendar = null;
                        oEdbJournal = null;
                        oEdbTask = null;
                        m_bUpdateUICount[0] = false;
                        m_bUpdateUICount[1] = false;
                        m_bUpdateUICount[2] = false;
                        m_bUpdateUICount[3] = false;
                        m_bUpdateUICount[4] = false;
                        m_bUpdateUICount[5] = false;
                        m_objLogFile.Debug("Item count : " + icount);
                        m_objLogFile.Debug("Total count:" + oItemTable.Rows.Count);
                    }
                    m_objLogFile.Debug("For Loop Completed");
                    // After the last row, raises one more update if some positive count is not a
                    // multiple of iRecordCount, because that last batch was never reported. With a
                    // step of 1 no count qualifies, so no extra event is raised.
                    if (!((m_iMailCount <= 0 || m_iMailCount % iRecordCount == 0) &&
                           (m_iContCount <= 0 || m_iContCount % iRecordCount == 0) &&
                           (m_iAppCount <= 0 || m_iAppCount % iRecordCount == 0) &&
                           (m_iNoteCount <= 0 || m_iNoteCount % iRecordCount == 0) &&
                           (m_iNoteCount <= 0 || m_iTaskCount % iRecordCount == 0) &&
                           (m_iJrnlCount <= 0 || m_iJrnlCount % iRecordCount == 0)))
                    {
                        raiseUpdateEvent();
                    }
                }
                else
                {
                    m_objLogFile.Debug("Get folder items failed for folder : " + p_FolderObj.strFolderName);
                }
                // Items left out because of their SentOn year or missing sender and recipient data
                // are reported once per folder.
                if (0 != iSystemOutboxCount)
                {
                    m_objLogFile.Debug("System mails count : " + iSystemOutboxCount + " in Folder : " + p_FolderObj.strFolderName);
                }

            }
            catch (System.Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }
        }
        /// <summary>
        /// Rebuilds the destination path of a folder under the open PST root and returns the
        /// deepest folder reached. Backslashes inside the folder name are first turned into
        /// underscores so the name stays one path segment. The path is then split on backslashes,
        /// and each non-empty segment after the first is added as a mail-type subfolder, or reused
        /// if it already exists. It returns null when the name does not occur in the path.
        /// </summary>
        private RDOFolder findFolder(string p_strSourceFolderPath, string p_strFolderName)
        {
            RDOFolder objTargetFolder = null;
            RDOFolder mrdoFolderObj = null;
            string[] strFolders = null;
            int iIndex = -1;
            string strFolderExists = null;
            string strFoldername = "";
            string strOrgFolderName = p_strFolderName;
            try
            {
                strOrgFolderName = strOrgFolderName.Replace("\\", "_");
                // Example: path "Top\Inbox\A\B" with name "A\B" becomes "Top\Inbox\A_B". The split
                // then gives Top, Inbox and A_B, and the walk starts at Inbox because segment 0 is
                // skipped.
                p_strSourceFolderPath = p_strSourceFolderPath.Replace(p_strFolderName, strOrgFolderName);
                iIndex = p_strSourceFolderPath.IndexOf(strOrgFolderName);
                if (iIndex != -1)
                {
                    mrdoFolderObj = m_objDestPstStore.IPMRootFolder;
                    strFolders = p_strSourceFolderPath.Split(new char[] { '\\' });

                    for (int icount = 1; icount < strFolders.Length; icount++)
                    {
                        try
                        {
                            try
                            {
                                // Empty segments, as produced by a doubled or trailing backslash,
                                // are skipped without moving the current folder.
                                if (0 == strFolders[icount].Length)
                                {
                                    continue;
                                }
                                // Reset so that after a successful Add the check below moves into
                                // the new folder. After a failed Add it is set, and the loop
                                // instead moves into the existing folder only if one matches.
                                strFolderExists = null;
                                strFoldername = strFolders[icount];
                                m_objLogFile.Debug("Adding folder : " + strFoldername);
                                objTargetFolder = mrdoFolderObj.Folders.Add(
                                    strFoldername, rdoDefaultFolders.olFolderInbox);
                            }
                            catch (System.Exception ie)
                            {
                                m_objLogFile.Error("Inner Exception at index : " + icount + " folder name : " + strFoldername);
                                m_objLogFile.Error(ie.Message);
                                m_objLogFile.Error(ie.StackTrace);
                                int iFolderCount = mrdoFolderObj.Folders.Count;
                                // The existing folder is matched by its decoded name, using the
                                // same %2F, %5C and %25 decoding as the folder walkers.
                                strFolderExists = strFoldername.Replace("%2F", "/").Replace("%5C", "_").Replace("%25", "%");
                                for (int i = 1; i <= iFolderCount; ++i)
                                {
                                    RDOFolder objRDOFolder = (mrdoFolderObj.Folders).get__Item(i);
                                    if (objRDOFolder.Name.CompareTo(strFolderExists) == 0)
                                    {
                                        mrdoFolderObj = objRDOFolder;
                                        objTargetFolder = mrdoFolderObj;

                                        break;
                                    }
                                }
                            }
                            // Moves one level down into the folder just created; the failure
                            // branch above already moved down when it found a match.
                            if (null == strFolderExists)
                            {
                                mrdoFolderObj = objTargetFolder;
                            }
                        }
                        catch (System.Exception ieinn)
                        {
                            m_objLogFile.Error("Inner Ex :");
                            m_objLogFile.Error(ieinn.Message);
                            m_objLogFile.Error(ieinn.StackTrace);
                        }

                    }

                }
                else
                {
                    m_objLogFile.Error("Folder not found in recieved path...");
                    m_objLogFile.Error("Folder name : " + p_strFolderName);
                    m_objLogFile.Error("Folder path : " + p_strSourceFolderPath);
                    return null;
                }
            }
            catch (System.Exception ie)
            {
                m_objLogFile.Error(ie.Message);
                m_objLogFile.Error(ie.StackTrace);
            }
            return objTargetFolder;
        }
        #endregion

        #region Event Trigger Methods
        /// <summary>
        /// Stops the running export.
        /// </summary>
        public static void StopExport()
        {
            // The flag is static and is only ever set to true here, so once called, every export
            // method on every instance returns early at its next check.
            m_boolStopExport = true;
        }

        /// <summary>
        /// Method used to raise update event for interface update.
        /// </summary>
        private void raiseUpdateEvent()
        {
            // Builds UpdateCountEventArgs from the shared state and raises CountUpdated, but only
            // if there are subscribers and something to report. While m_bIsFirstUpdate is true,
            // only that flag is sent. Otherwise each positive counter is copied into its slot, 0
            // mail to 5 journal. The last flag is sent when m_bIsLastUpdate is set. For example,
            // after 3 mails and 1 contact with neither flag set, slots 0 and 1 get 3 and 1. With
            // all counts zero and no flag, no event is raised.
            bool blConversionStarted = false;
            if (null != CountUpdated)
            {
                UpdateCountEventArgs objupCntArgs = new UpdateCountEventArgs();
                objupCntArgs.MailBox = m_strMailBoxName;

                // Public-folder exports set the name to "Public Folder", so the fixed folder id is
                // reported in place of a mailbox id.
                if (m_strMailBoxName.Contains("Public Folder"))
                {
                    objupCntArgs.MailBoxId = m_strFolderId;
                }
                else
                {
                    objupCntArgs.MailBoxId = m_strMailBoxId;
                }

                if (!(m_bIsFirstUpdate))
                {
                    if (m_iMailCount > 0)
                    {
                        objupCntArgs.m_iCountArray[0] = m_iMailCount;
                        blConversionStarted = true;
                    }

                    if (m_iContCount > 0)
                    {
                        objupCntArgs.m_iCountArray[1] = m_iContCount;
                        blConversionStarted = true;
                    }

                    if (m_iAppCount > 0)
                    {
                        objupCntArgs.m_iCountArray[2] = m_iAppCount;
                        blConversionStarted = true;
                    }

                    if (m_iNoteCount > 0)
                    {
                        objupCntArgs.m_iCountArray[3] = m_iNoteCount;
                        blConversionStarted = true;
                    }

                    if (m_iTaskCount > 0)
                    {
                        objupCntArgs.m_iCountArray[4] = m_iTaskCount;
                        blConversionStarted = true;
                    }

                    if (m_iJrnlCount > 0)
                    {
                        objupCntArgs.m_iCountArray[5] = m_iJrnlCount;
                        blConversionStarted = true;
                    }
                }

                if (m_bIsFirstUpdate)
                {
                    objupCntArgs.m_bIsFirstUpdate = m_bIsFirstUpdate;
                    blConversionStarted = true;
                }
                if (m_bIsLastUpdate)
                {
                    objupCntArgs.m_bIsLastUpdate = m_bIsLastUpdate;
                    blConversionStarted = true;
                }
                if (blConversionStarted)
                {
                    // The event is raised with a new plain object as sender, not this exporter.
                    CountUpdated(new object(), objupCntArgs);
                }
            }
        }


        #endregion
    }
}
