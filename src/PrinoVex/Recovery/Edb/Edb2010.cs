/*
 * Reads an Exchange 2010 EDB file through the EdbEngine base, choosing between an advance scan and
 * a normal scan by the constructor used. The advance scan delegates the whole store to
 * EdbHelper.ProcessAdvanceScan. The normal scan reads the header, the catalog, the Mailbox table
 * and each mailbox's own folder table, or the single Folders table for a public store. Unlike the
 * 2003 and 2007 classes, the advance branch runs outside any try block, and missing tables are
 * reported with MAILBOX_TABLE_NOT_FOUND or FOLDER_TABLE_NOT_FOUND. Paths and advance settings are
 * kept in static fields shared across the engine.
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
    /// Hides the class from editor member lists.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class Edb2010 : EdbEngine
    {
        #region "Public Events"
        /// <summary>
        /// Scan Status Events
        /// </summary>
        private RecoveryStatusUpdate m_evtRecoveryStatusUpdate = null;

        /// <summary>
        /// Overrides the base event with its own synchronized storage, so subscribers here do not
        /// see events raised on the base storage unless the Init methods link the two.
        /// </summary>
        public override event RecoveryStatusUpdate RecoveryStatusUpdateEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_evtRecoveryStatusUpdate += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_evtRecoveryStatusUpdate -= value; }
        }

        #endregion

        #region "Class Variables"
        /// <summary>
        /// Used only to check that the EDB file opens, and closed inside the constructor.
        /// </summary>
        FileStream m_fileStream;

        static object locker = new object();
        private int m_intScanThreadCount;
        private bool m_IsAdvanceScan;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Configures log4net and sets nothing else.
        /// </summary>
        public Edb2010()
        {
            XmlConfigurator.Configure();
        }
        /// <summary>
        /// Advance-scan constructor: stores the paths and the thread count, and turns on the static
        /// advance flag read by the shared scanning code.
        /// </summary>
        public Edb2010(string p_strEdbPath, string p_strStmPath, int p_intScanThreadCount)
        {
            EdbEngine.m_strEdbPath = p_strEdbPath;
            // Construction throws if the file cannot be opened for reading; the stream is closed
            // straight away.
            m_fileStream = new FileStream(p_strEdbPath,
                FileMode.Open, FileAccess.Read, FileShare.Read);
            m_fileStream.Close();
            m_intScanThreadCount = p_intScanThreadCount;
            m_IsAdvanceScan = true;
            EdbEngine.g_bIsAdvanceScan = true;
            EdbEngine.g_intNoOfThreads = p_intScanThreadCount;
            // An empty or null STM path is derived from the EDB name in the same folder, turning
            // db1.edb into db1.stm or DB1.EDB into DB1.STM. Other casings leave the name
            // unchanged.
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
        /// Normal-scan constructor: the thread count is 1, and the static advance flag and thread
        /// count are left as they are.
        /// </summary>
        public Edb2010(string p_strEdbPath, string p_strStmPath)
        {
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
        /// Reads the private store in advance or normal mode and returns whether that read
        /// succeeded.
        /// </summary>
        public override bool InitPrivateStore()
        {

            bool bRetVal = false;
            EdbEngine.isPublicFolderScan = false;
            // No try surrounds this branch, so an exception from ProcessAdvanceScan reaches the
            // caller instead of turning into false. Handlers are added again on every call.
            if (m_IsAdvanceScan)
            {
                //Attach the Scanp Staus Notification
                m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                base.RecoveryStatusUpdateEvent += new RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);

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
                try
                {
                    //Step 1: Read Header of EDB File
                    EdbHelper.ReadFileHeader(EdbEngine.m_strEdbPath);
                    // Progress goes 20 for the header, 40 for the catalog, 60 for the mailboxes
                    // and 100 once the folder tables are read.
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("File header read complete", 20);
                    }
                    EdbTable objTableCatalog = new EdbTable();
                    objTableCatalog.m_strTableName = "MSysObjects";
                    // The catalog starts at the fixed root page 4 and fills the name and table
                    // maps used by every later lookup.
                    objTableCatalog.m_i32RootPgNo = 4;

                    objTableCatalog.ReadTable(true);

                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Catalog read complete", 40);
                    }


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
                        // A missing Mailbox table name is reported with MAILBOX_TABLE_NOT_FOUND.
                        throw new EdbException((uint)EdbErrorCodes.MAILBOX_TABLE_NOT_FOUND, "Could find Mailbox repository");
                    }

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

                    // Only the per-mailbox "Folders-" plus formatted ID tables are read here; this
                    // version has no separate read of a shared Folders table.
                    if (EdbMailbox.hshMailbox.Count != 0)
                    {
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
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Folder repository read complete.", 100);
                    }
                    bRetVal = true;
                }
                catch (EdbException genExc)
                {
                    // Rethrows with the same code and message, so table-not-found errors reach the
                    // caller.
                    throw new EdbException(genExc.m_uintErrorCode, genExc.m_strErrorMsg);
                }
                catch (Exception genExc)
                {
                    // Other exceptions in the normal scan are logged, and false is returned.
                    EdbEngine.m_objLogFile.Error(genExc.Message);
                    EdbEngine.m_objLogFile.Error(genExc.StackTrace);
                }

            }
            return bRetVal;
        }

        /// <summary>
        /// Forwards a status to subscribers and swallows anything a subscriber throws.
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
        /// Reads the public store. A fresh EDBPublicFolder is placed under key 0 of the shared
        /// table first, and the scan flag is set to public.
        /// </summary>
        public override bool InitPublicStore()
        {
            bool bRetVal = false;
            EDBPublicFolder objPF = new EDBPublicFolder();
            EDBPublicFolder.hshEDBPublicFolder[0] = objPF;
            EdbEngine.isPublicFolderScan = true;
            if (m_IsAdvanceScan)
            {
                //Attach the Scanp Staus Notification
                m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                // As in the private store, these handlers are added on every call, and any
                // exception from the advance scan propagates.
                base.RecoveryStatusUpdateEvent += new RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);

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
                try
                {
                    //Step 1: Read Header of EDB File
                    EdbHelper.ReadFileHeader(EdbEngine.m_strEdbPath);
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
                        // Without a Folders table the public store cannot be read, and
                        // FOLDER_TABLE_NOT_FOUND is raised.
                        throw new EdbException((uint)EdbErrorCodes.FOLDER_TABLE_NOT_FOUND, "Could find Folder repository");
                    }

                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Folder repository read complete.", 100);
                    }
                    bRetVal = true;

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
            }
            return bRetVal;
        }

        #endregion

    }
}
