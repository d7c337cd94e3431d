using System;
using System.IO;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds a page in ESE database.
    /// </summary>
    internal struct EdbPage
    {
        /// <summary>
        /// Holds Page Header
        /// </summary>
        internal Header m_pgHead;
        /// <summary>
        /// Holds page body
        /// </summary>
        internal byte[] pageBody;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="intBodySize">Size of the body</param>
        internal EdbPage(int intBodySize)
        {
            pageBody = new byte[intBodySize];
            m_pgHead = new Header();
        }
        /// <summary>
        /// Structure holds the header of page
        /// </summary>
        internal struct Header
        {
            /// <summary>
            /// Checksum
            /// </summary>
            internal int CheckSumPriority; //0x4
            /// <summary>
            /// Page number
            /// </summary>
            internal int PageNumber;//0x4
            /// <summary>
            /// Date and time last modified
            /// </summary>
            internal long LastModified; //0x8
            /// <summary>
            /// Previous page number
            /// </summary>
            internal int PreviousPageNumber; //0x4
            /// <summary>
            /// Next page number
            /// </summary>
            internal int NextPageNumber;//0x4
            /// <summary>
            /// FDP Object ID
            /// </summary>
            internal int FDPno;//0x4
            /// <summary>
            /// Free space
            /// </summary>
            internal short FreePageSpace;//0x2
            /// <summary>
            /// Committed space
            /// </summary>
            internal short PageCommittedSpace;//0x2
            /// <summary>
            /// Max page size of freepage
            /// </summary>
            internal short MicFree;//0x2
            /// <summary>
            /// Tag of maximum size in  freepage
            /// </summary>
            internal short TagMicFree;//0x2
            /// <summary>
            /// Page flags
            /// </summary>
            internal int Flags;//0x4
        }
    }

    internal static class EdbFileHeader
    {
        internal static uint m_ui32Checksum;
        internal static uint m_ui32Signature;
        internal static uint m_ui32FileFormatVer;
        internal static uint m_ui32FileType;
        internal static ulong m_ui64DatebaseTime;
        internal static uint m_intEdbFormat;
        internal static int m_intPageSize;
        internal static int m_intHeaderSize;
        internal static int m_intPgBodySize;
        internal static readonly int intBodySize = 456;

        /// <summary>
        /// Header for Edb
        /// </summary>
        static EdbFileHeader()
        {
            m_ui32Checksum = 0x0;
            m_ui32Signature = 0x0;
            m_ui32FileFormatVer = 0x0;
            m_ui32FileType = 0x0;
            m_ui64DatebaseTime = 0x0;
            m_intEdbFormat = 0x0;
            m_intPageSize = 0x0;
            m_intHeaderSize = 0x0;
            m_intPgBodySize = 0;
        }
    }

    /// <summary>
    /// EdbEngine
    /// </summary>
    internal class Edb2003 : EdbEngine
    {
       
        public override event RecoveryStatusUpdate RecoveryStatusUpdateEvent;
        private FileStream m_fileStream;
        static object locker = new object();
        private int m_intScanThreadCount;
        private bool m_IsAdvanceScan;

        /// <summary>
        /// Constructor
        /// </summary>
        public Edb2003()
        {
            // Activates log4net logging    
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Constructor for single thread scan
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        public Edb2003(string p_strEdbPath, string p_strStmPath)
        {
            m_strEdbPath = p_strEdbPath;
            m_fileStream = new FileStream(p_strEdbPath, FileMode.Open, FileAccess.Read, FileShare.Read);

            m_IsAdvanceScan = false;
            m_intScanThreadCount = 1;

            if (p_strStmPath != "" && p_strStmPath != null)
            {
                Stm.strStmPath = p_strStmPath;
            }
            else
            {
                string strEdbRoot = Path.GetDirectoryName(p_strEdbPath);
                string strEdbFile = Path.GetFileName(p_strEdbPath);
                if (strEdbFile.Contains(".edb")) strEdbFile = strEdbFile.Replace(".edb", ".stm");
                else if (strEdbFile.Contains(".EDB")) strEdbFile = strEdbFile.Replace(".EDB", ".STM");
                
                Stm.strStmPath = strEdbRoot + @"\" + strEdbFile;
            }

            // Activates log4net logging    
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Constructor for multi thread scan
        /// </summary>
        /// <param name="p_strEdbPath">Path to edb file</param>
        /// <param name="p_intScanThreadCount">Number of threads</param>
        public Edb2003(string p_strEdbPath, string p_strStmPath, int p_intScanThreadCount)
        {
            m_strEdbPath = p_strEdbPath;
            m_fileStream = new FileStream(p_strEdbPath, FileMode.Open, FileAccess.Read, FileShare.Read);

            m_intScanThreadCount = p_intScanThreadCount;
            m_IsAdvanceScan = true;
            g_bIsAdvanceScan = true;
            g_intNoOfThreads = p_intScanThreadCount;

            
            if (p_strStmPath != "" && p_strStmPath != null)
            {
                Stm.strStmPath = p_strStmPath;
            }
            else
            {
                string strEdbRoot = Path.GetDirectoryName(p_strEdbPath);
                string strEdbFile = Path.GetFileName(p_strEdbPath);
                if (strEdbFile.Contains(".edb")) strEdbFile = strEdbFile.Replace(".edb", ".stm");
                else if (strEdbFile.Contains(".EDB")) strEdbFile = strEdbFile.Replace(".EDB", ".STM");
                
                Stm.strStmPath = strEdbRoot + @"\" + strEdbFile;
            }

            // Activates log4net logging    
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Function to populate the Private/Mailbox store
        /// </summary>
        /// <returns>True/ False</returns>
        public override bool InitPrivateStore()
        {
            
            bool retValue = true;
            isPublicFolderScan = false;
            if (m_IsAdvanceScan)
            {
                m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                base.RecoveryStatusUpdateEvent += new RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);
                if (m_objHelper.ProcessAdvanceScan(false))
                {
                    retValue = true;
                }
                else
                {
                    retValue = false;
                }
            }
            else
            {


                try
                {
                    EdbHelper.ReadFileHeader(m_strEdbPath);

                    if (RecoveryStatusUpdateEvent != null) RecoveryStatusUpdateEvent("File header read complete", (20));

                    EdbTable objMSysObjTable = new EdbTable();
                    objMSysObjTable.m_strTableName = "MSysObjects";
                    objMSysObjTable.m_i32RootPgNo = 4;
                    objMSysObjTable.ReadTable(true);

                    if (RecoveryStatusUpdateEvent != null) RecoveryStatusUpdateEvent("Catalog read complete", 40);

                    //Searching Mailbox repository
                    if (EdbTable.m_hshTabNameMap.ContainsKey("Mailbox"))
                    {
                        int intMailboxTabId = (int)EdbTable.m_hshTabNameMap["Mailbox"];
                        if (EdbTable.m_hshEDBTable.ContainsKey(intMailboxTabId))
                        {
                            EdbTable objMailboxTable = (EdbTable)EdbTable.m_hshEDBTable[intMailboxTabId];

                            objMailboxTable.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000033, "Could find Mailbox repository");
                    }

                    if (EdbMailbox.hshMailbox.Count == 0)
                    {
                        m_objLogFile.Error("No Mailboxes found");
                    }
                    else
                    {
                        m_objLogFile.Error("Mailboxes " + (EdbMailbox.hshMailbox.Count).ToString());
                    }

                    if (RecoveryStatusUpdateEvent != null) RecoveryStatusUpdateEvent("Mailbox repository read complete", 60);

                    //Searching Folders
                    if (EdbTable.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        int intFolderTabId = (int)EdbTable.m_hshTabNameMap["Folders"];
                        if (EdbTable.m_hshEDBTable.ContainsKey(intFolderTabId))
                        {
                            EdbTable objFolderTable = (EdbTable)EdbTable.m_hshEDBTable[intFolderTabId];
                            objFolderTable.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000065, "Could find Folder repository");
                    }

                    if (RecoveryStatusUpdateEvent != null) RecoveryStatusUpdateEvent("Folder repository read complete.", 100);

                    retValue = true;
                }
                catch (EdbException objEdbException)
                {
                    throw new EdbException(objEdbException.m_uintErrorCode, objEdbException.m_strErrorMsg);
                }

                catch (Exception objException)
                {
                    m_objLogFile.Error(objException.Message);
                    m_objLogFile.Error(objException.StackTrace.ToString());
                }
            }
            return retValue;
        }

        internal void EdbEngine_UpdateScanStatus(string p_strMessage, int p_intPer)
        {
            try
            {
                if (RecoveryStatusUpdateEvent != null)
                    RecoveryStatusUpdateEvent(p_strMessage, p_intPer);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Function to populate the PublicFolder store
        /// </summary>
        /// <returns>True/ False</returns>
        public override bool InitPublicStore()
        {
            bool retValue = false;
            EDBPublicFolder.hshEDBPublicFolder[0] = new EDBPublicFolder();
            isPublicFolderScan = true;

            if (m_IsAdvanceScan)
            {
                m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                base.RecoveryStatusUpdateEvent += new RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);
                if (m_objHelper.ProcessAdvanceScan(true))
                {
                    retValue = true;
                }
                else
                {
                    retValue = false;
                }
            }
            else
            {
                try
                {
                    EdbHelper.ReadFileHeader(m_strEdbPath);

                    if (RecoveryStatusUpdateEvent != null) RecoveryStatusUpdateEvent("File header read complete", (20));

                    EdbTable objMSysObjTable = new EdbTable();
                    objMSysObjTable.m_strTableName = "MSysObjects";
                    objMSysObjTable.m_i32RootPgNo = 4;
                    objMSysObjTable.ReadTable(true);

                    if (RecoveryStatusUpdateEvent != null) RecoveryStatusUpdateEvent("Catalog read complete", 40);

                    //Searching Folders
                    if (EdbTable.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        int intFolderTabId = (int)EdbTable.m_hshTabNameMap["Folders"];
                        if (EdbTable.m_hshEDBTable.ContainsKey(intFolderTabId))
                        {
                            EdbTable objFolderTable = (EdbTable)EdbTable.m_hshEDBTable[intFolderTabId];
                            objFolderTable.ReadTable(true);

                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000065, "Could find Folder repository");
                    }

                    if (RecoveryStatusUpdateEvent != null) RecoveryStatusUpdateEvent("Folder repository read complete.", 100);

                    retValue = true;
                }
                catch (EdbException objEdbException)
                {
                    throw new EdbException(objEdbException.m_uintErrorCode, objEdbException.m_strErrorMsg);
                }

                catch (Exception objException)
                {
                    m_objLogFile.Error(objException.Message);
                    m_objLogFile.Error(objException.StackTrace.ToString());
                }
            }
            return retValue;
        }
    }
}
