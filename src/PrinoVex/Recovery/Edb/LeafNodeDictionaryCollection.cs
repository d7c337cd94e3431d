/*
 * Stores key-value pairs in one of two ways, chosen once by the size of the file at
 * EdbEngine.m_strEdbPath: for smaller files, up to ten in-memory dictionaries that fill one after
 * another; for files of five GiB and more, a Jet database table per collection, reached through
 * one shared OleDb connection. The constructor makes that choice and builds either the dictionary
 * arrays or the database, so it must run before any other member. Add writes into whichever store
 * is active, SortAllArrayLists orders the per-dictionary key lists, and Search and SearchTest then
 * binary-search those lists by the keys' hexadecimal value to find a key's neighbours. The
 * connection, command, table list and mode flags are static and are shared by every instance of
 * the same constructed generic type, and CloseCollection drops the tables that Add created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using System.IO;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using ADOX;
using Oyster.Math;


namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// A dictionary which creates new dictionaries when the limitation of dictionary capacity reached.
    /// All local dictionaries are stored in collection object.
    /// Supports Lo(1) search time (Hashing) and memory-less implementation.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    internal class LeafNodeDictionaryCollection<TKey, TValue>
    {
        #region Defination

        /// <summary>
        /// Bytes in one GiB (2^30). The constructor divides the file length by it to get a whole
        /// number of GiB, which it compares with LIMIT.
        /// </summary>
        private const int GBCOUNT = 1024 * 1024 * 1024;
        /// <summary>
        /// Only TryGetValue locks on this. It is assigned at the end of the constructor in both
        /// modes, so the lock is in place before any lookup can run.
        /// </summary>
        private object lockObject;


        /// <summary>
        /// Collection Object to store Dictionary in collection hierarchy.
        /// </summary>
        internal Dictionary<TKey, TValue>[] m_DictArrList;
        /// <summary>
        /// Parallel to m_DictArrList: slot i holds the keys of dictionary i in insertion order.
        /// Search and SearchTest binary-search these lists, so SortAllArrayLists must have put them
        /// in ascending order first.
        /// </summary>
        internal ArrayList[] m_arlLocalKeys;

        //stores current dictionary count for the collection.
        internal int g_iTotalCollectionCount;

        //total no of nodes present in current collection.
        internal int m_iTotalCount;

        //number of dictionary count currently in use for some key-value pair.
        internal int m_iCurrentDictInUse;

        //Tables in which leafpage values are stored.
        internal static ArrayList m_arlTables = new ArrayList();

        /// <summary>
        /// True when the file is at least LIMIT GiB and entries go to the database instead of
        /// memory. Because it is static, it is set once per constructed generic type. Every later
        /// instance of that type takes the same branch, whatever its own data is.
        /// </summary>
        internal static bool m_blPersist = false;

        //flag to check DataBase creation 
        internal static bool m_blIsDBCreated = false;

        //flag to check persistence gets set or not
        internal static bool IsPersistSet = false;

        /// <summary>
        /// Set when the connection is opened after a failed Catalog.Create. The later connection
        /// step checks it to avoid opening a second connection.
        /// </summary>
        internal static bool IsConnected = false;

        /// <summary>
        /// Directory of the executing assembly plus the base name AdvanceScanDB. ".mdb" is appended
        /// wherever it is used as a data source.
        /// </summary>
        private static string DBPath = "";

        /// <summary>
        /// Used only to find the assembly's file name, so it can be cut off the end of its path.
        /// </summary>
        private static FileInfo exeFile = null;

        //flag to check table id is set or not
        private bool IsTableIdSet = false;

        //holds table id of the database table used by this collection
        private int TableId = 0;

        //Command to execute query in datbase.
        private static OleDbCommand m_objCommand = null;


        //Connection to database
        private static OleDbConnection m_objConnection = null;

        /// <summary>
        /// Threshold in GiB for switching to database mode. A file of 4.9 GiB gives 4 and stays in
        /// memory, and a file of exactly 5 GiB gives 5 and persists.
        /// </summary>
        private int LIMIT = 5;

        //IEnumerator object to enumerate this collection.
        private PrinoVexDictEnum<TKey, TValue> m_SysIEnum;

        //Log file to record debug information
        private static ILog m_objLogFile = LogManager.GetLogger("LeafNodeDictionary");

        //dictionary's maximum capacity limit
        private static int MAX_LIMIT = 20000000;

        #endregion

        #region Properties

        /// <summary>
        /// Counts successful Add calls minus successful Remove calls. It is not recomputed from the
        /// dictionaries, and Clear resets it to zero.
        /// </summary>
        public int Count
        {
            get
            {
                return m_iTotalCount;
            }
        }
        /// <summary>
        /// Read-only lookup. A missing key returns default(TValue), so a caller can't tell a
        /// missing key from a stored default. Use TryGetValue when that matters.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                TValue obj;
                obj = default(TValue);
                // The return value is ignored on purpose. TryGetValue has already set obj to
                // default(TValue) when the key is absent.
                TryGetValue(key, out obj);
                return obj;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Creates collection with 10 internal dictionaries.
        /// Creates one dictionary at the startup time.
        /// </summary>
        public LeafNodeDictionaryCollection()
        {
            // Fixed number of dictionary slots. With MAX_LIMIT at 20,000,000 per dictionary, the
            // in-memory store holds at most 200,000,000 entries before Add logs "last dictionary
            // reached" and refuses more.
            g_iTotalCollectionCount = 10;
            LIMIT = 5;
            try
            {
                try
                {
                    // The mode is decided only by the first constructor call that reads the file
                    // length without error. If reading it throws, IsPersistSet stays false,
                    // m_blPersist keeps its earlier value (false at start), and the next
                    // constructor tries again.
                    if (!IsPersistSet)
                    {

                        System.IO.FileInfo fl = new System.IO.FileInfo(EdbEngine.m_strEdbPath);
                        // Integer division drops the remainder, so only whole GiB count. For
                        // example, 5,368,709,119 bytes gives 4 and 5,368,709,120 gives 5.
                        long sz = fl.Length / GBCOUNT;
                        if (sz < LIMIT)
                        {
                            m_blPersist = false;
                        }
                        else
                        {
                            m_blPersist = true;
                        }
                        fl = null;
                        IsPersistSet = true;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Debug(ex.Message);
                    m_objLogFile.Debug(ex.StackTrace);
                }
                
                // Only the arrays for the selected mode are built. In database mode m_DictArrList,
                // m_arlLocalKeys and m_SysIEnum stay null, so the in-memory code paths can't be
                // used there.
                if (!m_blPersist)
                {
                    #region ADS Version
                        try
                        {
                            m_iTotalCount = 0;
                            m_iCurrentDictInUse = 0;
                            // Only slot 0 is created here. Add fills the later slots one at a
                            // time, when the current dictionary reaches MAX_LIMIT or runs out of
                            // memory.
                            m_DictArrList = new Dictionary<TKey, TValue>[g_iTotalCollectionCount];

                            m_arlLocalKeys = new ArrayList[g_iTotalCollectionCount];

                            m_DictArrList[m_iCurrentDictInUse] = new Dictionary<TKey, TValue>();
                            m_arlLocalKeys[m_iCurrentDictInUse] = new ArrayList();

                            // The enumerator is given the same two arrays, not copies.
                            // Dictionaries that Add creates later in these slots are therefore
                            // visible to it, and Clear and Remove work on the same data through
                            // it.
                            m_SysIEnum = new PrinoVexDictEnum<TKey, TValue>(m_DictArrList, m_arlLocalKeys);

                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Debug(ex.Message);
                            m_objLogFile.Debug(ex.StackTrace);
                        }
                    #endregion
                }
                else
                {
                    #region DB Version
                    try
                    {
                    try
                        {
                            // The database is created or reset only once per constructed generic
                            // type. Later instances reuse the static connection and only get their
                            // own table when Add first runs.
                            if (m_blIsDBCreated == false)
                            {

                                //For  catalog object               
                                DBPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                                exeFile = new System.IO.FileInfo(DBPath);
                                // Removes the assembly's file name from its full path, leaving the
                                // directory with its trailing separator. The database file then
                                // sits next to the executable.
                                DBPath = DBPath.Remove(DBPath.IndexOf(exeFile.Name));
                                DBPath = DBPath + ("AdvanceScanDB");
                                m_objLogFile.Error("Path : " + DBPath);
                                // ADOX catalog. Create makes a new Jet database file (engine type
                                // 5). If the call fails, for example because the file already
                                // exists, the catch block treats the existing file as the store to
                                // reuse.
                                Catalog cat = new Catalog();

                                try
                                {
                                    //for creating new database
                                    cat.Create("Provider               =   Microsoft.Jet.OLEDB.4.0;" +
                                        "Data Source            =   " + DBPath + ".mdb;" +
                                        "Jet OLEDB:Engine Type  =   5");

                                }
                                catch (Exception ex)
                                {
                                    // Reaching this block means the database file could not be
                                    // created, most likely because it already exists. Its existing
                                    // tables are dropped so that no leftover rows get mixed into
                                    // this run.
                                    m_objLogFile.Error(ex.Message);
                                    m_objLogFile.Error(ex.StackTrace);
                                    try
                                    {
                                        // The connection is static, so it is opened only if no
                                        // earlier path has opened it.
                                        if (m_objConnection == null)
                                        {
                                            m_objConnection = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + DBPath + ".mdb;");
                                            m_objConnection.Open();
                                            IsConnected = true;
                                        }
                                    }
                                    catch (Exception ex2)
                                    {
                                        m_objLogFile.Error("Error in connection of database...");
                                        m_objLogFile.Error(ex2.Message);
                                        m_objLogFile.Error(ex2.StackTrace);
                                    }
                                    // Points the catalog at the existing file so that its Tables
                                    // collection lists what must be dropped.
                                    cat.ActiveConnection = "Provider=Microsoft.JET.OLEDB.4.0;data source=" + DBPath + ".mdb;";
                                    Tables tb = cat.Tables;
                                    string strquery = "";
                                    for (int i = 0; i < tb.Count; i++)
                                    {
                                        try
                                        {
                                            // Table names come straight from the catalog. System
                                            // tables are not skipped in this loop, so a drop that
                                            // fails is logged and the loop goes on to the next
                                            // table.
                                            strquery = "DROP table " + tb[i].Name;
                                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                                            m_objCommand.ExecuteNonQuery();
                                        }
                                        catch (Exception ex2)
                                        {
                                            m_objLogFile.Error("Error in deleting table : " + tb[i].Name);
                                            m_objLogFile.Error(ex2.Message);
                                            m_objLogFile.Error(ex2.StackTrace);
                                        }
                                    }
                                    if (Marshal.IsComObject(cat)) Marshal.ReleaseComObject(cat);
                                    cat = null;
                                    // Marks the database as prepared. The steps below still run,
                                    // but cat is now null, so only the connection check takes
                                    // effect.
                                    m_blIsDBCreated = true;
                                }                                

                                m_objLogFile.Debug("Database created successfully");
                                //this written again to handle case in which some other thread created database 
                                //and this thread just access existing
                                try
                                {
                                    // Covers the case where Create succeeded, so no connection was
                                    // opened in the catch block. Both checks keep a second
                                    // connection from replacing an open one.
                                    if (m_objConnection == null && !IsConnected)
                                    {
                                        m_objConnection = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + DBPath + ".mdb;");
                                        m_objConnection.Open();

                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error("Error in connection of database...");
                                    m_objLogFile.Error(ex.Message);
                                    m_objLogFile.Error(ex.StackTrace);
                                }
                                // Still non-null only when Create succeeded. The new file is
                                // cleared of any non-system tables before use.
                                if (cat != null)
                                {
                                    Tables tb = cat.Tables;
                                    string strquery = "";
                                    for (int i = 0; i < tb.Count; i++)
                                    {
                                        try
                                        {
                                            // Jet keeps its own system tables in every database.
                                            // They are skipped because they are not leaf-page
                                            // tables and should not be dropped.
                                            if (tb[i].Name == "MSysACEs" ||
                                                tb[i].Name == "MSysObjects" ||
                                                tb[i].Name == "MSysQueries" ||
                                                tb[i].Name == "MSysRelationships"
                                                )
                                            {
                                                continue;
                                            }
                                            strquery = "DROP table " + tb[i].Name;
                                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                                            m_objCommand.ExecuteNonQuery();
                                        }
                                        catch (Exception ex2)
                                        {
                                            m_objLogFile.Error("Error in deleting table : " + tb[i].Name);
                                            m_objLogFile.Error(ex2.Message);
                                            m_objLogFile.Error(ex2.StackTrace);
                                        }
                                    }
                                }
                                if (cat != null)
                                {
                                    if (Marshal.IsComObject(cat)) Marshal.ReleaseComObject(cat);
                                }
                                cat = null;
                                // Set again here so that the path where Create succeeded also
                                // marks the database as prepared.
                                m_blIsDBCreated = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error("Error in creating database...");
                            m_objLogFile.Error(ex.Message);
                            m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Debug(ex.Message);
                        m_objLogFile.Debug(ex.StackTrace);
                    }
                    #endregion
                }
                // Created last, after both mode branches, and outside their inner try blocks. Any
                // lock in TryGetValue therefore finds a real object, even if the mode setup failed
                // and only logged the error.
                lockObject = new object();
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Retrives value of key passed in parameter.
        /// </summary>
        /// <param name="key"> Key whose value to get</param>
        /// <param name="value">Value for the Key</param>
        /// <returns>Function returns true if key is found, else false if key is not found</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            bool ret = false;
            value = default(TValue);
            try
            {
                // Holds the lock for the whole scan across dictionaries. Add and Remove don't take
                // this lock, so it only serializes lookups with each other.
                lock (lockObject)
                {
                    // Scans slots 0 through the current one in order, and the first dictionary
                    // that holds the key wins. Add checks only the current dictionary, so a key
                    // can also sit in an earlier one. If so, the earlier value is the one
                    // returned.
                    for (int iIndex = 0; iIndex <= m_iCurrentDictInUse; iIndex++)
                    {
                        // Skips empty dictionaries. In database mode m_DictArrList is null, so
                        // this line throws and the catch returns false.
                        if (m_DictArrList[iIndex].Count > 0)
                        {
                            ret = m_DictArrList[iIndex].TryGetValue(key, out value);
                            if (ret == true)
                            {
                                break;
                            }
                        }
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
                return false;
            }
        } //end of TryGetValue() function

        /// <summary>
        /// Checks whether dictionary contains key or not.
        /// </summary>
        /// <param name="key">key to search</param>
        /// <returns>Return true if key exists, else false</returns>
        public bool ContainsKey(TKey key)
        {
            TValue temp;
            temp = default(TValue);
            bool bRet = false;
            // In database mode no lookup is done and false is always returned, since rows live
            // only in the table and TryGetValue reads only the in-memory dictionaries.
            if (!m_blPersist)
            {
                try
                {
                    bRet = TryGetValue(key, out temp);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Debug(ex.Message);
                    m_objLogFile.Debug(ex.StackTrace);
                    return false;
                }
            }
            return bRet;
        } //end of ContainsKey() collection

        /// <summary>
        /// Adds one pair of key and value in collection.
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <returns>returns true if key-value pair is successfully added else returns false</returns>
        public bool Add(int tabId, TKey key, TValue value)
        {
            bool bResult = false;
            try
            {
                if (!m_blPersist)
                {
                    #region ADS Version

                    // Fills the current dictionary up to MAX_LIMIT entries. At 20,000,000 entries
                    // the else branch opens the next slot instead.
                    if (m_DictArrList[m_iCurrentDictInUse].Count < MAX_LIMIT)
                    {
                        try
                        {
                            // Dictionary.Add throws on a duplicate key. That exception is not an
                            // OutOfMemoryException, so it ends in the "Collection error" branch
                            // and Add returns false without storing anything.
                            m_DictArrList[m_iCurrentDictInUse].Add(key, value);
                            m_arlLocalKeys[m_iCurrentDictInUse].Add(key);
                            bResult = true;

                        }
                        catch (Exception ex)
                        {
                            // The exception's type name is compared as a string with
                            // OutOfMemoryException's. Only a match moves on to a new dictionary,
                            // and any other failure is only logged.
                            OutOfMemoryException ex1 = new OutOfMemoryException();
                            if (ex.GetType().ToString().CompareTo(ex1.GetType().ToString()) == 0)
                            {
                                // Opens the next slot only if one is left. With 10 slots, the last
                                // usable index is 9. The pair that failed goes into the new
                                // dictionary, so it isn't lost.
                                if (m_iCurrentDictInUse + 1 < g_iTotalCollectionCount)
                                {
                                    m_iCurrentDictInUse++;
                                    m_DictArrList[m_iCurrentDictInUse] = new Dictionary<TKey, TValue>();

                                    m_arlLocalKeys[m_iCurrentDictInUse] = new ArrayList();


                                    m_DictArrList[m_iCurrentDictInUse].Add(key, value);
                                    m_arlLocalKeys[m_iCurrentDictInUse].Add(key);
                                    bResult = true;
                                    m_objLogFile.Fatal("New dictionary added. New count : " + m_iCurrentDictInUse.ToString());
                                }
                                else
                                {
                                    // All ten slots are used. The pair is dropped, Add returns
                                    // false, and m_iTotalCount does not change.
                                    m_objLogFile.Fatal("last dictionary reached");
                                }
                            }
                            else // Other internal exceptions.
                            {
                                m_objLogFile.Error("Collection error");
                                m_objLogFile.Error(ex.Message);
                                m_objLogFile.Error(ex.StackTrace);
                            }
                        }//end of inner catch    
                    }//end of if
                    else //Dictionary's count reaches to its maxlimit, create new one
                    {
                        // Same rollover as the out-of-memory path, reached because the current
                        // dictionary has hit MAX_LIMIT. The new dictionary receives this pair as
                        // its first entry.
                        if (m_iCurrentDictInUse + 1 < g_iTotalCollectionCount)
                        {
                            m_iCurrentDictInUse++;
                            m_DictArrList[m_iCurrentDictInUse] = new Dictionary<TKey, TValue>();

                            m_arlLocalKeys[m_iCurrentDictInUse] = new ArrayList();

                            m_DictArrList[m_iCurrentDictInUse].Add(key, value);
                            m_arlLocalKeys[m_iCurrentDictInUse].Add(key);
                            bResult = true;

                            m_objLogFile.Fatal("New dictionary added. New count : " + m_iCurrentDictInUse.ToString());
                        }
                        else
                        {
                            m_objLogFile.Fatal("last dictionary reached");
                        }
                    }
#endregion
                }
                else
                {

                    #region DB VERSION

                try
                {

                    string strquery = "";
                    int iRet = 0;
                    // The first Add on an instance fixes TableId from tabId. Every later call
                    // ignores tabId and writes to that same table.
                    if (!IsTableIdSet)
                    {
                        try
                        {
                            TableId = tabId;
                            IsTableIdSet = true;

                            // The table name is the number itself. If this CREATE succeeds,
                            // bResult stays false, so the insert below stores this first pair.
                            strquery = "create table " + TableId + "(LocalKey varchar,PageNumber int)";
                            iRet = -1;
                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                            iRet = m_objCommand.ExecuteNonQuery();
                            // Records the table so that CloseCollection can drop it. The list is
                            // static and shared by all instances of this generic type.
                            m_arlTables.Add(TableId);
                        }
                        catch (Exception)
                        {
                            // Creating the table failed, most likely because it already exists.
                            // The pair is inserted here instead, and bResult is set to true so the
                            // insert below is skipped.
                            TableId = tabId;
                            IsTableIdSet = true;
                            m_arlTables.Add(TableId);
                            // Jet's OleDb provider matches "?" placeholders by position. The
                            // parameter names below are only labels, and the order LocalKey then
                            // PageNumber must match the column order.
                            strquery = "insert into " + TableId + " values(?,?)";
                            iRet = -1;
                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                            // Keys are stored as text. Search later parses them back as
                            // hexadecimal through IntX.Parse, so a key whose string isn't valid
                            // hex makes that search fail.
                            m_objCommand.Parameters.AddWithValue("@LocalKey", Convert.ToString(key));
                            // A null value is stored as a database NULL. Search casts column 1
                            // back to TValue, so it expects a non-null value there.
                            m_objCommand.Parameters.AddWithValue("@PageNumber", (object)value ?? DBNull.Value);
                            iRet = m_objCommand.ExecuteNonQuery();
                            bResult = true;
                            // The insert should affect exactly one row. A different count is only
                            // logged, and Add still returns true.
                            if (iRet != 1)
                            {
                                m_objLogFile.Error("Error in inserting record :");
                                m_objLogFile.Error("Table : " + TableId.ToString() + "\t" +
                                    "key : " + key.ToString() + "\t" +
                                    "value : " + value.ToString());
                            }
                        }
                    }

                    // Runs for every call after the first, and for the first call when CREATE
                    // TABLE succeeded.
                    if (!bResult)
                    {
                        strquery = "insert into " + TableId + " values(?,?)";
                        iRet = -1;
                        m_objCommand = new OleDbCommand(strquery, m_objConnection);
                        m_objCommand.Parameters.AddWithValue("@LocalKey", Convert.ToString(key));
                        m_objCommand.Parameters.AddWithValue("@PageNumber", (object)value ?? DBNull.Value);
                        iRet = m_objCommand.ExecuteNonQuery();
                        bResult = true;
                        if (iRet != 1)
                        {
                            m_objLogFile.Error("Error in inserting record :");
                            m_objLogFile.Error("Table : " + TableId.ToString() + "\t" +
                                "key : " + key.ToString() + "\t" +
                                "value : " + value.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Debug(ex.Message);
                    m_objLogFile.Debug(ex.StackTrace);
                }
                    #endregion
                }

                    // Counts only successful adds. A duplicate key, a full collection or a failed
                    // query leaves Count unchanged.
                    if (bResult) m_iTotalCount++;
                    return bResult;
            }
            catch (Exception ex)
            {
                bResult = false;
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);

            }
            return bResult;
        } //end of Add() function

        /// <summary>
        /// Sorts all Arraylist used as local key in collection for respective dictionaries to enable binary search on collection.
        /// </summary>
        public void SortAllArrayLists()
        {
            // The key lists exist only in memory mode, so this does nothing in database mode.
            if (m_blPersist)
            {
                return;
            }
            int count = 0;
            try
            {

                for (count = 0; count <= m_iCurrentDictInUse; count++)
                {
                    // Sorts each slot's key list in place with the ArrayList default comparer.
                    // Search and SearchTest binary-search these lists by the keys' hexadecimal
                    // value, so this must run after the last Add and before searching.
                    m_arlLocalKeys[count].Sort();
                }


            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }

        }//end of SortAllArrayLists() function

        /// <summary>
        /// Finds the node from all dictionaries as per key obtained in parameter.
        /// </summary>
        /// <param name="key">key of the node to be searched.</param>
        /// <param name="value1">First value corresponding to key</param>
        /// <param name="value2">Second value corresponding to key</param>
        /// <returns>Returns true if node found else false</returns>
        public bool Search(TKey key, out TValue value1, out TValue value2)
        {

            value1 = default(TValue);
            value2 = default(TValue);
            bool bResult = false;
            int iRet = 0;
            int i = 0;

            if (!m_blPersist)
            {
                #region ADS Version
                try
                {

                    // Fast path: an exact match in the current dictionary returns only value1 and
                    // skips the neighbour search. A key held only in an earlier dictionary goes
                    // through the binary search below.
                    if (m_DictArrList[m_iCurrentDictInUse].ContainsKey(key))
                    {
                        value1 = m_DictArrList[m_iCurrentDictInUse][key];
                        bResult = true;
                        return bResult;
                    }

                    // Searches each slot's sorted keys in turn. SearchKey is given high = Count,
                    // so a key larger than every key in the slot comes back as Count.
                    for (i = 0; i <= m_iCurrentDictInUse; i++)
                    {
                        iRet = SearchKey(0, m_arlLocalKeys[i].Count, m_arlLocalKeys[i], key);
                        // Stops at the first slot whose range contains the key, meaning the index
                        // is below Count, or at the last slot. For example, keys 0A, 1F, 30 and
                        // key 40 give 3 = Count, and the search goes on to the next slot unless
                        // this is the last one.
                        if (iRet != -1 && (iRet < m_arlLocalKeys[i].Count || i == m_iCurrentDictInUse))
                            break;
                    }
                    if (iRet != -1)
                    {
                        // The key is above every key in the last slot. value1 gets the largest
                        // key's value and value2 the one before it. For example, keys 0A, 1F, 30
                        // and key 40 give value1 from 30 and value2 from 1F. An empty list here
                        // gives index -1, which throws, and the result stays false.
                        if (iRet == m_arlLocalKeys[i].Count)
                        {
                            TKey objkey = (TKey)m_arlLocalKeys[i][iRet - 1];
                            value1 = m_DictArrList[i][objkey];

                            // With only one key in the list there is no second neighbour, so
                            // value2 stays default.
                            if (iRet - 2 >= 0)
                            {
                                objkey = (TKey)m_arlLocalKeys[i][iRet - 2];
                                value2 = m_DictArrList[i][objkey];
                            }

                            bResult = true;
                            return bResult;
                        }

                        // value1 comes from the first key whose value is at least the searched
                        // key, and value2 from the key just below it. For example, keys 0A, 1F, 30
                        // and key 20 give index 2, so value1 comes from 30 and value2 from 1F.
                        TKey tempkey = (TKey)m_arlLocalKeys[i][iRet];
                        value1 = m_DictArrList[i][tempkey];
                        bResult = true;

                        // At index 0 the key is at or below the smallest key, so there is no lower
                        // neighbour and value2 stays default.
                        if (iRet - 1 >= 0)
                        {
                            tempkey = (TKey)m_arlLocalKeys[i][iRet - 1];
                            value2 = m_DictArrList[i][tempkey];
                        }
                    }
                    else
                    {

                        m_objLogFile.Debug("Wrong Index from Arraylist, SearchKey fail");
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Debug(ex.Message);
                    m_objLogFile.Debug(ex.StackTrace);
                }
              #endregion
            }
            else
            {
                #region DB Version

                string strquery = "";
                try
                {
                    try
                    {

                        ArrayList arl2 = new ArrayList();
                        // Maps each key's numeric hex value to its PageNumber. It is built from
                        // one full pass over the table, so a search costs a full table read.
                        Dictionary<IntX, TValue> tempDict = new Dictionary<IntX, TValue>();
                        try
                        {
                            strquery = "select * from " + TableId;
                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                            OleDbDataReader objReader = m_objCommand.ExecuteReader();
                            while (objReader.Read())
                            {
                                // When several rows have the same key value, only the first row
                                // read is kept. Keys that differ only in leading zeros or letter
                                // case parse to the same IntX and count as duplicates.
                                if (!tempDict.ContainsKey(IntX.Parse(objReader.GetValue(0).ToString(), 16)))
                                {
                                    tempDict.Add(IntX.Parse(objReader.GetValue(0).ToString(), 16), (TValue)objReader.GetValue(1));
                                }
                                // Every row's raw key string is kept, duplicates included, so the
                                // sorted list can have repeated entries.
                                arl2.Add(objReader.GetValue(0));
                            }
                            objReader.Close();
                            // The sort order comes from CustomComparer. SearchKey below assumes
                            // the keys end up in ascending hexadecimal order.
                            arl2.Sort(new CustomComparer());

                            // Here high is the last index, not Count, so the result stays between
                            // 0 and Count-1. A key above every stored key lands on the last entry.
                            int tempidx = SearchKey(0, arl2.Count - 1, arl2, key);
                            string v1 = "", v2 = "";
                            // At index 0 there is no lower neighbour, so only v1 is set, and v2
                            // stays empty and matches no row.
                            if (tempidx == 0)
                            {
                                v1 = (string)arl2[tempidx];
                            }
                            else
                            {
                                // The order is the reverse of the in-memory branch: value1 comes
                                // from the lower neighbour and value2 from the found key. For
                                // example, keys 0A, 1F, 30 and key 20 give index 2, so v1 = "1F"
                                // and v2 = "30".
                                v1 = (string)arl2[tempidx - 1];
                                v2 = (string)arl2[tempidx];
                            }
                            // A second full read of the table finds rows whose key text equals v1
                            // or v2. The values themselves then come from tempDict, which holds
                            // the first row of each key.
                            strquery = "select * from " + TableId;
                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                            OleDbDataReader objReader2 = m_objCommand.ExecuteReader();
                            string tempstr = "";
                            while (objReader2.Read())
                            {

                                tempstr = objReader2.GetValue(0).ToString();
                                if (tempstr.Equals(v1))
                                {
                                    // The key text is parsed again so that it matches tempDict's
                                    // IntX keys. Even if the text matches several rows, the value
                                    // read is always the same one.
                                    tempDict.TryGetValue(IntX.Parse(v1, 16), out value1);
                                }
                                if (tempstr.Equals(v2))
                                {
                                    tempDict.TryGetValue(IntX.Parse(v2, 16), out value2);
                                }

                            }
                            objReader2.Close();
                            bResult = true;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Debug(ex.Message);
                            m_objLogFile.Debug(ex.StackTrace);
                        }

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Debug(ex.Message);
                        m_objLogFile.Debug(ex.StackTrace);
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Debug(ex.Message);
                    m_objLogFile.Debug(ex.StackTrace);
                }
                #endregion
            }


            return bResult;

        } //end of Search() function

        /// <summary>
        /// Searches for key in key list 
        /// </summary>
        /// <param name="p_intLow">Starting position</param>
        /// <param name="p_intHigh">Ending position</param>
        /// <param name="p_arlKeys">Keys list</param>
        /// <param name="p_Key">Key to be searched</param>
        /// <returns>Returns position of the key in the list, -1 on error</returns>
        private int SearchKey(int p_intLow, int p_intHigh, ArrayList p_arlKeys, TKey p_Key)
        {
            int iRet = -1;
            string strkeytolookfor = p_Key.ToString();
            // The key is parsed as hexadecimal once per call. Because the method calls itself,
            // this happens again at every level of the recursion.
            IntX objIntXLookFor = IntX.Parse(strkeytolookfor, 16);
            try
            {

                // Lower-bound binary search: when the range shrinks to one position, that position
                // is the first index whose key is at least the searched key. If no key is that
                // large, the result is the starting high.
                if (p_intLow == p_intHigh)
                {
                    return p_intLow;
                }

                // The midpoint rounds down. A middle key that is at least the searched key keeps
                // the middle in range, and a smaller one moves low past it.
                if (IntX.Parse(p_arlKeys[p_intLow + ((p_intHigh - p_intLow) / 2)].ToString(), 16) >= objIntXLookFor)
                {
                    // The middle stays a candidate. For example, keys 0A, 1F, 30 with key 20 and
                    // range 2 to 3 give mid 2. Since 30 is at least 20, high becomes 2 and the
                    // search returns 2.
                    p_intHigh = p_intLow + ((p_intHigh - p_intLow) / 2);
                }
                else
                {
                    // The middle key is smaller, so the answer lies above it. For example, range 0
                    // to 3 gives mid 1, and since 1F is below 20, low becomes 2.
                    p_intLow = p_intLow + ((p_intHigh - p_intLow) / 2) + 1;
                }
                // Recursion depth grows with log2 of the range, about 25 levels for 20,000,000
                // keys, so there is no risk of a stack overflow.
                return SearchKey(p_intLow, p_intHigh, p_arlKeys, p_Key);


            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }

            // Reached only when an exception was caught, such as a key that isn't valid hex or an
            // index outside an empty list. The callers treat -1 as a failed search.
            return iRet;
        } //end of SearchKey() function

        /// <summary>
        /// Gets all the pages from collection.
        /// </summary>
        /// <returns>Arraylist with the leaf pages</returns>
        public ArrayList GetAllLeafPages()
        {
            ArrayList pages = new ArrayList();
            #region DB Version

            OleDbDataReader objReader;
            string strquery = "";

            try
            {
                // Reads every row of this instance's table. In memory mode there is no table or
                // connection, so the query fails and the catch returns an empty list.
                strquery = "select * from " + TableId;
                m_objCommand = new OleDbCommand(strquery, m_objConnection);
                objReader = m_objCommand.ExecuteReader();

                while (objReader.Read())
                {
                    // Column 1 is PageNumber, returned as the provider's object type. Rows come
                    // back in the order the database returns them, and duplicates are kept.
                    pages.Add(objReader.GetValue(1));
                }
                objReader.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }
            #endregion
            return pages;

        } //end of GetAllLeafPages() function

        /// <summary>
        /// Closes the dictionary and deletes all table created previously.
        /// </summary>
        public static void CloseCollection()
        {
            #region DB VERSION

            string strquery = "";

            try
            {

                // Drops every table recorded by Add for this generic type, across all its
                // instances, over the shared static connection.
                for (int i = 0; i < m_arlTables.Count; i++)
                {
                    try
                    {
                        strquery = "DROP table " + m_arlTables[i];
                        m_objCommand = new OleDbCommand(strquery, m_objConnection);
                        m_objCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // If the drop fails, for example because the table is in use, the rows are
                        // deleted instead so that no data stays behind.
                        try
                        {
                            strquery = "delete * from " + m_arlTables[i];
                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                            m_objCommand.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            m_objLogFile.Debug(ex.Message);
                            m_objLogFile.Debug(ex.StackTrace);
                        }
                        m_objLogFile.Debug(ex.Message);
                        m_objLogFile.Debug(ex.StackTrace);
                    }

                }
                // The list is emptied even if some drops and deletes failed. Tables left behind
                // that way are no longer tracked here, and are only cleared when the next
                // constructor prepares the database.
                m_arlTables.Clear();

            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }
            #endregion
        }

        /// <summary>
        /// Finds corresponding key - 1 and key + 1 value for time testing
        /// </summary>
        /// <param name="key">key of the node to search.</param>
        /// <param name="value1">First value corresponding to key</param>
        /// <param name="value2">Second value corresponding to key</param>
        /// <param name="value3">Third value corresponding to key</param>
        /// <returns>Returns true if node found else false</returns>
        public bool SearchTest(TKey key, out TValue value1, out TValue value2, out TValue value3)
        {
            value1 = default(TValue);
            value2 = default(TValue);
            value3 = default(TValue);
            bool bResult = false;
            int iRet = 0;
            int i = 0;
            if (!m_blPersist)
            {
                #region ADS Version
                try
                {

                    // Unlike Search, there is no exact-match shortcut. Every lookup goes through
                    // the sorted key lists, so SortAllArrayLists must have run first.
                    for (i = 0; i <= m_iCurrentDictInUse; i++)
                    {
                        iRet = SearchKey(0, m_arlLocalKeys[i].Count, m_arlLocalKeys[i], key);
                        if (iRet != -1 && (iRet < m_arlLocalKeys[i].Count || i == m_iCurrentDictInUse)) break;
                    }
                    if (iRet != -1)
                    {
                        // value1 is at the found index, value2 at the index before it, and value3
                        // at the index after it. For example, keys 0A, 1F, 30, 45 with key 20 give
                        // index 2, so value1 comes from 30, value2 from 1F and value3 from 45. A
                        // key above every key in the last slot gives index Count, the read throws,
                        // and the result stays false.
                        TKey objkey = (TKey)m_arlLocalKeys[i][iRet];
                        value1 = m_DictArrList[i][objkey];
                        bResult = true;

                        if (iRet - 1 >= 0)
                        {
                            objkey = (TKey)m_arlLocalKeys[i][iRet - 1];
                            value2 = m_DictArrList[i][objkey];
                        }
                        // The upper neighbour is read only when one exists inside this slot's
                        // list. Keys in the next dictionary are not looked at.
                        if (iRet + 1 <= (m_arlLocalKeys[i].Count - 1))
                        {
                            objkey = (TKey)m_arlLocalKeys[i][iRet + 1];
                            value3 = m_DictArrList[i][objkey];
                        }
                    }
                    else
                    {

                        m_objLogFile.Debug("Wrong Index from Arraylist, SearchKey fail");
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Debug(ex.Message);
                    m_objLogFile.Debug(ex.StackTrace);
                }
                #endregion
            }
            else
            {
                #region DB VERSION

                string strquery = "";
                try
                {
                    try
                    {

                        ArrayList arl2 = new ArrayList();
                        Dictionary<IntX, TValue> tempDict = new Dictionary<IntX, TValue>();
                        try
                        {
                            strquery = "select * from " + TableId;
                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                            OleDbDataReader objReader = m_objCommand.ExecuteReader();
                            while (objReader.Read())
                            {
                                if (!tempDict.ContainsKey(IntX.Parse(objReader.GetValue(0).ToString(), 16)))
                                {
                                    tempDict.Add(IntX.Parse(objReader.GetValue(0).ToString(), 16), (TValue)objReader.GetValue(1));
                                }
                                arl2.Add(objReader.GetValue(0));
                            }
                            objReader.Close();
                            arl2.Sort(new CustomComparer());

                            // The database branch is the same as in Search. value3 is never set
                            // here and stays default(TValue).
                            int tempidx = SearchKey(0, arl2.Count - 1, arl2, key);
                            string v1 = "", v2 = "";
                            if (tempidx == 0)
                            {
                                v1 = (string)arl2[tempidx];
                            }
                            else
                            {
                                v1 = (string)arl2[tempidx - 1];
                                v2 = (string)arl2[tempidx];
                            }
                            strquery = "select * from " + TableId;
                            m_objCommand = new OleDbCommand(strquery, m_objConnection);
                            OleDbDataReader objReader2 = m_objCommand.ExecuteReader();
                            string tempstr = "";
                            while (objReader2.Read())
                            {

                                tempstr = objReader2.GetValue(0).ToString();
                                if (tempstr.Equals(v1))
                                {
                                    tempDict.TryGetValue(IntX.Parse(v1, 16), out value1);
                                }
                                if (tempstr.Equals(v2))
                                {
                                    tempDict.TryGetValue(IntX.Parse(v2, 16), out value2);
                                }
                            }
                            objReader2.Close();
                            bResult = true;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Debug(ex.Message);
                            m_objLogFile.Debug(ex.StackTrace);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Debug(ex.Message);
                        m_objLogFile.Debug(ex.StackTrace);
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Debug(ex.Message);
                    m_objLogFile.Debug(ex.StackTrace);
                }

                #endregion
            }
            return bResult;

        } //end of SearchTest() function

        /// <summary>
        /// gets enumerator for whole collection.
        /// </summary>
        /// <returns>returns enumerator for whole collection</returns>
        public PrinoVexDictEnum<TKey, TValue> GetEnumerator()
        {
            // Returns the one enumerator built in the constructor, the same object on every call.
            // In database mode it was never created, so the result is null.
            return m_SysIEnum;
        }

        /// <summary>
        /// Deletes all nodes in dictionaries
        /// </summary>
        public void Clear()
        {
            try
            {
                // Clearing goes through the enumerator, which holds the same dictionary and
                // key-list arrays. Only the in-memory store is affected, and database tables keep
                // their rows.
                m_SysIEnum.Clear();
                m_iTotalCount = 0;
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }
        } //end of Clear() function

        /// <summary>
        /// Removes one node corresponding to key.
        /// </summary>
        /// <param name="key">Key of node which are to be removed.</param>
        /// <returns>returns true if node is removed, false otherwise.</returns>
        public bool Remove(TKey key)
        {
            bool bRet = false;
            try
            {
                bRet = m_SysIEnum.Remove(key);
                // The count drops only when the enumerator reports a removal, and never below
                // zero. This keeps Count in step with successful adds and removes.
                if (bRet == true && m_iTotalCount > 0)
                {
                    m_iTotalCount--;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
                return false;
            }
            return bRet;
        } //end of Remove() function

        #endregion
    }
}
