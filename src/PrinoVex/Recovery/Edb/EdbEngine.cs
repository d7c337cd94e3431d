/*
 * Base of the version-specific EDB readers and holder of their shared static state. The factory
 * methods read the file header, pick Edb2003, Edb2007 or Edb2010 by page size, and set the page
 * header and body sizes the readers use. Callers then run InitPrivateStore or InitPublicStore on
 * the returned instance. The static tables filled during a scan, including leaf pages grouped by
 * FDP page number through AddToCollection, outlive each instance and are emptied only by
 * CloseEDBEngine. ReadTableLeafPages turns the stored leaf page keys of a named table back into a
 * page list and has that table read its records.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using Oyster.Math;
using System.Diagnostics;
using log4net;
using log4net.Config;


[assembly: log4net.Config.XmlConfigurator(Watch = true)]
namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// The base class for Ese Scan Engine. This is an abstract class and implements the delegate
    /// that provides update about the scan process.
    /// </summary>
    public abstract class EdbEngine
    {
        #region "Class Variables"
        /// <summary>
        /// Hashtable holding the Parent Child Fid Relation Information
        /// </summary>
        internal static Hashtable m_hshFidDatatableMap = new Hashtable();

        /// <summary>
        /// Static lock shared by AddToCollection and SortAllKeysArrayLists, so scan threads never
        /// add to or sort the leaf page collections at the same time.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Boolean variable to check if public folder scan is on
        /// </summary>
        internal static bool isPublicFolderScan = false;

        /// <summary>
        /// Hashtable holding the Leaf Page Number pairs and their FDP's at the end of the scan
        /// </summary>
        internal static Hashtable m_hshLeafPages = new Hashtable();

        /// <summary>
        /// Hashtable holding the Lonv Value Page Information
        /// </summary>
        internal static Hashtable m_hshLongValuePages = new Hashtable();

        /// <summary>
        /// EDB File Path
        /// </summary>
        public static string m_strEdbPath = "";

        /// <summary>
        /// Variable to check if Unicode verification to be done
        /// </summary>
        static bool g_bVerifyUnicode = true;

        /// <summary>
        /// VerifyUnicode Property
        /// </summary>
        public static bool VerifyUnicode
        {
            // The property reads and writes the static flag directly, so the setting applies to
            // every engine in the process.
            get { return EdbEngine.g_bVerifyUnicode; }
            set { EdbEngine.g_bVerifyUnicode = value; }
        }

        /// <summary>
        /// Variable to check if Advance Scan is on
        /// </summary>
        public static bool g_bIsAdvanceScan = false;

        /// <summary>
        /// No of Threads to be used in Advance Scan
        /// </summary>
        public static int g_intNoOfThreads = 0;

        /// <summary>
        /// Helper object for EDB Engine
        /// </summary>
        internal EdbHelper m_objHelper;

        /// <summary>
        /// Log file object for logging
        /// </summary>
        internal static ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");

        /// <summary>
        /// Define the Different States of EdbPagrHeader Size
        /// </summary>
        private enum PageHeadSize
        {
            /// <summary>
            /// The 2003 and 2007 formats share a 40-byte page header and 2010 uses 80 bytes. The
            /// factories subtract this value from the page size to get m_intPgBodySize.
            /// </summary>
            Exchange2003=40,
            Exchange2007=40,
            Exchange2010=80,
        }

        #endregion

        #region "Constructors"
        /// <summary>
        /// Initializes the helper object of the engine
        /// </summary>
        protected EdbEngine()
        {
            // Each engine gets its own EdbHelper, which the advance scans in the derived classes
            // call.
            m_objHelper = new EdbHelper();
        }
        #endregion

        #region "Public Events"
        /// <summary>
        /// Recovery status event
        /// </summary>
        private RecoveryStatusUpdate m_evtRecoveryStatusUpdate = null;
        /// <summary>
        /// Scan Status Events
        /// </summary>
        public delegate void RecoveryStatusUpdate(string p_strMessage, int p_intPercentage);
        /// <summary>
        /// Virtual so each version class can keep its own subscriber list; this base storage stays
        /// separate from theirs.
        /// </summary>
        public virtual event RecoveryStatusUpdate RecoveryStatusUpdateEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_evtRecoveryStatusUpdate += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_evtRecoveryStatusUpdate -= value; }
        }


        #endregion

        #region "Public Functions"
        /// <summary>
        /// Abstract function to be implemented by child class to read the private store in EDB file.
        /// </summary>
        /// <returns></returns>
        public abstract bool InitPrivateStore();
        /// <summary>
        /// Abstract Function to be implemented by child class to read the public store in EDB file.
        /// </summary>
        /// <returns></returns>
        public abstract bool InitPublicStore();

        /// <summary>
        /// Factory method to return the necessary EDB Engine version instance
        /// </summary>
        /// <param name="strEdbPath"></param>
        /// <param name="strStmPath"></param>
        /// <returns></returns>
        public static EdbEngine CreateEdbInstance(string strEdbPath, string strStmPath)
        {


            // Stays null when the header cannot be read, the page size is unknown or a constructor
            // throws. No exception leaves this method, so callers must check for null.
            EdbEngine objEngine = null;

            try
            {
                // The header read fills the static EdbFileHeader fields; only the page size is
                // used here, to pick the version.
                if (EdbHelper.ReadFileHeader(strEdbPath) == true)
                {
                    switch (EdbFileHeader.m_intPageSize)
                    {
                        case (int)PageSize.EXCHANGE2003:
                            // The engine is built before the header sizes are set, which is fine
                            // because the constructor uses none of them. The body size is the page
                            // size less the header, so a page of P bytes leaves P - 40 in this
                            // case and P - 80 in the 2010 case.
                            objEngine = new Edb2003(strEdbPath, strStmPath);
                            EdbFileHeader.m_intHeaderSize = (int)PageHeadSize.Exchange2003;
                            EdbFileHeader.m_intPgBodySize = EdbFileHeader.m_intPageSize - EdbFileHeader.m_intHeaderSize;
                            m_objLogFile.Debug("Exchange version : 2003");
                            break;
                        case (int)PageSize.EXCHANGE2007:
                            objEngine = new Edb2007(strEdbPath, strStmPath);
                            EdbFileHeader.m_intHeaderSize = (int)PageHeadSize.Exchange2007;
                            EdbFileHeader.m_intPgBodySize = EdbFileHeader.m_intPageSize - EdbFileHeader.m_intHeaderSize;
                            m_objLogFile.Debug("Exchange version : 2007");
                            break;
                        case (int)PageSize.EXCHANGE2010_32K:
                            objEngine = new Edb2010(strEdbPath, strStmPath);
                            EdbFileHeader.m_intHeaderSize = (int)PageHeadSize.Exchange2010;
                            EdbFileHeader.m_intPgBodySize = EdbFileHeader.m_intPageSize - EdbFileHeader.m_intHeaderSize;
                            m_objLogFile.Debug("Exchange version : 2010");
                            break;
                        default:
                            // The unknown-format exception is caught just below, so it appears
                            // only in the log and as a null result.
                            throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + EdbFileHeader.m_intPageSize.ToString());
                    }
                }
            }
            catch (Exception genExc)
            {
                m_objLogFile.Error(genExc.Message);
                m_objLogFile.Error(genExc.StackTrace);
            }

            return objEngine;
        }

        /// <summary>
        /// Factory method to return the necessary EDB Engine Instance to conduct
        /// an Advance Scan
        /// </summary>
        /// <param name="strEdbPath"></param>
        /// <param name="strStmPath"></param>
        /// <param name="p_intScanThreadCount"></param>
        /// <returns></returns>
        public static EdbEngine CreateEdbInstanceForAdvanceScan(string strEdbPath, string strStmPath, int p_intScanThreadCount)
        {


            // Same selection as CreateEdbInstance, but the three-argument constructors also set
            // the static advance-scan flag and thread count.
            EdbEngine objEngine = null;

            try
            {
                // The header is read here to choose the version; the advance scan itself is run
                // later by the Init methods through EdbHelper.
                if (EdbHelper.ReadFileHeader(strEdbPath) == true)
                {


                    switch (EdbFileHeader.m_intPageSize)
                    {
                        case (int)PageSize.EXCHANGE2003:
                            objEngine = new Edb2003(strEdbPath, strStmPath, p_intScanThreadCount);
                            EdbFileHeader.m_intHeaderSize = (int)PageHeadSize.Exchange2003;
                            EdbFileHeader.m_intPgBodySize = EdbFileHeader.m_intPageSize - EdbFileHeader.m_intHeaderSize;
                            m_objLogFile.Debug("Exchange version : 2003");
                            break;
                        case (int)PageSize.EXCHANGE2007:
                            objEngine = new Edb2007(strEdbPath, strStmPath, p_intScanThreadCount);
                            EdbFileHeader.m_intHeaderSize = (int)PageHeadSize.Exchange2007;
                            EdbFileHeader.m_intPgBodySize = EdbFileHeader.m_intPageSize - EdbFileHeader.m_intHeaderSize;
                            m_objLogFile.Debug("Exchange version : 2007");
                            break;
                        case (int)PageSize.EXCHANGE2010_32K:
                            objEngine = new Edb2010(strEdbPath, strStmPath, p_intScanThreadCount);
                            EdbFileHeader.m_intHeaderSize = (int)PageHeadSize.Exchange2010;
                            EdbFileHeader.m_intPgBodySize = EdbFileHeader.m_intPageSize - EdbFileHeader.m_intHeaderSize;
                            m_objLogFile.Debug("Exchange version : 2010");
                            break;
                        default:
                            throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + EdbFileHeader.m_intPageSize.ToString());
                    }
                }
            }
            catch (Exception genExc)
            {
                m_objLogFile.Error(genExc.Message);
                m_objLogFile.Error(genExc.StackTrace);
            }

            return objEngine;
        }

        /// <summary>
        /// To Reset all the values in the EdbParser
        /// </summary>
        /// <returns></returns>
        public static bool CloseEDBEngine()
        {

            // Every static table a scan fills is emptied here, so a later file starts with no
            // leftover mailboxes, folders, tables or leaf pages. The EDB path, thread count and
            // isPublicFolderScan are not reset; the next factory call and Init call set the path
            // and scan flag again.
            bool bIsClosed = false;
            try
            {


                if (EdbEngine.m_hshFidDatatableMap != null)
                {

                    EdbEngine.m_hshFidDatatableMap.Clear();
                }
                if (EdbFolder.hshFidDatatableMap != null)
                {

                    EdbFolder.hshFidDatatableMap.Clear();
                }
                if (EdbFolder.hshAllFolderList != null)
                {

                    EdbFolder.hshAllFolderList.Clear();
                }
                if (EdbMailbox.hshMailbox != null)
                {

                    EdbMailbox.hshMailbox.Clear();
                }
                if (EdbTable.m_hshTabNameMap != null)
                {

                    EdbTable.m_hshTabNameMap.Clear();
                }
                if (EdbTable.m_hshEDBTable != null)
                {

                    EdbTable.m_hshEDBTable.Clear();
                }
                if (EDBPublicFolder.hshEDBPublicFolder != null)
                {

                    EDBPublicFolder.hshEDBPublicFolder.Clear();
                }
                if (EdbEngine.m_hshLeafPages != null)
                {

                    EdbEngine.m_hshLeafPages.Clear();
                }
                if (EdbEngine.m_hshLongValuePages != null)
                {

                    EdbEngine.m_hshLongValuePages.Clear();
                }
                g_bIsAdvanceScan = false;
                // These statics belong to the LeafNodeDictionaryCollection<IntX, int> type used
                // for leaf pages. Their flags are reset before CloseCollection is called on it.
                LeafNodeDictionaryCollection<Oyster.Math.IntX, int>.m_blIsDBCreated = false;
                LeafNodeDictionaryCollection<Oyster.Math.IntX, int>.IsPersistSet = false;
                LeafNodeDictionaryCollection<Oyster.Math.IntX, int>.m_blPersist = false;
                LeafNodeDictionaryCollection<Oyster.Math.IntX, int>.CloseCollection();
                bIsClosed = true;

            }
            catch { }
            // False when any step threw; the steps after the failing one did not run.
            return bIsClosed;
        }
        #endregion

        #region "Private Functions"
        /// <summary>
        /// Adds the Leaf Page and its FDP to the collection
        /// </summary>
        /// <param name="p_intPageNumber"></param>
        /// <param name="p_intFDPNo"></param>
        /// <param name="p_ixFinalKey"></param>
        /// <param name="p_hshTableIDs"></param>
        /// <returns></returns>
        internal static bool AddToCollection(int p_intPageNumber,
            int p_intFDPNo, IntX p_ixFinalKey,
            ref Hashtable p_hshTableIDs)
        {

            // Groups leaf pages by FDP page number. The first page seen for an FDP creates a
            // LeafNodeDictionaryCollection holding its key and page number and stores it under
            // that FDP; later pages are added to the same collection. For example, pages 120 and
            // 121, both with FDP 35, end up in the one collection under key 35.
            bool bRetVal = false;
            LeafNodeDictionaryCollection<IntX, int> objDictionary = null;

            try
            {
                // The static lock lets several scan threads call this method, since a Hashtable
                // allows only one writer at a time.
                lock (locker)
                {

                    if (p_hshTableIDs.ContainsKey(p_intFDPNo) == false)
                    {

                        try
                        {

                            objDictionary = new LeafNodeDictionaryCollection<IntX, int>();
                            objDictionary.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber);
                            // The collection is stored only after its first Add succeeded. If Add
                            // throws, the FDP stays absent and the next page for it tries again.
                            p_hshTableIDs.Add(p_intFDPNo, objDictionary);
                            bRetVal = true;


                        }
                        catch (Exception genExc)
                        {

                            m_objLogFile.Error("Error updating leaf page collection");
                            m_objLogFile.Error(genExc.StackTrace);
                        }
                    }
                    else
                    {

                        try
                        {

                            objDictionary = (LeafNodeDictionaryCollection<IntX, int>)p_hshTableIDs[p_intFDPNo];
                            // A null value stored for the FDP leaves the result false without any
                            // log entry.
                            if (objDictionary != null)
                            {

                                if (objDictionary.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber))
                                {

                                    bRetVal = true;
                                }
                                else
                                {

                                    bRetVal = false;
                                    m_objLogFile.Error("Error updating leaf page collection");
                                }
                            }
                        }
                        catch (Exception genExc)
                        {

                            bRetVal = false;
                            m_objLogFile.Error(genExc.Message);
                            m_objLogFile.Error(genExc.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                m_objLogFile.Error(ee.Message);
                m_objLogFile.Error(ee.StackTrace);

            }
            return bRetVal;
        }

        public static bool SortAllKeysArrayLists(Hashtable p_hshPages)
        {
            // Having nothing to sort counts as success.
            if (p_hshPages == null || p_hshPages.Count == 0)
            {
                return true;
            }
            bool bRetVal = false;
            try
            {
                lock (locker)
                {
                    // Each value must be a LeafNodeDictionaryCollection<IntX, int>. Any other
                    // value throws inside the loop, the method returns false, and the remaining
                    // collections stay unsorted.
                    foreach (LeafNodeDictionaryCollection<IntX, int> dict in p_hshPages.Values)
                    {
                        dict.SortAllArrayLists();
                    }
                    bRetVal = true;
                }
            }
            catch (Exception genExc)
            {

                bRetVal = false;
                EdbEngine.m_objLogFile.Error(genExc.Message);
                EdbEngine.m_objLogFile.Error(genExc.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Iterates the available Leaf Pages and assigns the Table Root Leaf Pages and 
        /// populates the Records contained in them.
        /// </summary>
        /// <param name="p_strTableName"></param>
        /// <returns></returns>
        public static bool ReadTableLeafPages(string p_strTableName)
        {
            object sysobj = new object();
            // Starts true, so a table whose leaf collection yields no pages is reported as a
            // success without any read.
            bool retVal = true;
            LeafNodeDictionaryCollection<IntX, int> dictionaryObjNew = null;

            ArrayList alLeafPagesNew = new ArrayList();

            int intTempPageNo = 0;
            int intTempIndex = 0;
            IntX ixCurrentKey = 0;
            int intFdpPageNo = 0;
            EdbTable objTable = null;

            try
            {
                lock (sysobj)
                {

                    if (EdbTable.m_hshTabNameMap.ContainsKey(p_strTableName) == true)
                    {
                        // The ID from the name map is an FDP page number. The same number keys
                        // both the table map and the leaf page collections built by
                        // AddToCollection.
                        intFdpPageNo = (int)EdbTable.m_hshTabNameMap[p_strTableName];
                        if (EdbTable.m_hshEDBTable.ContainsKey(intFdpPageNo))
                        {
                            objTable = (EdbTable)EdbTable.m_hshEDBTable[intFdpPageNo];
                        }
                        // If no collection or no table object exists for that number, the
                        // dereferences below throw, and the catch returns false.
                        dictionaryObjNew = (LeafNodeDictionaryCollection<IntX, int>)EdbEngine.m_hshLeafPages[intFdpPageNo];
                        alLeafPagesNew.Clear();
                        // Keys are held in g_iTotalCollectionCount lists. Each key is looked up
                        // with Search to get its leaf page number, giving one page entry per key.
                        // A null list ends the walk early, and when there are no local key lists
                        // at all, the collection's own GetAllLeafPages result is used instead.
                        for (int intIndex = 0; intIndex < dictionaryObjNew.g_iTotalCollectionCount; intIndex++)
                        {
                            if (dictionaryObjNew.m_arlLocalKeys != null)
                            {
                                if (dictionaryObjNew.m_arlLocalKeys[intIndex] == null)
                                {
                                    break;
                                }
                                for (int intSIndex = 0; intSIndex < dictionaryObjNew.m_arlLocalKeys[intIndex].Count;
                                    intSIndex++)
                                {
                                    ixCurrentKey = (IntX)dictionaryObjNew.m_arlLocalKeys[intIndex][intSIndex];
                                    dictionaryObjNew.Search(ixCurrentKey, out intTempPageNo, out intTempIndex);
                                    alLeafPagesNew.Add(intTempPageNo);
                                }
                            }
                            else
                            {
                                alLeafPagesNew = dictionaryObjNew.GetAllLeafPages();
                                break;
                            }
                        }
                        if (alLeafPagesNew.Count != 0 && alLeafPagesNew != null)
                        {
                            // The table is given the name it was looked up by, initialised with
                            // the page list, and then reads its records from those pages. A false
                            // result is logged with the table name.
                            objTable.m_strTableName = p_strTableName;
                            objTable.Init(alLeafPagesNew);
                            if (objTable.ReadLeafPagesForTable(ref alLeafPagesNew) == false)
                            {
                                retVal = false;
                                m_objLogFile.Error("Error in reading " + p_strTableName + "table");
                            }
                            else
                            {
                                retVal = true;
                            }
                        }
                    }
                    else
                    {
                        retVal = false;
                        // An unknown table name is reported as a failure, not thrown as an
                        // exception.
                        m_objLogFile.Error(p_strTableName + " table not found");
                    }
                }
            }
            catch (Exception genExc)
            {

                retVal = false;
                EdbEngine.m_objLogFile.Error(genExc.Message);
                EdbEngine.m_objLogFile.Error(genExc.StackTrace);
            }
            return retVal;

        }
        #endregion

        #region "Public Variables"

        /// <summary>
        /// Set a non standard default Codepage to be used if the HeaderDefaultCodepage is 1252 
        /// and the scan produces a lot of non-ANSI characters
        /// Valid Codepages - http://msdn.microsoft.com/en-us/library/dd317756(VS.85).aspx
        /// </summary>
        public static string Charset = "";
        #endregion


    }
}
