/*
 * Models one folder recovered from an EDB store and recovers the items stored in it. SetFields
 * fills a folder from a map of column tags to values and links it into the folder tree of its
 * mailbox, or of the public-folder root during a public folder scan, creating placeholder parents
 * when a child is met before its parent. GetFolderItems reads the folder's header table and keeps
 * the resulting DataTable in m_dtabItems, which several item getters later search for header
 * values such as sender and subject, so it should run before them. Each item getter picks a body
 * table name from the page size and scan mode, calls EdbTable.FindRecord, and then takes the
 * recovered item out of a static per-type map keyed by the message index. Static hashtables shared
 * by every instance carry data between these calls and the table readers.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace PrinoVex
{
    namespace Recovery
    {
        namespace Edb
        {

            /// <summary>
            /// An instance is either a real folder filled by SetFields or a placeholder parent,
            /// made with m_boolIsDummy true, that only collects child ids until SetFields meets the
            /// real folder, copies those ids and replaces it.
            /// </summary>
            public class EdbFolder
            {
                #region FIELDS

                /// <summary>
                /// Maps a folder id to its content DataTable. GetFolderItems takes its own folder's
                /// entry after the table read and then clears the whole map, so nothing from one
                /// read is left over for the next.
                /// </summary>
                private static Hashtable m_hshFidDatatableMap =null;
                /// <summary>
                /// Maps a folder id to its mailbox id. GetFolderItems adds its own entry before
                /// reading the header table and removes it once the read has finished, so the entry
                /// exists only during that read.
                /// </summary>
                private static Hashtable m_hshFolderIdToMailboxMap =null;
                /// <summary>
                /// Filled by both constructors with a fresh random GUID; it is not read from the
                /// store, so two runs over the same file give different values.
                /// </summary>
                private System.Guid m_guidInternalFolderId;
                /// <summary>
                /// Static and shared by every folder; the static constructor creates it empty, so
                /// it is never null unless the setter assigns null.
                /// </summary>
                private static Hashtable m_hshMailboxIdToFolderIdMap =null;
                /// <summary>
                /// Not filled by any code in this class; it keeps whatever callers assign through
                /// FolderPath.
                /// </summary>
                private string m_strFolderPath;
                /// <summary>
                /// Maps a folder id to a folder and is used by the two-argument AddChildFolder,
                /// which also stores its placeholder parents here.
                /// </summary>
                private static Hashtable m_hshAllFolderList =null;

                #endregion FIELDS

                #region INTERNAL VARIABLES

                //Fields

                internal DataTable m_dtabItems = null;

                #endregion INTERNAL VARIABLES

                #region PUBLIC VARIABLES

                //Fields

                public ArrayList alistSubFolderIds;

                
                #endregion PUBLIC VARIABLES

                #region PRIVATE VARIABLES

                //Fields
                
                private string m_strFolderName;
                /// <summary>
                /// Folder id as text, taken from column Q6748. Stores without 32K pages derive the
                /// header table name from it, which needs exactly 16 hex characters; see
                /// GetFolderTableName.
                /// </summary>
                private string m_strFolderID;
                /// <summary>
                /// Mailbox id from column Q6764. SetFields uses it to find the owning mailbox, and
                /// outside public folder scans it names the Body- and MsgHeader- tables.
                /// </summary>
                public string m_strMailboxId;
                /// <summary>
                /// Raw value of column L3601, stored without a range check.
                /// </summary>
                private int m_intFolderType;
                private string m_strContainerClass;
                private int m_intContentCount;
                private int m_intContentUnreadCount;
                private int m_intSubFolderCount;
                private int m_intDeletedMsgCnt;
                private int m_intDeletedFolderCount;
                /// <summary>
                /// Parent folder id from column Q6749. An empty value makes every AddChildFolder
                /// method throw, log and return false, so the folder is stored but not linked under
                /// any parent.
                /// </summary>
                private string m_strParentNodeId;
                private UInt64 m_i64RowVersion;
                private int m_intInternetArticleNumber;
                /// <summary>
                /// True only for placeholders made by the AddChildFolder methods when a parent id
                /// has not been seen yet; the public constructor leaves it false.
                /// </summary>
                internal bool m_boolIsDummy;
                #endregion PRIVATE VARIABLES

                #region CALLBACKS
                
                /// <summary>
                /// Signature for item-count callbacks; PopulateItemCount is declared with this type
                /// and receives a single int.
                /// </summary>
                public delegate void PopulateFolderItems(int count);

                #endregion CALLBACKS
                #region PROPERTIES

                /// <summary>
                /// The setter is internal. GetFolderItems calls ContainsKey and Clear on this map,
                /// so replacing it with null would make those calls throw inside that method.
                /// </summary>
                internal static Hashtable hshFidDatatableMap
                {
                    get { return EdbFolder.m_hshFidDatatableMap; }
                    set { EdbFolder.m_hshFidDatatableMap = value; }
                }

                /// <summary>
                /// Read and written by GetFolderItems around each header table read; the internal
                /// setter can swap in a whole new map.
                /// </summary>
                internal static Hashtable FolderIdToMailboxMap
                {
                    get { return EdbFolder.m_hshFolderIdToMailboxMap; }
                    set { EdbFolder.m_hshFolderIdToMailboxMap = value; }
                }

                /// <summary>
                /// Random per instance and set in both constructors, so it can tell apart two
                /// objects that share a store folder id, such as a placeholder and the folder that
                /// replaces it.
                /// </summary>
                internal System.Guid InternalFolderId
                {
                    get { return m_guidInternalFolderId; }
                    set { m_guidInternalFolderId = value; }
                }


                internal static Hashtable MailboxIdToFolderIdMap
                {
                    get { return EdbFolder.m_hshMailboxIdToFolderIdMap; }
                    set { EdbFolder.m_hshMailboxIdToFolderIdMap = value; }
                }
                public string FolderPath
                {
                    get { return m_strFolderPath; }
                    set { m_strFolderPath = value; }
                }
                /// <summary>
                /// Public read with internal write, so outside code can browse the shared map but
                /// cannot replace it.
                /// </summary>
                public static Hashtable hshAllFolderList
                {
                    get { return EdbFolder.m_hshAllFolderList; }
                    internal set { EdbFolder.m_hshAllFolderList = value; }
                }

                /// <summary>
                /// Filled from column S3001 after cleanup in SetFields; see there for the rules.
                /// </summary>
                public string strFolderName
                {
                    get { return m_strFolderName; }
                    set { m_strFolderName = value; }
                }
                /// <summary>
                /// Also filled from column Q6748; SetFields refuses to store a folder while this is
                /// null or empty.
                /// </summary>
                public string strFolderID
                {
                    get { return m_strFolderID; }
                    set { m_strFolderID = value; }
                }
                public string strMailboxId
                {
                    get { return m_strMailboxId; }
                    internal set { m_strMailboxId = value; }
                }
                /// <summary>
                /// Set from column L3601 by SetFields through Convert.ToInt32; a value that does
                /// not convert throws inside the column loop and is logged, leaving the old value.
                /// </summary>
                public int intFolderType
                {
                    get { return m_intFolderType; }
                    internal set { m_intFolderType = value; }
                }

                /// <summary>
                /// From column S3613 with every NUL character removed; backslashes are kept here,
                /// unlike in the folder name.
                /// </summary>
                public string strContainerClass
                {
                    get { return m_strContainerClass; }
                    internal set { m_strContainerClass = value; }
                }

                public int ContentCount
                {
                    get { return m_intContentCount; }
                    internal set { m_intContentCount = value; }
                }
                public int ContentUnreadCount
                {
                    get { return m_intContentUnreadCount; }
                    internal set { m_intContentUnreadCount = value; }
                }
                public int SubFolderCount
                {
                    get { return m_intSubFolderCount; }
                    internal set { m_intSubFolderCount = value; }
                }
                public int DeletedMsgCount
                {
                    get { return m_intDeletedMsgCnt; }
                    internal set { m_intDeletedMsgCnt = value; }
                }
                public int DeletedFolderCount
                {
                    get { return m_intDeletedFolderCount; }
                    internal set { m_intDeletedFolderCount = value; }
                }

                /// <summary>
                /// Internal setter; SetFields fills it from column Q6749 and passes it as the
                /// parent id to the AddChildFolder methods.
                /// </summary>
                public string strParentNodeId
                {
                    get { return m_strParentNodeId; }
                    internal set { m_strParentNodeId = value; }
                }
                public UInt64 RowVersion
                {
                    get { return m_i64RowVersion; }
                    internal set { m_i64RowVersion = value; }
                }
                public int InternetArticleNumber
                {
                    get { return m_intInternetArticleNumber; }
                    internal set { m_intInternetArticleNumber = value; }
                }

                #endregion PROPERTIES

                #region METHODS



                #region CALLBACKS

                /// <summary>
                /// Raised only through f_objViewTable_PopulateItems, which checks first whether any
                /// handler is attached.
                /// </summary>
                public event PopulateFolderItems PopulateItemCount;

                #endregion CALLBACKS
                /// <summary>
                /// Passed true for placeholder parents. Both constructors create an empty child id
                /// list so that AddChildFolder can append to it at once.
                /// </summary>
                internal EdbFolder(bool p_boolIsDummy)
                {
                    m_boolIsDummy = p_boolIsDummy;
                    alistSubFolderIds = new ArrayList();
                    InternalFolderId = new Guid();
                    // The empty Guid from the previous line is overwritten here, so every instance
                    // ends up with a random id.
                    InternalFolderId = System.Guid.NewGuid();
                }

                /// <summary>
                /// Leaves m_boolIsDummy false, so objects made through this constructor count as
                /// real folders.
                /// </summary>
                public EdbFolder()
                {
                    alistSubFolderIds = new ArrayList();
                    InternalFolderId = new Guid();
                    InternalFolderId = System.Guid.NewGuid();
                }

                /// <summary>
                /// Runs once before the class is first used, so the four shared maps start out
                /// empty rather than null.
                /// </summary>
                static EdbFolder()
                {
                    m_hshFidDatatableMap = new Hashtable();
                    m_hshFolderIdToMailboxMap = new Hashtable();
                    m_hshMailboxIdToFolderIdMap = new Hashtable();
                    m_hshAllFolderList = new Hashtable();
                }

                /// <summary>
                /// Retrieve the message item in EML format
                /// </summary>
                /// <param name="p_strMessageIndex">Provide message id from branch table</param>
                /// <param name="p_blIsPartial">Provide WHether you want full attachment data or not</param>
                /// <param name="p_strEmlPath">Provide where EML is to be saved.</param>
                /// <returns>True/False</returns>
                public bool GetMessageAsEML(string p_strMessageIndex, bool p_blIsPartial, out string p_strEmlPath)
                {
                    // Stays false when the index is already in m_hshMessageMap, so a second
                    // request for an index that is still being recovered returns false with an
                    // empty path.
                    bool blRetVal = false;
                    p_strEmlPath = "";
                    // Starting message class, passed by reference to FindRecord, which may change
                    // it.
                    string strMessageClass = "IPM.Note";
                    string strTableName = "";

                    try
                    {
                        // The message map is static, keyed by message index and shared by all
                        // folders; an existing key marks a recovery still in progress, and
                        // Hashtable.Add would throw on it anyway.
                        if (!EdbMessage.m_hshMessageMap.Contains(p_strMessageIndex))
                        {
                            MsgParam objParam = new MsgParam();
                            objParam.boolIsPartial = p_blIsPartial;
                            try
                            {
                                // Sender and subject come from the header table loaded by
                                // GetFolderItems. If that table was never loaded, or the Select
                                // throws, the empty catch lets recovery go on without them.
                                if (m_dtabItems != null)
                                {
                                    // The filter matches both folder id and message id; Select
                                    // returns an empty array when nothing matches, and only the
                                    // first matching row is used.
                                    DataRow[] dtrRows = m_dtabItems.Select("FolderID = '" + strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                                    if (dtrRows != null && dtrRows.Length > 0)
                                    {
                                        DataRow dtrRow = dtrRows[0];
                                        objParam.strFrom = dtrRow["From"].ToString();
                                        objParam.strSubject = dtrRow["Subject"].ToString();
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }

                            // Registering the index with the EML marker before FindRecord ties the
                            // lookup to this kind of request; afterwards the same key is read back
                            // as a string holding the EML path.
                            EdbMessage.m_hshMessageMap.Add(p_strMessageIndex, enmMessageRecoveryAs.RECOVER_AS_EML);
                            // For 32K-page stores each mailbox has its own body table: a mailbox
                            // scan uses Body- plus the formatted mailbox id, a public folder scan
                            // uses the formatted folder id instead, and every other page size
                            // reads the single Msg table.
                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                            {
                                if (EdbEngine.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                            // FindRecord takes both objParam and the message class by reference,
                            // so the sender, subject and partial flag set above go into the
                            // lookup.
                            blRetVal = EdbTable.FindRecord(strTableName, p_strMessageIndex, ref objParam, ref strMessageClass);
                            // The path is read only when FindRecord succeeded and the key is still
                            // present; otherwise p_strEmlPath keeps its empty value.
                            if (blRetVal && EdbMessage.m_hshMessageMap.Contains(p_strMessageIndex))
                            {
                                p_strEmlPath = (string)EdbMessage.m_hshMessageMap[p_strMessageIndex];
                            }
                            // Removed on success and on failure alike, so the same index can be
                            // requested again later.
                            EdbMessage.m_hshMessageMap.Remove(p_strMessageIndex);
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message + " MessageIndex : " + p_strMessageIndex);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                        // Also removed on an exception, so a failed attempt does not leave the
                        // index marked as in progress.
                        EdbMessage.m_hshMessageMap.Remove(p_strMessageIndex);
                    }
                    return blRetVal;
                }


                /// <summary>
                /// Retrieve the item as in EdbMessage object fornat
                /// </summary>
                /// <param name="p_strMessageIndex">Message ID from message table</param>
                /// <param name="p_blIsPartial">true/false, to indicate whether to get partial messages or full messages</param>
                /// <param name="p_objEdbMsg">EdbMessage object</param>
                /// <returns></returns>
                public bool GetMessageAsObject(string p_strMessageIndex, bool p_blIsPartial, out EdbMessage p_objEdbMsg)
                {
                    bool blRetVal = false;
                    // Preset to an empty EdbMessage, so callers always get a non-null object, even
                    // when recovery fails or is skipped; only the return value shows success.
                    p_objEdbMsg = new EdbMessage();
                    string strMessageClass = "IPM.Note";
                    string strTableName = "";
                    DataRow[] dtrRows = null;
                    try
                    {
                        if (!EdbMessage.m_hshMessageMap.Contains(p_strMessageIndex))
                        {
                            MsgParam objParam = new MsgParam();
                            DataRow dtrRow = null;
                            objParam.boolIsPartial = p_blIsPartial;
                            try
                            {
                                if (m_dtabItems != null)
                                {
                                    dtrRows = m_dtabItems.Select("FolderID = '" + strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                                    if (dtrRows != null && dtrRows.Length > 0)
                                    {
                                        dtrRow = dtrRows[0];
                                        objParam.strFrom = dtrRow["From"].ToString();
                                        objParam.strSubject = dtrRow["Subject"].ToString();
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }

                            // Same protocol as GetMessageAsEML, but with the object marker, and
                            // after FindRecord the entry is read back as an EdbMessage.
                            EdbMessage.m_hshMessageMap.Add(p_strMessageIndex, enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ);
                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                            {
                                if (EdbEngine.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }

                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                            // The call gets the same table name and MsgParam as the EML path, so
                            // the two methods differ only in the marker and in the type of the
                            // entry read back.
                            blRetVal = EdbTable.FindRecord(strTableName, p_strMessageIndex, ref objParam, ref strMessageClass);
                            if (blRetVal && EdbMessage.m_hshMessageMap.Contains(p_strMessageIndex))
                            {
                                p_objEdbMsg = (EdbMessage)EdbMessage.m_hshMessageMap[p_strMessageIndex];
                                // dtrRow is null when the header table was not loaded or had no
                                // row for this folder and id; the message then keeps only what
                                // FindRecord produced.
                                if (dtrRow != null)
                                {
                                    // Applies the header-table values to the object that
                                    // FindRecord produced.
                                    p_objEdbMsg.SetPropertiesFromViewTable(dtrRow);
                                }
                            }
                            EdbMessage.m_hshMessageMap.Remove(p_strMessageIndex);
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message + " MessageIndex : " + p_strMessageIndex);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                        EdbMessage.m_hshMessageMap.Remove(p_strMessageIndex);
                    }
                    return blRetVal;
                }

                /// <summary>
                /// Retrieve the Exchange calendar item assigning all props from edb file
                /// </summary>
                /// <param name="p_strMessageIndex">The Message Index from folder content table for calendar item</param>
                /// <param name="p_objEdbCalendar">The returned calendar item object, pass as out</param>
                /// <returns>True/False</returns>
                public bool GetCalendar(string p_strMessageIndex, out EdbCalendar p_objEdbCalendar)
                {
                    // Unlike the message getters, this method adds nothing to the calendar map
                    // before FindRecord; it only reads the map afterwards, and an index already
                    // present there skips the lookup and returns false.
                    bool blRetVal = false;
                    string strMessageClass = "IPM.Appointment";
                    p_objEdbCalendar = null;
                    string strTableName = "";
                    DataRow[] dtrRows = null;
                    try
                    {
                        if (!EdbCalendar.m_hshCalendarMap.Contains(p_strMessageIndex))
                        {
                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                            {
                                if (EdbEngine.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }

                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                            // This overload takes no MsgParam; the calendar, contact, journal,
                            // note and task getters all use it, with only the message class
                            // differing.
                            blRetVal = EdbTable.FindRecord(strTableName, p_strMessageIndex, ref strMessageClass);
                            if (blRetVal && EdbCalendar.m_hshCalendarMap.Contains(p_strMessageIndex))
                            {
                                // The entry is removed as soon as it is taken, so the static map
                                // does not keep the calendar object.
                                p_objEdbCalendar = (EdbCalendar)EdbCalendar.m_hshCalendarMap[p_strMessageIndex];
                                EdbCalendar.m_hshCalendarMap.Remove(p_strMessageIndex);
                            }
                            // The header row is matched by Id alone, without the folder filter,
                            // and its values are applied only when a calendar was actually
                            // recovered.
                            if (m_dtabItems != null)
                            {
                                dtrRows = m_dtabItems.Select("Id = '" + p_strMessageIndex + "'");
                                if (dtrRows != null && dtrRows.Length > 0)
                                {
                                    DataRow dtrRow = dtrRows[0];
                                    if (p_objEdbCalendar != null)
                                    {
                                        p_objEdbCalendar.SetPropertiesFromViewTable(dtrRow);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    return blRetVal;
                }

                /// <summary>
                /// Get contact item in object form
                /// </summary>
                /// <param name="p_strMessageIndex">MessageIndex of the contact in the message file</param>
                /// <param name="p_objEdbContact">EdbContact object</param>
                /// <returns></returns>
                public bool GetContact(string p_strMessageIndex, out EdbContact p_objEdbContact)
                {
                    bool blRetVal = false;
                    string strMessageClass = "IPM.Contact";
                    p_objEdbContact = null;
                    string strTableName = "";
                    try
                    {
                        // No header-table step here: the contact holds only what FindRecord
                        // produced, and p_objEdbContact stays null unless the map held an entry
                        // after the call.
                        if (!EdbContact.m_hshContactMap.Contains(p_strMessageIndex))
                        {
                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                            {
                                if (EdbEngine.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }

                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                            // Passes IPM.Contact by reference as the class; the table name is
                            // chosen exactly as in the other getters.
                            blRetVal = EdbTable.FindRecord(strTableName, p_strMessageIndex, ref strMessageClass);
                            if (blRetVal && EdbContact.m_hshContactMap.Contains(p_strMessageIndex))
                            {
                                p_objEdbContact = (EdbContact)EdbContact.m_hshContactMap[p_strMessageIndex];
                                EdbContact.m_hshContactMap.Remove(p_strMessageIndex);
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    return blRetVal;
                }

                /// <summary>
                /// GEt journal item in object form
                /// </summary>
                /// <param name="p_strMessageIndex">Journal id from the content table</param>
                /// <param name="p_objEdbJournal">Journal object</param>
                /// <returns></returns>
                public bool GetJournal(string p_strMessageIndex, out EdbJournal p_objEdbJournal)
                {
                    bool blRetVal = false;
                    string strMessageClass = "IPM.Journal";
                    string strTableName = "";
                    DataRow[] dtrRows =null;
                    p_objEdbJournal = null;
                    try
                    {
                        // The index is skipped when the journal map already holds it, and false is
                        // returned with a null journal.
                        if (!EdbJournal.m_hshJournalMap.Contains(p_strMessageIndex))
                        {
                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                            {
                                if (EdbEngine.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                            blRetVal = EdbTable.FindRecord(strTableName, p_strMessageIndex, ref strMessageClass);
                            if (blRetVal && EdbJournal.m_hshJournalMap.Contains(p_strMessageIndex))
                            {
                                p_objEdbJournal = (EdbJournal)EdbJournal.m_hshJournalMap[p_strMessageIndex];
                                EdbJournal.m_hshJournalMap.Remove(p_strMessageIndex);
                                // The header row is looked up for any page size, but its values
                                // are applied only for 32K page stores.
                                if (m_dtabItems != null && p_objEdbJournal != null)
                                {
                                    dtrRows = m_dtabItems.Select("Id = '" + p_strMessageIndex + "'");
                                    if (dtrRows != null && dtrRows.Length > 0)
                                    {
                                        DataRow dtrRow = dtrRows[0];
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                        {
                                            p_objEdbJournal.SetPropertiesFromViewTable(dtrRow);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    return blRetVal;
                }

                /// <summary>
                /// GEt Note item in object form
                /// </summary>
                /// <param name="p_strMessageIndex">Note id from the content table</param>
                /// <param name="p_objEdbNote">Note object</param>
                /// <returns></returns>
                public bool GetNote(string p_strMessageIndex, out EdbNote p_objEdbNote)
                {
                    bool blRetVal = false;
                    string strMessageClass = "IPM.StickyNote";
                    string strTableName = "";
                    p_objEdbNote = null;
                    try
                    {
                        // Same flow as GetContact, using f_hshNoteMap; there is no header-table
                        // step for notes.
                        if (!EdbNote.f_hshNoteMap.Contains(p_strMessageIndex))
                        {
                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                            {
                                if (EdbEngine.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                            // The class hint passed here is IPM.StickyNote; success depends only
                            // on FindRecord and on the map entry it leaves.
                            blRetVal = EdbTable.FindRecord(strTableName, p_strMessageIndex, ref strMessageClass);
                            if (blRetVal && EdbNote.f_hshNoteMap.Contains(p_strMessageIndex))
                            {
                                p_objEdbNote = (EdbNote)EdbNote.f_hshNoteMap[p_strMessageIndex];
                                EdbNote.f_hshNoteMap.Remove(p_strMessageIndex);
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    return blRetVal;
                }

                /// <summary>
                /// GEt Task in object form
                /// </summary>
                /// <param name="p_strMessageIndex">Task id from the content table</param>
                /// <param name="p_objEdbTask">Task object</param>
                /// <returns></returns>
                public bool GetTask(string p_strMessageIndex, out EdbTask p_objEdbTask)
                {
                    bool blRetVal = false;
                    string strMessageClass = "IPM.Task";
                    string strTableName = "";
                    DataRow[] dtrRows = null;
                    p_objEdbTask = null;
                    try
                    {
                        // An index already in the task map skips recovery and returns false with a
                        // null task.
                        if (!EdbTask.m_hshTaskMap.Contains(p_strMessageIndex))
                        {
                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                            {
                                if (EdbEngine.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }

                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                            blRetVal = EdbTable.FindRecord(strTableName, p_strMessageIndex, ref strMessageClass);
                            if (blRetVal && EdbTask.m_hshTaskMap.Contains(p_strMessageIndex))
                            {
                                p_objEdbTask = (EdbTask)EdbTask.m_hshTaskMap[p_strMessageIndex];
                                if (m_dtabItems != null)
                                {
                                    // Unlike GetCalendar and GetJournal, this row filter also
                                    // requires this folder's id, and the values are applied only
                                    // for 32K page stores.
                                    dtrRows = m_dtabItems.Select("FolderID = '" + strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                                    if (dtrRows != null && p_objEdbTask != null && dtrRows.Length > 0)
                                    {
                                        DataRow dtrRow = dtrRows[0];
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                        {
                                            p_objEdbTask.SetPropertiesFromViewTable(dtrRow);
                                        }
                                    }
                                }
                            }
                            // Removed whether or not recovery succeeded, so a task entry left by
                            // FindRecord is dropped even when the cast above was skipped.
                            EdbTask.m_hshTaskMap.Remove(p_strMessageIndex);
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    return blRetVal;
                }
                               
                /// <summary>
                /// Call this function passing required data to set in folder object
                /// </summary>
                /// <param name="p_dictColVal">Dictionary containing ColumnID : ArrayList of columns tuples ex "3601" : ""</param>
                /// <returns></returns>
                internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
                {
                    // Becomes true once the folder id was present and the mailbox or public-folder
                    // step ran; it is also true when only the mailbox lookup failed, which is just
                    // logged.
                    bool blRetVal = false;

                    try
                    {
                        // Each key is a type letter plus a column tag; keys not named in the
                        // switch are ignored.
                        foreach (String strCurrColumn in p_dictColVal.Keys)
                        {
                            ArrayList alistCurrColVal = p_dictColVal[strCurrColumn];
                            try
                            {
                                // Only the first element of each list is read. An empty list makes
                                // the indexer throw, and the inner catch logs that at debug level
                                // and moves on to the next column.
                                if (alistCurrColVal != null && alistCurrColVal[0] != null)
                                {
                                    switch (strCurrColumn)
                                    {
                                        case "L3601":
                                            intFolderType = Convert.ToInt32(alistCurrColVal[0]);
                                            break;
                                        case "S3001":
                                            strFolderName = alistCurrColVal[0].ToString();
                                            // The name loses every NUL character, then each
                                            // backslash becomes an underscore, so a raw name with
                                            // a backslash and trailing NULs ends up as one clean
                                            // name with an underscore in its place.
                                            strFolderName = strFolderName.Replace("\0", "");
                                            strFolderName = strFolderName.Replace("\\", "_");
                                            break;
                                        case "Q6748":
                                            strFolderID = alistCurrColVal[0].ToString();
                                            break;
                                        case "Q6749":
                                            strParentNodeId = alistCurrColVal[0].ToString();
                                            break;
                                        case "S3613":
                                            strContainerClass = alistCurrColVal[0].ToString(); 
                                            strContainerClass = strContainerClass.Replace("\0", "");
                                            break;
                                        case "Q6764":
                                            this.strMailboxId = alistCurrColVal[0].ToString();
                                            break;
                                    }
                                }
                            }
                            catch (Exception exp)
                            {
                                EdbEngine.m_objLogFile.Debug(exp.Message);
                                EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                            }
                        }

                        // The folder id is the key in every map, so without it an EdbException is
                        // thrown, logged by the outer catch, and the method returns false.
                        if (strFolderID != null && strFolderID != "")
                        {
                            if (EdbEngine.isPublicFolderScan)
                            {
                                // The public-folder root is taken from key 0 of
                                // hshEDBPublicFolder.
                                EDBPublicFolder objCurPubFldr = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
                                // A folder with this id may already exist as a placeholder made
                                // when one of its children came first; its child ids are copied
                                // before it is replaced, so links made earlier are kept.
                                if (objCurPubFldr.PublicFolders.ContainsKey(strFolderID))
                                {
                                    EdbFolder objCurData = (EdbFolder)objCurPubFldr.PublicFolders[strFolderID];
                                    alistSubFolderIds.AddRange(objCurData.alistSubFolderIds);
                                    objCurPubFldr.PublicFolders.Remove(strFolderID);
                                }
                                // Replaces any placeholder with this instance, then registers it
                                // under its parent.
                                objCurPubFldr.PublicFolders[strFolderID] = this;
                                AddChildFolderForPublicFolder(strParentNodeId, strFolderID);
                            }
                            else
                            {
                                if (EdbMailbox.hshMailbox.Contains(strMailboxId))
                                {
                                    EdbMailbox objCurMbx = (EdbMailbox)EdbMailbox.hshMailbox[strMailboxId];
                                    if (objCurMbx.MailBoxFolders.ContainsKey(strFolderID))
                                    {
                                        EdbFolder objCurData = (EdbFolder)objCurMbx.MailBoxFolders[strFolderID];
                                        alistSubFolderIds.AddRange(objCurData.alistSubFolderIds);
                                        objCurMbx.MailBoxFolders.Remove(strFolderID);
                                    }
                                    // Must come before AddChildFolder, which reads the child back
                                    // from MailBoxFolders to test its name.
                                    objCurMbx.MailBoxFolders[strFolderID] = this;
                                    AddChildFolder(strMailboxId, strParentNodeId, strFolderID);
                                }
                                else
                                {
                                    // The folder is not stored in any map on this path, yet the
                                    // method still returns true.
                                    EdbEngine.m_objLogFile.Error("Mailbox ID " + strMailboxId + " not found for folder " + strFolderName);
                                }
                            }
                        }
                        else
                        {
                            throw new EdbException(EdbError.FOLDER_ID_NOT_FOUND, "Could not find ID for Folder : " + strFolderName);
                        }
                        blRetVal = true;

                    }
                    catch (EdbException exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    return blRetVal;

                }
                /// <summary>
                /// Returns the folder content data table...this method is to be called if the folder is a non dummy folder object
                /// </summary>
                /// <returns>Folder content table, the complete items in the folder</returns>
                public DataTable GetFolderItems()
                {
                    // Stays null on any failure. The finally block copies it into m_dtabItems, so
                    // a failed call also drops any table loaded earlier.
                    DataTable dtabFldrItems = null;
                    try
                    {
                        string strSPHeaderTableName = "";
                        // Makes this folder's mailbox id visible to the table reader for the
                        // duration of the read; it is removed again afterwards.
                        FolderIdToMailboxMap[strFolderID] = m_strMailboxId;
                        // With 32K pages the header table is per mailbox, or per folder during a
                        // public scan, and is named MsgHeader- plus the formatted id; otherwise
                        // GetFolderTableName derives the name from the folder id.
                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                        {
                            if (EdbEngine.isPublicFolderScan)
                            {
                                strSPHeaderTableName = "MsgHeader-" + EdbMailbox.GetFormattedId(strFolderID);
                            }
                            else
                            {
                                strSPHeaderTableName = "MsgHeader-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }

                        }
                        else
                        {
                            strSPHeaderTableName = GetFolderTableName();
                        }
                        EdbEngine.m_objLogFile.Debug("Converted Folder " + strSPHeaderTableName);
                        // The table name maps to a page number, and the page number maps to the
                        // EdbTable object. An unknown name throws and the result is null, while an
                        // unknown page number just leaves the result null.
                        if (EdbTable.m_hshTabNameMap.ContainsKey(strSPHeaderTableName))
                        {
                            int intPageNo = (int)EdbTable.m_hshTabNameMap[strSPHeaderTableName];
                            if (EdbTable.m_hshEDBTable.ContainsKey(intPageNo))
                            {
                                EdbTable objViewTable = (EdbTable)EdbTable.m_hshEDBTable[intPageNo];
                                // Advance scan reads the leaf pages by table name through
                                // EdbEngine; otherwise the table object reads itself, with true as
                                // its argument.
                                if(EdbEngine.g_bIsAdvanceScan)
                                    EdbEngine.ReadTableLeafPages(objViewTable.m_strTableName);
                                else
                                objViewTable.ReadTable(true);
                                // The result is taken from hshFidDatatableMap under this folder's
                                // id; if the read added nothing under that id, the result stays
                                // null.
                                if (hshFidDatatableMap.ContainsKey(strFolderID))
                                {
                                    dtabFldrItems = (DataTable)hshFidDatatableMap[strFolderID];
                                }
                            }
                        }
                        else
                        {
                            throw new EdbException(EdbError.FOLDER_VIEW_TABLE_NOT_FOUND, "Could not find view table : " + strSPHeaderTableName + "for table name " + strFolderName);
                        }
                        FolderIdToMailboxMap.Remove(strFolderID);
                        // Clears the entries for every folder, not just this one, so each call
                        // starts from an empty map.
                        hshFidDatatableMap.Clear();
                    }
                    catch (EdbException exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    finally
                    {
                        m_dtabItems = dtabFldrItems;
                    }
                    return dtabFldrItems;
                }

                /// <summary>
                /// Forwards an item count to subscribers of PopulateItemCount; with no handler
                /// attached the call does nothing.
                /// </summary>
                private void f_objViewTable_PopulateItems(int count)
                {
                    if (this.PopulateItemCount != null)
                    {
                        this.PopulateItemCount(count);
                    }

                }

                /// <summary>
                /// Builds a table name from a 16-character hex folder id: the first two characters
                /// become a lowercase hex number, characters 2 and 3 are dropped, and the last
                /// twelve become uppercase hex without leading zeros. Example: 2C00000000000F3C
                /// gives 2c and F3C, so the name is 2c-F3C. Any other length, or a non-hex
                /// character, is logged and yields an empty string.
                /// </summary>
                private string GetFolderTableName()
                {
                    string strTableName = "";
                    string strPart1 = "";
                    string strPart2 = "";
                    try
                    {
                        if (strFolderID.Length == 16)
                        {
                            strPart1 = strFolderID.Substring(0, 2);
                            EdbEngine.m_objLogFile.Error("Name " + strFolderID);
                            // Parsing to UInt64 and formatting with X strips leading zeros; twelve
                            // hex digits always fit in 64 bits.
                            UInt64 intPart2 = UInt64.Parse(strFolderID.Substring(4, strFolderID.Length - 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                            EdbEngine.m_objLogFile.Error("stage 1");
                            strPart2 = intPart2.ToString("X");
                            intPart2 = UInt64.Parse(strPart1, System.Globalization.NumberStyles.AllowHexSpecifier);
                            EdbEngine.m_objLogFile.Error("stage 2");
                            strPart1 = intPart2.ToString("X");

                            strPart1 = strPart1.ToLower();
                            // strTableName is set only here, so an exception anywhere above leaves
                            // it empty.
                            strTableName = strPart1 + "-" + strPart2;
                            EdbEngine.m_objLogFile.Error("Final " + strTableName);
                        }
                        else
                        {
                            throw new EdbException(EdbError.FOLDER_ID_INVALID, "Folder ID string length size not 16.");
                        }
                    }
                    catch (EdbException exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    return strTableName;
                }

                /// <summary>
                /// Links a child to a parent through the shared hshAllFolderList. If the parent id
                /// is a mailbox id, the child is attached to that mailbox only when it is named Top
                /// of Information Store; if the parent is a known folder, the child id is added
                /// once; otherwise a placeholder named Dummy plus the parent id is stored holding
                /// the child.
                /// </summary>
                private bool AddChildFolder(string p_strParentFolderId, string p_strChildFolderId)
                {
                    bool blRetVal = false;
                    EdbFolder objEdbFolder = null;
                    try
                    {
                        // An empty parent id cannot be linked, so an EdbException is thrown,
                        // logged with its error code, and false is returned; the other two linking
                        // methods do the same.
                        if (p_strParentFolderId == "")
                        {
                            throw new EdbException(EdbError.MAIL_BOX_NOT_FOUND, "Parent folder Id could not be found");
                        }
                        if (EdbMailbox.hshMailbox.ContainsKey(p_strParentFolderId))
                        {
                            EdbMailbox objEdbMailBox = (EdbMailbox)EdbMailbox.hshMailbox[p_strParentFolderId];
                            // The child must already be in hshAllFolderList; if it is not, the
                            // cast gives null, reading its name throws, and that is logged at
                            // debug level with false returned.
                            EdbFolder objChildFolder = (EdbFolder)EdbFolder.hshAllFolderList[p_strChildFolderId];
                            if (objChildFolder.m_strFolderName == "Top of Information Store")
                            {
                                if (!objEdbMailBox.alistSubFolderIds.Contains(p_strChildFolderId))
                                {
                                    objEdbMailBox.alistSubFolderIds.Add(p_strChildFolderId);
                                }
                            }
                        }
                        else if (EdbFolder.hshAllFolderList.ContainsKey(p_strParentFolderId))
                        {
                            objEdbFolder = (EdbFolder)EdbFolder.hshAllFolderList[p_strParentFolderId];
                            if (!objEdbFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            }
                        }
                        else
                        {
                            objEdbFolder = new EdbFolder(true);
                            objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            EdbFolder.hshAllFolderList[p_strParentFolderId] = objEdbFolder;
                        }
                        blRetVal = true;
                    }
                    catch (EdbException exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Debug(exp.Message);
                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                    }
                    return blRetVal;
                }


                /// <summary>
                /// Public-scan counterpart of AddChildFolder that keeps the tree inside the
                /// PublicFolders map of the root stored at key 0 of hshEDBPublicFolder.
                /// </summary>
                private bool AddChildFolderForPublicFolder(string p_strParentFolderId, string p_strChildFolderId)
                {
                    bool blRetVal = false;
                    EdbFolder objEdbFolder = null;
                    try
                    {
                        if (p_strParentFolderId == "")
                        {
                            throw new EdbException(EdbError.MAIL_BOX_NOT_FOUND, "Parent folder Id could not be found");
                        }
                        EDBPublicFolder objEdbPublicFolder = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
                        // These two fixed child ids go straight onto the root's own child list,
                        // whatever their parent id is; this branch appends without checking
                        // whether the id is already listed.
                        if (p_strChildFolderId == "0100000000000006" || p_strChildFolderId == "0100000000000009")
                        {
                            objEdbPublicFolder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else if (objEdbPublicFolder.PublicFolders.ContainsKey(p_strParentFolderId))
                        {
                            objEdbFolder = (EdbFolder)objEdbPublicFolder.PublicFolders[p_strParentFolderId];
                            if (!objEdbFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            }
                        }
                        else
                        {
                            // Placeholder parent; when SetFields later meets the real parent, it
                            // copies this child list and replaces the placeholder.
                            objEdbFolder = new EdbFolder(true);
                            objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            objEdbPublicFolder.PublicFolders[p_strParentFolderId] = objEdbFolder;
                        }
                        blRetVal = true;
                    }
                    catch (EdbException exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Debug(exp.Message);
                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                    }
                    return blRetVal;
                }

                /// <summary>
                /// Mailbox-scan linking called from SetFields; all lookups happen inside the
                /// MailBoxFolders map of the given mailbox.
                /// </summary>
                private bool AddChildFolder(string p_strMailboxId, string p_strParentFolderId, string p_strChildFolderId)
                {
                    bool blRetVal = false;
                    EdbFolder objEdbFolder = null;
                    try
                    {
                        if (p_strParentFolderId == "")
                        {
                            throw new EdbException(EdbError.MAIL_BOX_NOT_FOUND, "Parent folder Id could not be found");
                        }
                        if (EdbMailbox.hshMailbox.ContainsKey(p_strMailboxId))
                        {
                            EdbMailbox objEdbMailBox = (EdbMailbox)EdbMailbox.hshMailbox[p_strMailboxId];
                            // SetFields stores the child just before this call, so the lookup
                            // finds it; a child whose name was never set makes the Contains call
                            // throw, which is logged at debug level.
                            EdbFolder objChildFolder = (EdbFolder)objEdbMailBox.MailBoxFolders[p_strChildFolderId];
                            EdbEngine.m_objLogFile.Error("Folder name " + objChildFolder.m_strFolderName);
                            // A folder with either of these names becomes a direct child of the
                            // mailbox itself instead of being linked under its parent id.
                            if (objChildFolder.m_strFolderName == "Top of Information Store" || objChildFolder.m_strFolderName.Contains("Oberste Ebene des Informationsspeichers"))
                            {
                                if (!objEdbMailBox.alistSubFolderIds.Contains(p_strChildFolderId))
                                {
                                    objEdbMailBox.alistSubFolderIds.Add(p_strChildFolderId);
                                }
                            }
                            else if (objEdbMailBox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                            {
                                objEdbFolder = (EdbFolder)objEdbMailBox.MailBoxFolders[p_strParentFolderId];
                                if (!objEdbFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                                {
                                    objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                                }
                            }
                            else
                            {
                                // Placeholder for a parent not seen yet; SetFields merges its
                                // child ids into the real folder when that folder arrives.
                                objEdbFolder = new EdbFolder(true);
                                objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                                objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                                objEdbMailBox.MailBoxFolders[p_strParentFolderId] = objEdbFolder;
                            }
                        }
                        // Also reached when the mailbox id is unknown, so true is returned even
                        // though nothing was linked.
                        blRetVal = true;
                    }
                    catch (EdbException exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Debug(exp.Message);
                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                    }
                    return blRetVal;
                }

                #endregion METHODS

            }
        }
    }
}
