/*
 * Reads an Exchange 2003 EDB file through the EdbEngine base, in one of two modes fixed by the
 * constructor used. The three-argument constructor selects the advance scan, which hands the whole
 * private or public store to EdbHelper.ProcessAdvanceScan and forwards its progress. The
 * two-argument constructor selects a normal scan, which reads the file header, then the catalog
 * table, then the mailbox and folder tables in that order. Both constructors store the EDB and STM
 * paths in static fields shared with the rest of the engine, so a second instance overwrites them.
 * Subscribers of RecoveryStatusUpdateEvent receive progress as a message and a percentage.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using Oyster.Math;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Config;


namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Class implements the EdbEngine to read Exchange 2003 version EDB files
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class Edb2003 : EdbEngine
    {
        #region "Public Events"

        /// <summary>
        /// Scan Status Events
        /// </summary>
        private RecoveryStatusUpdate m_evtRecoveryStatusUpdate = null;

        /// <summary>
        /// Recovery status event
        /// </summary>
        public override event RecoveryStatusUpdate RecoveryStatusUpdateEvent
        {
            // Synchronized accessors take the instance lock, so handlers added or removed from
            // several threads are not lost. This override keeps its own delegate, separate from
            // the one stored in EdbEngine.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_evtRecoveryStatusUpdate += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_evtRecoveryStatusUpdate -= value; }
        }

        #endregion

        #region "Class Variables"
        /// <summary>
        /// Variable to hold the file stream to the EDB file
        /// </summary>
        FileStream m_fileStream;

        private static object locker = new object();
        private int m_intScanThreadCount;
        /// <summary>
        /// Set only by the constructors: true with the caller's thread count in the three-argument
        /// form, false with a count of 1 in the two-argument form. It decides which branch both
        /// Init methods take.
        /// </summary>
        private bool m_IsAdvanceScan;
        #endregion

        #region "Constructors"

        /// <summary>
        /// Initializes a new instance of the Edb2003 class.
        /// </summary>
        public Edb2003()
        {

            // Configures log4net from the application configuration. This constructor sets no
            // paths.
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// Initializes a new instance of the Edb2003 class.
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        /// <param name="p_strStmPath"></param>
        public Edb2003(string p_strEdbPath, string p_strStmPath, int p_intScanThreadCount)
        {

            // The path goes into a static field, so it is shared with every other engine instance
            // and with the table readers.
            EdbEngine.m_strEdbPath = p_strEdbPath;
            // Opening and then immediately closing the file makes construction throw when the EDB
            // file is missing or cannot be opened for reading. No handle is kept afterward.
            m_fileStream = new FileStream(p_strEdbPath,
                FileMode.Open, FileAccess.Read, FileShare.Read);
            m_fileStream.Close();
            m_intScanThreadCount = p_intScanThreadCount;
            m_IsAdvanceScan = true;
            // Only this constructor writes the static advance-scan flag and thread count read by
            // the shared scanning code.
            EdbEngine.g_bIsAdvanceScan = true;
            EdbEngine.g_intNoOfThreads = p_intScanThreadCount;
            // An explicit STM path wins. Otherwise the STM file is expected next to the EDB file
            // with the extension swapped: priv1.edb gives priv1.stm, and PRIV1.EDB gives
            // PRIV1.STM. Replace changes every occurrence. A name in neither exact casing, such as
            // Priv1.Edb, is kept as is, so the STM path then equals the EDB path.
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
        /// Initializes a new instance of the Edb2003 class.
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        /// <param name="p_strStmPath"></param>
        public Edb2003(string p_strEdbPath, string p_strStmPath)
        {
            // Same setup as the advance constructor, but for a normal scan. The static advance
            // flag and thread count are left at whatever value they already hold.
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
        /// Reads the Exchaneg 2003 EDB file for the Private Store. The Leaf pages and 
        /// Long Value Pages are populated into the Hashtables m_hshLeafPages and 
        /// m_hshLongValuePages in the EdbEngine class
        /// </summary>
        public override bool InitPrivateStore()
        {

            bool bRetVal = false;
            // Set before any reading so that the shared table code treats the store as private.
            EdbEngine.isPublicFolderScan = false;
            try
            {
                if (m_IsAdvanceScan)
                {
                    //Attach the Scanp Staus Notification
                    m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    // Both the helper's notifications and the base class's separate event storage
                    // are routed to EdbEngine_UpdateScanStatus, which passes them on to this
                    // class's subscribers. Each call adds these handlers again, so calling Init
                    // more than once on one instance repeats every notification.
                    base.RecoveryStatusUpdateEvent += new RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);

                    // The advance scan does all of its reading inside EdbHelper, and its boolean
                    // result becomes this method's result.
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
                        // Progress steps are fixed for the private store: 20 after the header, 40
                        // after the catalog, 60 after the mailboxes and 100 after the folders.
                        m_evtRecoveryStatusUpdate("File header read complete", 20);
                    }


                    // The catalog table is read from the fixed root page 4. The name map and table
                    // map this read fills are what every later lookup depends on.
                    EdbTable objTableCatalog = new EdbTable();
                    objTableCatalog.m_strTableName = "MSysObjects";
                    objTableCatalog.m_i32RootPgNo = 4;
                    objTableCatalog.ReadTable(true);
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        m_evtRecoveryStatusUpdate("Catalog read complete", 40);
                    }


                    // Tables are found in two steps: the name map gives an ID, and the table map
                    // gives the EdbTable for that ID. A name present in the first map but absent
                    // from the second is skipped silently; only a missing name throws.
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

                    // Both outcomes are logged at error level. An empty mailbox list does not stop
                    // the scan.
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
                        // For each mailbox, its formatted ID is appended to "Folders-" to name
                        // that mailbox's folder table. The table is read only when it is present
                        // in both maps.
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
                // An EdbException is rethrown with the same code and message, so missing-table
                // errors reach the caller. The new exception carries a fresh stack trace.
                throw new EdbException(genExc.m_uintErrorCode, genExc.m_strErrorMsg);
            }
            catch (Exception genExc)
            {
                // Any other exception is only logged, and the method returns false.
                EdbEngine.m_objLogFile.Error(genExc.Message);
                EdbEngine.m_objLogFile.Error(genExc.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Forwards one status to this class's subscribers. An exception thrown by a subscriber is
        /// swallowed, so a failing handler cannot abort the scan that raised the status.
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
        /// Reads the Exchaneg 2003 EDB file for the Public Store. The Leaf pages and 
        /// Long Value Pages are populated into the Hashtables m_hshLeafPages and 
        /// m_hshLongValuePages in the EdbEngine class
        /// </summary>
        public override bool InitPublicStore()
        {

            bool bRetVal = false;
            // Before scanning, a new EDBPublicFolder is stored under key 0 of the shared public
            // folder table, replacing any earlier entry under that key.
            EDBPublicFolder objPF = new EDBPublicFolder();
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
                    if (m_evtRecoveryStatusUpdate != null)
                    {
                        // Public store progress goes 20, 40 and then straight to 100, because
                        // there is no mailbox step.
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


                    // A public store is read through the Folders table alone. Without that table
                    // the scan fails with EDB_E_NOT_FOUND.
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
