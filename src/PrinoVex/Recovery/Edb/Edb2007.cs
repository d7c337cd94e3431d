/*
 * Reads an Exchange 2007 EDB file through the EdbEngine base. The constructor chosen fixes the
 * mode: three arguments select the advance scan handled entirely by EdbHelper.ProcessAdvanceScan,
 * two arguments select a normal scan that reads the header, the catalog and then the mailbox and
 * folder tables in order. Paths, the advance flag and the thread count go into static fields read
 * by the shared table and STM code, so they hold for the whole process rather than for this
 * instance. Progress is raised as a message and a percentage to subscribers of
 * RecoveryStatusUpdateEvent.
 */
using System;
using System.Collections;
using System.IO;
using Oyster.Math;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Config;
namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// This class is used to read and recover data from Microsoft Exchange EDB file for Exchange 2007 and above version.
    /// It parses the file in read only manner.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class Edb2007 : EdbEngine
    {
        #region "Public Events"
        /// <summary>
        /// Holds this class's own subscribers; raising the event means invoking this delegate when
        /// it is not null.
        /// </summary>
        private RecoveryStatusUpdate m_evtRecoveryStatusUpdate = null;

        /// <summary>
        /// This event provides the recovery status to the user when not using thread
        /// </summary>
        public override event RecoveryStatusUpdate RecoveryStatusUpdateEvent
        {
            // The accessors lock the instance, so handlers can be added and removed from different
            // threads without losing one.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_evtRecoveryStatusUpdate += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_evtRecoveryStatusUpdate -= value; }
        }

        #endregion

        #region "Class Variables"
        /// <summary>
        /// Internal variables declaration.
        /// </summary>
        static object locker = new object();
        private int m_intScanThreadCount;
        FileStream m_fileStream;
        /// <summary>
        /// True only when the three-argument constructor ran; both Init methods branch on it.
        /// </summary>
        private bool m_IsAdvanceScan;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Edb2007 constructor to initialise the objects.
        /// </summary>
        public Edb2007()
        {
            // Only configures log4net from the application configuration; no file is associated
            // with this instance.
            XmlConfigurator.Configure();
        }
        /// <summary>
        /// Edb2007 constructor to initialise the objects to load the file.
        /// </summary>
        /// <param name="p_strEdbPath">EDB file path</param>
        /// <param name="p_strStmPath">STM file path</param>
        /// <param name="p_intScanThreadCount">no of threads to scan simultaneously</param>
        public Edb2007(string p_strEdbPath, string p_strStmPath, int p_intScanThreadCount)
        {
            // Written to a static field, so the path is visible to the table readers and replaces
            // any path set by another engine instance.
            EdbEngine.m_strEdbPath = p_strEdbPath;
            // The open-and-close serves as an existence and readability check: construction throws
            // if the file cannot be opened for reading. No stream stays open.
            m_fileStream = new FileStream(p_strEdbPath,
                FileMode.Open, FileAccess.Read, FileShare.Read);
            m_fileStream.Close();
            m_intScanThreadCount = p_intScanThreadCount;
            m_IsAdvanceScan = true;
            // These statics are written only by the advance constructors, and the shared scanning
            // code reads them.
            EdbEngine.g_bIsAdvanceScan = true;
            EdbEngine.g_intNoOfThreads = p_intScanThreadCount;
            // A non-empty STM path is used as given. Otherwise the path is built from the EDB
            // file's own directory and name, with ".edb" swapped for ".stm" or ".EDB" for ".STM";
            // for example, mail.EDB becomes mail.STM. A mixed-case extension matches neither test,
            // so the name stays unchanged.
            if (p_strStmPath != "" && p_strStmPath != null)
            {
                Stm.strStmPath = p_strStmPath;
            }
            else
            {
                string strEdbParentPath = Path.GetDirectoryName(p_strEdbPath);
                string strSTMFileName = Path.GetFileName(p_strEdbPath);
                if (strSTMFileName.Contains(".edb"))
                {
                    strSTMFileName = strSTMFileName.Replace(".edb", ".stm");
                }
                else if (strSTMFileName.Contains(".EDB"))
                {
                    strSTMFileName = strSTMFileName.Replace(".EDB", ".STM");
                }
                string strStmPath = Path.Combine(strEdbParentPath, strSTMFileName);
                Stm.strStmPath = strStmPath;
            }
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// Edb2007 constructor to initialise the objects to load the file.
        /// </summary>
        /// <param name="p_strEdbPath">EDB file path</param>
        /// <param name="p_strStmPath">STM file path</param>
        public Edb2007(string p_strEdbPath, string p_strStmPath)
        {
            // A normal-scan setup: the thread count is fixed at 1, and the static advance flag is
            // not touched.
            EdbEngine.m_strEdbPath = p_strEdbPath;
            m_fileStream = new FileStream(p_strEdbPath,
                FileMode.Open, FileAccess.Read, FileShare.Read);
            m_fileStream.Close();
            m_IsAdvanceScan = false;
            m_intScanThreadCount = 1;
            if (p_strStmPath != "" && p_strStmPath != null)
            {
                Stm.strStmPath = p_strStmPath;
            }
            else
            {
                string strEdbParentPath = Path.GetDirectoryName(p_strEdbPath);
                string strSTMFileName = Path.GetFileName(p_strEdbPath);
                if (strSTMFileName.Contains(".edb"))
                {
                    strSTMFileName = strSTMFileName.Replace(".edb", ".stm");
                }
                else if (strSTMFileName.Contains(".EDB"))
                {
                    strSTMFileName = strSTMFileName.Replace(".EDB", ".STM");
                }
                string strStmPath = Path.Combine(strEdbParentPath, strSTMFileName);
                Stm.strStmPath = strStmPath;
            }
            XmlConfigurator.Configure();
        }
        #endregion

        #region "Public Functions"
        /// <summary>
        /// This function initializes the private store data.
        /// </summary>
        /// <returns></returns>
        public override bool InitPrivateStore()
        {
            bool bRetVal = false;
            // Marks the store as private for the shared table code before any table is read.
            EdbEngine.isPublicFolderScan = false;
            try
            {
                if (m_IsAdvanceScan)
                {
                    //Attach the Scanp Staus Notification
                    m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    // Both the helper's notifications and the base event storage are routed into
                    // this class's subscribers. These handlers are added on every call, so each
                    // repeated call adds another copy.
                    base.RecoveryStatusUpdateEvent += new RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);

                    // False asks the advance scan for the private store, and its result is
                    // returned as is.
                    if (m_objHelper.ProcessAdvanceScan(false))
                    {
                        bRetVal = true;
                    }
                    else
                    {
                        bRetVal = false;
                    }
                }
                else
                {
                    //Step 1: Read Header of EDB File
                    EdbHelper.ReadFileHeader(EdbEngine.m_strEdbPath);
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        // Percentages are fixed: 20 for the header, 40 for the catalog, 60 for the
                        // mailbox table and 100 for the folder tables.
                        m_evtRecoveryStatusUpdate("File header read complete", 20);
                    }


                    // The catalog is read from root page 4 first, because all later lookups use
                    // the name and table maps it fills.
                    EdbTable objTableCatalog = new EdbTable();
                    objTableCatalog.m_strTableName = "MSysObjects";
                    objTableCatalog.m_i32RootPgNo = 4;
                    objTableCatalog.ReadTable(true);
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Catalog read complete", 40);
                    }


                    // A missing Mailbox table name ends the scan with EDB_E_NOT_FOUND. A name that
                    // maps to an ID with no table object is silently skipped.
                    if (EdbTable.m_hshTabNameMap.ContainsKey("Mailbox"))
                    {
                        int intTableID = (int)EdbTable.m_hshTabNameMap["Mailbox"];
                        EdbTable objTable = null;
                        if (EdbTable.m_hshEDBTable.ContainsKey(intTableID))
                        {
                            objTable = (EdbTable)EdbTable.m_hshEDBTable[intTableID];
                            objTable.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException((uint)EdbErrorCodes.EDB_E_NOT_FOUND, "Could find Mailbox repository");
                    }

                    // Both messages are logged at error level, and the scan goes on even when no
                    // mailbox was found.
                    if (EdbMailbox.hshMailbox.Count == 0)
                    {
                        m_objLogFile.Error("No Mailboxes found");
                    }
                    else
                    {
                        m_objLogFile.Error("Mailboxes " + EdbMailbox.hshMailbox.Count.ToString());
                    }
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Mailbox repository read complete", 60);
                    }
                    if (EdbMailbox.hshMailbox.Count != 0)
                    {
                        // Each mailbox's formatted ID names its folder table as "Folders-" plus
                        // that ID. Tables absent from either map are skipped without any message.
                        foreach (string strKey in EdbMailbox.hshMailbox.Keys)
                        {
                            EdbMailbox objEdbMailBox = (EdbMailbox)EdbMailbox.hshMailbox[strKey];
                            string strFormattedId = EdbMailbox.GetFormattedId(objEdbMailBox.strMailBoxId);
                            if (EdbTable.m_hshTabNameMap.ContainsKey("Folders-" + strFormattedId))
                            {
                                int intTableID = (int)EdbTable.m_hshTabNameMap["Folders-" + strFormattedId];
                                if (EdbTable.m_hshEDBTable.ContainsKey(intTableID))
                                {
                                    EdbTable objTable = (EdbTable)EdbTable.m_hshEDBTable[intTableID];
                                    objTable.ReadTable(true);
                                }
                            }
                        }
                    }
                    //Exchange 2003/2007 private stores keep every folder in the one table "Folders"
                    if (EdbTable.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        int intTableID = (int)EdbTable.m_hshTabNameMap["Folders"];
                        if (EdbTable.m_hshEDBTable.ContainsKey(intTableID))
                        {
                            ((EdbTable)EdbTable.m_hshEDBTable[intTableID]).ReadTable(true);
                        }
                    }
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Folder repository read complete.", 100);
                    }
                    bRetVal = true;
                }
            }
            catch (EdbException genExc)
            {
                // EdbExceptions leave the method with the same code and message but a new stack
                // trace.
                throw new EdbException(genExc.m_uintErrorCode, genExc.m_strErrorMsg);
            }
            catch (Exception genExc)
            {
                // Other exceptions are logged, and false is returned.
                EdbEngine.m_objLogFile.Error(genExc.Message);
                EdbEngine.m_objLogFile.Error(genExc.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Passes a status on to subscribers and discards any exception a subscriber throws, so the
        /// scan keeps running.
        /// </summary>
        internal void EdbEngine_UpdateScanStatus(string p_strMessage, int p_intPer)
        {
            try
            {
                if (m_evtRecoveryStatusUpdate != null)
                {
                    m_evtRecoveryStatusUpdate(p_strMessage, p_intPer);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// This function initializes the public store data.
        /// </summary>
        /// <returns></returns>
        public override bool InitPublicStore()
        {
            bool bRetVal = false;
            EDBPublicFolder objPF = new EDBPublicFolder();
            // Replaces whatever EDBPublicFolder was stored under key 0 with a fresh one before the
            // public store is scanned.
            EDBPublicFolder.hshEDBPublicFolder[0] = objPF;
            EdbEngine.isPublicFolderScan = true;
            try
            {
                if (m_IsAdvanceScan)
                {
                    //Attach the Scanp Staus Notification
                    m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    base.RecoveryStatusUpdateEvent += new RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);

                    // True selects the public store in the advance scan.
                    if (m_objHelper.ProcessAdvanceScan(true))
                    {
                        bRetVal = true;
                    }
                    else
                    {
                        bRetVal = false;
                    }
                }
                else
                {
                    //Step 1: Read Header of EDB File
                    EdbHelper.ReadFileHeader(EdbEngine.m_strEdbPath);
                    // The public store reports only 20, 40 and 100, because it has no mailbox
                    // step.
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("File header read complete", 20);
                    }
                    EdbTable objTableCatalog = new EdbTable();
                    objTableCatalog.m_strTableName = "MSysObjects";
                    objTableCatalog.m_i32RootPgNo = 4;
                    objTableCatalog.ReadTable(true);
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Catalog read complete", 40);
                    }
                    // Only the Folders table is read for a public store. Its absence throws
                    // EDB_E_NOT_FOUND, which reaches the caller through the rethrow below.
                    if (EdbTable.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        int intTableID = (int)EdbTable.m_hshTabNameMap["Folders"];
                        if (EdbTable.m_hshEDBTable.ContainsKey(intTableID))
                        {
                            EdbTable objTable = (EdbTable)EdbTable.m_hshEDBTable[intTableID];
                            objTable.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException((uint)EdbErrorCodes.EDB_E_NOT_FOUND, "Could find Folder repository");
                    }
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Folder repository read complete.", 100);
                    }
                    bRetVal = true;
                }
            }
            catch (EdbException genExc)
            {
                throw new EdbException(genExc.m_uintErrorCode, genExc.m_strErrorMsg);
            }
            catch (Exception genExc)
            {
                EdbEngine.m_objLogFile.Error(genExc.Message);
                EdbEngine.m_objLogFile.Error(genExc.StackTrace);
            }
            return bRetVal;
        }
        #endregion

    }
}
