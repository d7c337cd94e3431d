using System;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;
using Oyster.Math;
using PDFView;
using log4net;
using log4net.Config;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// This class is used to read and recover data from Microsoft Exchange EDB file for Exchange 2007 and above version.
    /// It parses the file in read only manner.
    /// </summary>
    internal class Edb2007 : EdbEngine
    {
        /// <summary>
        /// Internal variables declaration.
        /// </summary>
        private RecoveryStatusUpdate bg;
        private FileStream m_fileStream;
        private int m_intScanThreadCount;
        private static object locker = new object();
        private bool m_IsAdvanceScan;


        /// <summary>
        /// This event provides the recovery status to the user when not using thread
        /// </summary>
        public override event RecoveryStatusUpdate RecoveryStatusUpdateEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { bg += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { bg -= value; }
        }

        /// <summary>
        /// Edb2007 constructor to initialise the objects to load the file.
        /// </summary>
        /// <param name="p_strEdbPath">EDB file path</param>
        /// <param name="p_strStmPath">STM file path</param>
        /// <param name="p_intScanThreadCount">no of threads to scan simultaneously</param>
        public Edb2007(string p_strEdbPath, string p_strStmPath, int p_intScanThreadCount)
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
                string l_strDirPath = Path.GetDirectoryName(p_strEdbPath);
                string l_strFileName = Path.GetFileName(p_strEdbPath);

                if (l_strFileName.Contains(".edb"))
                {
                    l_strFileName = l_strFileName.Replace(".edb", ".stm");
                }
                else if (l_strFileName.Contains(".EDB"))
                {
                    l_strFileName = l_strFileName.Replace(".EDB", ".STM");
                }
                Stm.strStmPath = l_strDirPath + "\\" + l_strFileName;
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
                string l_strDirPath = Path.GetDirectoryName(p_strEdbPath);
                string l_strFileName = Path.GetFileName(p_strEdbPath);

                if (l_strFileName.Contains(".edb"))
                {
                    l_strFileName = l_strFileName.Replace(".edb", ".stm");
                }
                else if (l_strFileName.Contains(".EDB"))
                {
                    l_strFileName = l_strFileName.Replace(".EDB", ".STM");
                }
                Stm.strStmPath = l_strDirPath + "\\" + l_strFileName;
            }
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// Edb2007 constructor to initialise the objects.
        /// </summary>
        public Edb2007()
        {
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// This function initializes the private store data.
        /// </summary>
        /// <returns></returns>
        public override bool InitPrivateStore()
        {
            bool bResult = false;
            ArrayList l_dt = new ArrayList();
            IntX l_intNoOfPages = 0;

            isPublicFolderScan = false;

            if (m_IsAdvanceScan)
            {
                m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);

                base.RecoveryStatusUpdateEvent += new EdbEngine.RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);

                if (m_objHelper.ProcessAdvanceScan(false))
                {
                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }
            else
            {
                try
                {
                    if (bg != null)
                        bg("File header read complete", 20);

                    EdbTable tab = new EdbTable();
                    tab.m_strTableName = "MSysObjects";
                    tab.m_i32RootPgNo = 4;

                    /* Parse MSysObject table */
                    uint l_bResult = tab.ReadTable(true);

                    if (bg != null)
                        bg("Catalog read complete", 40);

                    if (EdbTable.m_hshTabNameMap.ContainsKey("Mailbox"))
                    {
                        Int32 pK = (Int32)EdbTable.m_hshTabNameMap["Mailbox"];
                        if (EdbTable.m_hshEDBTable.ContainsKey(pK))
                        {
                            EdbTable tabel = (EdbTable)EdbTable.m_hshEDBTable[pK];
                            tabel.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000033,
                            "Could find Mailbox repository");
                    }

                    if (bg != null)
                        bg("Mailbox repository read complete", 60);

                    if (EdbTable.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        Int32 pK = (Int32)EdbTable.m_hshTabNameMap["Folders"];
                        if (EdbTable.m_hshEDBTable.ContainsKey(pK))
                        {
                            EdbTable tabel = (EdbTable)EdbTable.m_hshEDBTable[pK];
                            tabel.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000065,
                            "Could find Folder repository");
                    }


                    if (bg != null)
                        bg("Folder repository read complete.", 100);
                    bResult = true;
                }
                catch (EdbException excep)
                {
                    throw new EdbException(excep.m_uintErrorCode, excep.m_strErrorMsg);
                }
                catch (Exception excep)
                {
                    m_objLogFile.Error(excep.Message);
                    m_objLogFile.Error(excep.StackTrace);
                }
            }

            return bResult;
        }

        internal void EdbEngine_UpdateScanStatus(string p_strMessage, int p_intPer)
        {

            try
            {
                if (bg != null)
                    bg(p_strMessage, p_intPer);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// This function initializes the public store data.
        /// </summary>
        /// <returns></returns>
        public override bool InitPublicStore()
        {
            bool bResult = false;
            ArrayList l_dt = new ArrayList();
            IntX l_intNoOfPages = 0;
            EDBPublicFolder tabPublicFolder = new EDBPublicFolder();


            EDBPublicFolder.hshEDBPublicFolder[0] = tabPublicFolder;


            isPublicFolderScan = true;

            if (m_IsAdvanceScan)
            {
                m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);

                base.RecoveryStatusUpdateEvent += new EdbEngine.RecoveryStatusUpdate(EdbEngine_UpdateScanStatus);

                if (m_objHelper.ProcessAdvanceScan(true))
                {
                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }
            else
            {
                try
                {
                    EdbHelper.ReadFileHeader(
						 m_strEdbPath);
                    if (bg != null)
                        bg("File header read complete", 20);

                    EdbTable tab = new EdbTable();
                    tab.m_strTableName = "MSysObjects";
                    tab.m_i32RootPgNo = 4;

                    /* Parse MSysObject table */
                    uint l_bResult = tab.ReadTable(true);

                    if (bg != null)
                        bg("Catalog read complete", 40);

                    if (EdbTable.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        Int32 pK = (Int32)EdbTable.m_hshTabNameMap["Folders"];
                        if (EdbTable.m_hshEDBTable.ContainsKey(pK))
                        {
                            EdbTable tabel = (EdbTable)EdbTable.m_hshEDBTable[pK];
                            tabel.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000065,
                            "Could find Folder repository");
                    }

                    if (bg != null)
                        bg("Folder repository read complete.", 100);
                    bResult = true;
                }
                catch (EdbException excep)
                {
                    throw new EdbException(excep.m_uintErrorCode, excep.m_strErrorMsg);
                }
                catch (Exception excep)
                {
                    m_objLogFile.Error(excep.Message);
                    m_objLogFile.Error(excep.StackTrace);
                }
            }

            return bResult;
        }
    }
}
