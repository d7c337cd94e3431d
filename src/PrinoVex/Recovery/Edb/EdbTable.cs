/*
 * Decodes the tables of a page-based database file and turns their rows into mailbox, folder,
 * message, attachment and other item objects. Reading the MSysObjects catalog with ReadTable(true)
 * fills the static maps m_hshEDBTable and m_hshTabNameMap with table definitions, columns and root
 * pages, and every other table needs these before its rows can be decoded. Rows come from a full
 * walk of leaf pages or from a key lookup through FindRecord; GetTableRecord splits each row into
 * fixed, variable and tagged values and hands a column-name dictionary to CreatePublicObject. All
 * page reads share the static m_objEdbBinReader, and EdbFileHeader.m_intPageSize picks the record
 * layout.
 */
#region "System NameSpaces"

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Oyster.Math;

#endregion

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// One instance holds the definition of a single catalog table: its id, name, root pages and
    /// column collections. The same class also carries the reading code, so a table decodes its own
    /// rows with the columns registered on it, or on its template table.
    /// </summary>
    class EdbTable
    {
        #region "Member Variables"

        /// <summary>
        /// Set from the first variable-length value of a table record in MSysObjects. The reading
        /// code compares it with "MSysObjects", "Msg", "1-23", "1-24" and "1-A", and with the
        /// prefixes "Body-" and "Folders-", to choose both how rows are read and which objects
        /// CreatePublicObject builds.
        /// </summary>
        internal string m_strTableName;
        /// <summary>
        /// Third variable-length value of the table's catalog record, if present. When it is set,
        /// GetTableRecord looks the name up in m_hshTabNameMap and decodes rows with the template
        /// table's columns, then adds this table's own columns from out-of-order tagged values.
        /// </summary>
        internal string m_strTemplateTabName;
        /// <summary>
        /// Object id from the first fixed column of the catalog record; it is the key of this table
        /// in m_hshEDBTable and the value stored for its name in m_hshTabNameMap.
        /// </summary>
        internal int m_i32TableId;
        /// <summary>
        /// Incremented once for every column record added to this table, including duplicates of an
        /// id; GetTableRecord uses it to size the per-row value array.
        /// </summary>
        internal int m_intColCnt;
        internal int m_i32BitColCnt;
        /// <summary>
        /// Count of column records whose id falls between 128 and 255, the range treated as
        /// variable-length.
        /// </summary>
        internal int m_i32VarColCnt;
        /// <summary>
        /// Count of tagged columns (ids 256 to 65535) that were added without a duplicate-key
        /// failure.
        /// </summary>
        internal int m_i32TagColCnt;
        /// <summary>
        /// Taken from the fourth fixed column of a type-1 catalog record; TraverseBTree and
        /// SearchLeafPage start from this page to reach the table's data.
        /// </summary>
        internal int m_i32RootPgNo;
        /// <summary>
        /// Taken from the fourth fixed column of a type-4 catalog record; GatherLongValueData
        /// searches this tree for values that do not fit inside a row.
        /// </summary>
        internal int m_i32LongValueRoot;
        /// <summary>
        /// Column objects in the order their catalog records were read; every column record is
        /// appended here, even when its id was seen before.
        /// </summary>
        internal ArrayList m_arlColumns;
        internal ArrayList m_arlVarColumns;
        /// <summary>
        /// Distinct column ids kept sorted ascending after each insert. GetTableRecord walks
        /// columns in this order, because fixed values lie in the row in ascending id order and the
        /// reader only moves forward.
        /// </summary>
        internal ArrayList m_arlColIdx;
        /// <summary>
        /// Distinct variable column ids, sorted ascending; GetVariableColumnValues pairs the i-th
        /// length in a row's offset array with the i-th id in this list.
        /// </summary>
        internal ArrayList m_arlVarColIdx;
        /// <summary>
        /// Every column of the table keyed by its boxed int id; a later record with the same id
        /// replaces the earlier object.
        /// </summary>
        internal Hashtable m_hshAllColumns;
        internal Hashtable m_hshVarColumns;
        /// <summary>
        /// Tagged columns keyed by id. Hashtable.Add throws on a repeated id, and
        /// GetMSysObjectRecord then stops and returns false for that record.
        /// </summary>
        internal Hashtable m_hshTaggedColumns;
        internal Hashtable m_hshLongValLeafPages;

        //This will hold all Leaf Page info.
        internal ArrayList m_arlPages;

        /// <summary>
        /// One reader shared by every table instance. Init and the first FindRecord overload
        /// replace it with a newly opened stream, so whichever of them ran last decides which file
        /// handle all later page reads use.
        /// </summary>
        internal static BinaryReader m_objEdbBinReader;

        /// <summary>
        /// Set by FindRecord for the length of one lookup and reset to null in its finally block.
        /// CreatePublicObject copies its partial flag, sender name and subject into new messages,
        /// and GetTaggedColumnValues reads the partial flag before fetching long values for "1-23"
        /// and "1-24".
        /// </summary>
        internal MsgParam m_objParam;

        private int m_intItemCount;
        /// <summary>
        /// Flag byte of the tagged value most recently split in GetTaggedColumnValues.
        /// GetColumnValue reads it for uncompressed long binary data, so it only describes the
        /// right value when that decode follows the split of the same value.
        /// </summary>
        private int m_iColumnFlagId;		
        //This will hold all table entries which are read from MSysObjects
        internal static Hashtable m_hshEDBTable = new Hashtable();

        //This will hold all table name with mapping to their id which are read from MSysObjects
        internal static Hashtable m_hshTabNameMap = new Hashtable();

        public delegate void PopulateFolderItems(int count);
        public event PopulateFolderItems PopulateItems;
        #endregion

        #region "Methods"

        #region "Ctor-Init"

        /// <summary>
        /// Leaves the column collections null; GetMSysObjectRecord creates them when it registers a
        /// table. Every construction also calls log4net's XmlConfigurator.Configure, which loads
        /// the logging setup from the application configuration again.
        /// </summary>
        internal EdbTable()
        {
            m_strTableName = null;
            m_strTemplateTabName = null;
            m_i32TableId = 0;
            m_intColCnt = 0;
            m_i32BitColCnt = 0;
            m_i32VarColCnt = 0;
            m_i32TagColCnt = 0;
            m_arlColumns = null;
            m_arlVarColumns = null;
            m_hshLongValLeafPages = new Hashtable();
            m_arlPages = null;
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Stores the leaf page list and opens a fresh read-only FileStream on
        /// EdbEngine.m_strEdbPath with FileShare.Read, assigning it to the static reader used by
        /// all tables. If opening fails, the exception is swallowed, the static reader keeps its
        /// previous value and the method returns false.
        /// </summary>
        internal Boolean Init(ArrayList p_objLeafPgLst)
        {
            Boolean blnIsInitialized = false;

            try
            {
                m_arlPages = p_objLeafPgLst;

                m_objEdbBinReader = new BinaryReader(new FileStream(EdbEngine.m_strEdbPath,FileMode.Open,FileAccess.Read,FileShare.Read));

                blnIsInitialized = true;
            }
            catch (Exception)
            {

            }
            return blnIsInitialized;
        }

        /// <summary>
        /// Decides what kind of item a decoded row describes and builds it. A routing key comes
        /// from the table name and, for "Body-" tables, from column L3705; "Msg" rows are split
        /// again by the message class in p_strType. Most built objects are stored in static maps
        /// keyed by a record id read from the row; rows of unknown tables are matched to a folder
        /// through column Q6748 and registered with AddItemToGlobalHash. Any exception is logged
        /// and ends the method.
        /// </summary>
        private Boolean CreatePublicObject(ref EdbTable p_objTable, ref Dictionary<string, ArrayList> p_dictColVal, 
            ref string p_strType)
        {
            Boolean blnIsPopulated = false;
            EdbMailbox objMailbox = null;
            EdbFolder objEdbFolder = null;
            EdbMessage objMessage = null;
            EdbAttachment objAttachment = null;
            EdbContact objContact = null;
            EdbCalendar objCalendar = null;
            EdbJournal objEdbJournal = null;
            EdbNote objEdbNote = null; 
            EdbTask objEdbTask = null;
            string strRecordID = "";
            string strMsgKey = "";
            try
            {
                // The routing key defaults to the table name; tables starting with "Folders-"
                // share the key "Folders", and "Body-" tables are resolved below.
                string key = p_objTable.m_strTableName;
                //Checked for folder also.
                if (p_objTable.m_strTableName.StartsWith("Folders-"))
                {
                    key = "Folders";
                }
                else if(p_objTable.m_strTableName.StartsWith("Body-"))
                {
                    // The first value of L3705 chooses the key. For example a value of "1" gives
                    // "2k10_Attach" only when the page size is EXCHANGE2010_32K; "5" gives
                    // "2k10_Attach_Embedded" at any page size; anything else, including "1" at
                    // another page size, falls back to "Msg", as does a row without the column.
                    if (p_dictColVal.ContainsKey("L3705"))
                    {
                        EdbEngine.m_objLogFile.Debug( "L3705 present");
                        ArrayList objTagValue = (ArrayList)p_dictColVal["L3705"];
                        EdbEngine.m_objLogFile.Debug("L3705 Value " + objTagValue[0]);
                        if (objTagValue[0] != null && objTagValue[0].ToString() == "1" &&
                            EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                        {
                            key = "2k10_Attach";
                        }
						else if (objTagValue[0] != null && objTagValue[0].ToString() == "5")
                        {
                            key = "2k10_Attach_Embedded";
                        }
                        else
                        {
                            key = "Msg";
                        }
                        EdbEngine.m_objLogFile.Debug("key " + key);
                    }
                    else
                    {
                        EdbEngine.m_objLogFile.Debug("L3705 not present");
                        key = "Msg";
                    }

                }

                EdbEngine.m_objLogFile.Debug("L3705 not present");
                EdbEngine.m_objLogFile.Debug("key " + key);

                // Keys "Mailbox" and "Folders" fill a new object with SetFields; "Msg" dispatches
                // on the message class; "1-23", "1-24", "1-A" and the two "2k10" keys build
                // attachments; any other key is treated as an item inside a folder.
                switch (key)
                {
                    case "Mailbox":
                         objMailbox = new EdbMailbox();
                         objMailbox.SetFields(ref p_dictColVal);
                        break;

                    case "Folders":
                        objEdbFolder = new EdbFolder(false);
                        objEdbFolder.SetFields(ref p_dictColVal);
                        break;

                    // p_strType is the message class handed down from the caller. Exact classes
                    // are matched first; the default branch then matches by substring so that
                    // derived classes end up with the same handler.
                    case   "Msg":
                        EdbEngine.m_objLogFile.Debug("Inner key : " + p_strType);
                        switch (p_strType)
                        {
                            case "IPM.Note":

                                objMessage = new EdbMessage();

                                // m_objParam is only set during a FindRecord call, so these preset
                                // values reach a message only when the row was found through that
                                // lookup; SetMessageTableFields runs after this and receives the
                                // object with these fields already set.
                                if (this.m_objParam != null)
                                {
                                    objMessage.IsPartial = this.m_objParam.boolIsPartial;
                                    objMessage.From = new EdbRecipient();
                                    objMessage.From.strName = this.m_objParam.strFrom;
                                    objMessage.strSubject = this.m_objParam.strSubject;

                                }

                                if (p_dictColVal != null)
                                {
                                    // SetMessageTableFields also returns strMsgKey, which is the
                                    // value stored in the message map below when the row goes the
                                    // key route rather than the object route.
                                    objMessage.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgKey);
                                    if (p_dictColVal.ContainsKey("N67b0"))
                                    {
                                        // N67b0 holds the record id used as the key of the message
                                        // map; only its first value is used.
                                        ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                        strRecordID = objMsgID[0].ToString();
                                        int value = 0;
                                        // value starts at 0 and is replaced by GetRecoveryMode of
                                        // an existing entry for the same id. The string key is
                                        // stored only when the id is non-empty and value is 0;
                                        // otherwise the EdbMessage object replaces the entry. For
                                        // example, an id already holding an EdbMessage gives
                                        // RECOVER_AS_EDB_MESSAGE_OBJ, so the new object overwrites
                                        // it unless that enum value is 0.
                                        if (EdbMessage.m_hshMessageMap.ContainsKey(strRecordID))
                                        {
                                            value = GetRecoveryMode(EdbMessage.m_hshMessageMap[strRecordID]);
                                        }
                                        if (strRecordID != "" && value == 0)
                                        {
                                            EdbMessage.m_hshMessageMap[strRecordID] = strMsgKey;
                                        }
                                        else
                                        {
                                            EdbMessage.m_hshMessageMap[strRecordID] = objMessage;
                                        }
                                    }
                                }
                                break;
                            // Contacts use the 2010 field reader only at the EXCHANGE2010_32K page
                            // size; every other size uses SetMessageTableFields. A non-empty N67b0
                            // id stores the object in EdbContact.m_hshContactMap, replacing an
                            // earlier entry with the same id.
                            case "IPM.Contact":
                                objContact = new EdbContact();
                                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                    objContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                else
                                    objContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);

                                if (p_dictColVal.ContainsKey("N67b0"))
                                {
                                    ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                    strRecordID = objMsgID[0].ToString();
                                    if (strRecordID != "")
                                    {
                                        EdbContact.m_hshContactMap[strRecordID] = objContact;
                                    }
                                }
                                break;
                            // Calendar items have three readers: EXCHANGE2003, EXCHANGE2007, and
                            // the 2010 reader for every other page size. A non-empty N67b0 id
                            // stores the object in EdbCalendar.m_hshCalendarMap.
                            case "IPM.Appointment":
                                objCalendar = new EdbCalendar();
                                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                    objCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                else if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                    objCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                else
                                    objCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                if (p_dictColVal.ContainsKey("N67b0"))
                                {
                                    ArrayList objID = (ArrayList)p_dictColVal["N67b0"];
                                    strRecordID = objID[0].ToString();
                                    if (strRecordID != "")
                                    {
                                        EdbCalendar.m_hshCalendarMap[strRecordID] = objCalendar;
                                    }
                                }
                                break;
                            // Journal entries use SetMessageTableFields for EXCHANGE2003 and
                            // EXCHANGE2007 and the 2010 reader for every other page size; the same
                            // three-way test is used for sticky notes below.
                            case "IPM.Journal":
                                objEdbJournal = new EdbJournal();
                                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003 || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                    objEdbJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                else
                                    objEdbJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);


                                if (p_dictColVal.ContainsKey("N67b0"))
                                {
                                    ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                    strRecordID = objMsgID[0].ToString();
                                    if (strRecordID != "")
                                    {
                                        EdbJournal.m_hshJournalMap[strRecordID] = objEdbJournal;
                                    }
                                }
                                break;
                            // Tasks follow the contact rule: the 2010 reader only at
                            // EXCHANGE2010_32K. Results go to EdbTask.m_hshTaskMap under a
                            // non-empty N67b0 id.
                            case "IPM.Task":
                                objEdbTask = new EdbTask();
                                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                    objEdbTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                else
                                    objEdbTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);

                                if (p_dictColVal.ContainsKey("N67b0"))
                                {
                                    ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                    strRecordID = objMsgID[0].ToString();
                                    if (strRecordID != "")
                                    {
                                        EdbTask.m_hshTaskMap[strRecordID] = objEdbTask;
                                    }
                                }
                                break;
                            // Sticky notes are stored in EdbNote.f_hshNoteMap under a non-empty
                            // N67b0 id.
                            case "IPM.StickyNote":
                                objEdbNote = new EdbNote();
                                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003 || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                    objEdbNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                else
                                    objEdbNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                if (p_dictColVal.ContainsKey("N67b0"))
                                {
                                    ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                    strRecordID = objMsgID[0].ToString();
                                    if (strRecordID != "")
                                    {
                                        EdbNote.f_hshNoteMap[strRecordID] = objEdbNote;
                                    }
                                }
                                break;
                            // Classes with no exact match are tested by substring in a fixed
                            // order: ".Note", ".StickyNote", ".Task", ".Journal", ".Appointment",
                            // ".Contact". For example "IPM.Contact.Custom" fails the first five
                            // tests and becomes a contact, while "IPM.Schedule.Meeting.Request"
                            // matches none and is built as a plain message by the final branch.
                            default:
                                if (p_strType.Contains(".Note"))
                                {
                                    objMessage = new EdbMessage();

                                    if (this.m_objParam != null)
                                    {
                                        objMessage.IsPartial = this.m_objParam.boolIsPartial;
                                        objMessage.From = new EdbRecipient();
                                        objMessage.From.strName = this.m_objParam.strFrom;
                                        objMessage.strSubject = this.m_objParam.strSubject;

                                    }
                                    if (p_dictColVal != null)
                                    {
                                        objMessage.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgKey);
                                        if (p_dictColVal.ContainsKey("N67b0"))
                                        {
                                            ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                            strRecordID = objMsgID[0].ToString();
                                            int value = 0;
                                            if (EdbMessage.m_hshMessageMap.ContainsKey(strRecordID))
                                            {
                                                value = GetRecoveryMode(EdbMessage.m_hshMessageMap[strRecordID]);
                                            }
                                            if (strRecordID != "" && value == 0)
                                            {
                                                EdbMessage.m_hshMessageMap[strRecordID] = strMsgKey;
                                            }
                                            else
                                            {
                                                EdbMessage.m_hshMessageMap[strRecordID] = objMessage;
                                            }
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".StickyNote"))
                                {
                                    objEdbNote = new EdbNote();
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003 || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        objEdbNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objEdbNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (p_dictColVal.ContainsKey("N67b0"))
                                    {
                                        ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                        strRecordID = objMsgID[0].ToString();
                                        if (strRecordID != "")
                                        {
                                            EdbNote.f_hshNoteMap[strRecordID] = objEdbNote;
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".Task"))
                                {
                                    objEdbTask = new EdbTask();
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                        objEdbTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objEdbTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (p_dictColVal.ContainsKey("N67b0"))
                                    {
                                        ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                        strRecordID = objMsgID[0].ToString();
                                        if (strRecordID != "")
                                        {
                                            EdbTask.m_hshTaskMap[strRecordID] = objEdbTask;
                                        }
                                    }

                                }
                                else if (p_strType.Contains(".Journal"))
                                {
                                    objEdbJournal = new EdbJournal();
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003 || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        objEdbJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objEdbJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (p_dictColVal.ContainsKey("N67b0"))
                                    {
                                        ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                        strRecordID = objMsgID[0].ToString();
                                        if (strRecordID != "")
                                        {
                                            EdbJournal.m_hshJournalMap[strRecordID] = objEdbJournal;
                                        }
                                    }

                                }
                                else if (p_strType.Contains(".Appointment"))
                                {
                                    objCalendar = new EdbCalendar();
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                        objCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        objCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (p_dictColVal.ContainsKey("N67b0"))
                                    {
                                        ArrayList objID = (ArrayList)p_dictColVal["N67b0"];
                                        strRecordID = objID[0].ToString();
                                        if (strRecordID != "")
                                        {
                                            EdbCalendar.m_hshCalendarMap[strRecordID] = objCalendar;
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".Contact"))
                                {
                                    objContact = new EdbContact();
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                        objContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (p_dictColVal.ContainsKey("N67b0"))
                                    {
                                        ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                        strRecordID = objMsgID[0].ToString();
                                        if (strRecordID != "")
                                        {
                                            EdbContact.m_hshContactMap[strRecordID] = objContact;
                                        }
                                    }
                                }
                                else
                                {//default
                                    // Any class that matches no substring is treated like
                                    // IPM.Note, including the preset fields from m_objParam and
                                    // the same message-map rule.
                                    objMessage = new EdbMessage();
                                    if (this.m_objParam != null)
                                    {
                                        objMessage.IsPartial = this.m_objParam.boolIsPartial;
                                        objMessage.From = new EdbRecipient();
                                        objMessage.From.strName = this.m_objParam.strFrom;
                                        objMessage.strSubject = this.m_objParam.strSubject;

                                    }
                                    if (p_dictColVal != null)
                                    {
                                        objMessage.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgKey);
                                        if (p_dictColVal.ContainsKey("N67b0"))
                                        {
                                            ArrayList objMsgID = (ArrayList)p_dictColVal["N67b0"];
                                            strRecordID = objMsgID[0].ToString();
                                            int value = 0;
                                            if (EdbMessage.m_hshMessageMap.ContainsKey(strRecordID))
                                            {
                                                value = GetRecoveryMode(EdbMessage.m_hshMessageMap[strRecordID]);
                                            }
                                            if (strRecordID != "" && value == 0)
                                            {
                                                EdbMessage.m_hshMessageMap[strRecordID] = strMsgKey;
                                            }
                                            else
                                            {
                                                EdbMessage.m_hshMessageMap[strRecordID] = objMessage;
                                            }
                                        }
                                    }
                                }
                                break;
                        }

                        break;

                    // Attachment rows of the "1-23", "1-24" and "1-A" tables use SetFields and are
                    // stored in EdbAttachment.m_hshAttachmentMap under the first value of Q3f88,
                    // when that value is present and non-empty.
                    case "1-23":
                        objAttachment = new EdbAttachment();
                        objAttachment.SetFields(ref p_dictColVal);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList objAttchmentId = (ArrayList)p_dictColVal["Q3f88"];
                            if (objAttchmentId != null && objAttchmentId[0] != null)
                            {
                                strRecordID = objAttchmentId[0].ToString();
                                if (strRecordID != "")
                                {
                                    EdbAttachment.m_hshAttachmentMap[strRecordID] = objAttachment;
                                }
                            }
                        }

                        break;
                    // Attachments that came from a "Body-" row use SetFields_2010, which also gets
                    // the table, and are keyed by the first value of Q674a instead; both outcomes
                    // are logged at Error level.
                    case "2k10_Attach":
                        objAttachment = new EdbAttachment();
                        objAttachment.SetFields_2010(ref p_dictColVal, p_objTable);

                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList objAttchmentId = (ArrayList)p_dictColVal["Q674a"];
                            if (objAttchmentId != null && objAttchmentId[0] != null)
                            {
                                strRecordID = objAttchmentId[0].ToString();
                                if (strRecordID != "")
                                {
                                    EdbAttachment.m_hshAttachmentMap[strRecordID] = objAttachment;
                                    EdbEngine.m_objLogFile.Error("Attachment added " + objAttachment.m_strAttachmentFileName);
                                }
                                else
                                {
                                    EdbEngine.m_objLogFile.Error("Q674a is empty");
                                }
                            }
                        }

                        break;
                    // Embedded attachments get the IsEmbedded flag before SetFields_2010 and are
                    // not added to the attachment map in this method.
                    case "2k10_Attach_Embedded":
                        objAttachment = new EdbAttachment();
                        objAttachment.IsEmbedded = true;
                        objAttachment.SetFields_2010(ref p_dictColVal, p_objTable);
                        break;
                    case "1-A":
                        objAttachment = new EdbAttachment();
                        objAttachment.SetFields(ref p_dictColVal);

                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList objAttchmentId = (ArrayList)p_dictColVal["Q3f88"];
                            if (objAttchmentId != null && objAttchmentId[0] != null)
                            {
                                strRecordID = objAttchmentId[0].ToString();
                                if (strRecordID != "")
                                {
                                    EdbAttachment.m_hshAttachmentMap[strRecordID] = objAttachment;
                                }
                            }
                        }

                        break;
                    case "1-24":
                        objAttachment = new EdbAttachment();
                        objAttachment.SetFields(ref p_dictColVal);

                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList objAttchmentId = (ArrayList)p_dictColVal["Q3f88"];
                            if (objAttchmentId != null && objAttchmentId[0] != null)
                            {
                                strRecordID = objAttchmentId[0].ToString();
                                if (strRecordID != "")
                                {
                                    EdbAttachment.m_hshAttachmentMap[strRecordID] = objAttachment;
                                }
                            }
                        }
                        break;
                    // Rows of any other table are tied to a folder by the first value of Q6748. A
                    // row without that column, with an empty list, or with an id that
                    // FolderIdToMailboxMap does not contain is dropped without a log entry.
                    default:
                        if (p_dictColVal.ContainsKey("Q6748"))
                        {
                            ArrayList objFolderId = (ArrayList)p_dictColVal["Q6748"];
                            string strFolderIdKey = "";
                            if (objFolderId.Count > 0 && EdbFolder.FolderIdToMailboxMap.Contains(objFolderId[0]))
                            {
                                EdbFolder objFolder = null;
                                // During a public folder scan the folder comes from the first
                                // entry of EDBPublicFolder.hshEDBPublicFolder; otherwise the id is
                                // mapped to a mailbox key and the folder is read from that
                                // mailbox's folder collection.
                                if (EdbEngine.isPublicFolderScan)
                                {
                                    EDBPublicFolder objPublicFolder = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
                                    objFolder = (EdbFolder)objPublicFolder.PublicFolders[objFolderId[0]];
                                }
                                else if (EdbFolder.FolderIdToMailboxMap.Contains(objFolderId[0]))
                                {

                                    object strMailboxKey = EdbFolder.FolderIdToMailboxMap[objFolderId[0]];
                                    EdbMailbox objMbx = (EdbMailbox)EdbMailbox.hshMailbox[strMailboxKey];
                                    objFolder = (EdbFolder)objMbx.MailBoxFolders[objFolderId[0]];
                                }

                                // If the folder id is missing from the collection it was looked up
                                // in, objFolder stays null, this access throws, and the catch at
                                // the end of the method logs it and builds nothing.
                                if (objFolder.strContainerClass != null)
                                {
                                    EdbEngine.m_objLogFile.Debug("Container class : " + objFolder.strContainerClass);
                                    // The folder's container class picks the item type, and each
                                    // built object registers itself with AddItemToGlobalHash
                                    // instead of a record-id map. strFolderIdKey is always the
                                    // empty string here and is passed where the other branches
                                    // pass the table name, except for the EXCHANGE2007 and 2010
                                    // calendar readers, which still get the table name.
                                    switch (objFolder.strContainerClass)
                                    {
                                        case "IPF.Appointment":
                                            objCalendar = new EdbCalendar();
                                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                                objCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref strFolderIdKey);
                                            else if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                                objCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                            else
                                                objCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                            objCalendar.AddItemToGlobalHash();
                                            break;
                                        case "IPF.Contact":
                                            objContact = new EdbContact();
                                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                                objContact.SetMessageTableFields_2010(ref p_dictColVal, ref strFolderIdKey);
                                            else
                                                objContact.SetMessageTableFields(ref p_dictColVal, ref strFolderIdKey);

                                            objContact.AddItemToGlobalHash();
                                            break;
                                        case "IPF.StickyNote":
                                            objEdbNote = new EdbNote();
                                            objEdbNote.SetMessageTableFields(ref p_dictColVal, ref strFolderIdKey);
                                            objEdbNote.AddItemToGlobalHash();
                                            break;
                                        // Mail folders, unknown container classes and folders
                                        // without a container class all build a message with
                                        // SetFields rather than SetMessageTableFields.
                                        case "IPF.Note":
                                            objMessage = new EdbMessage();
                                            objMessage.SetFields(ref p_dictColVal);
                                            objMessage.AddItemToGlobalHash();
                                            break;
                                        case "IPF.Journal":
                                            objEdbJournal = new EdbJournal();
                                            objEdbJournal.SetMessageTableFields(ref p_dictColVal, ref strFolderIdKey);
                                            objEdbJournal.AddItemToGlobalHash();
                                            break;
                                        case "IPF.Task":
                                            objEdbTask = new EdbTask();
                                            objEdbTask.SetMessageTableFields(ref p_dictColVal, ref strFolderIdKey);
                                            objEdbTask.AddItemToGlobalHash();
                                            break;
                                        default:
                                            objMessage = new EdbMessage();
                                            objMessage.SetFields(ref p_dictColVal);
                                            objMessage.AddItemToGlobalHash();
                                            break;
                                    }
                                }
                                else
                                {
                                    EdbEngine.m_objLogFile.Debug("Container class found null..");
                                    objMessage = new EdbMessage();
                                    objMessage.SetFields(ref p_dictColVal);
                                    objMessage.AddItemToGlobalHash();
                                }
                            }

                        }
                        break;
                }

                   
            }
            catch (Exception exp)
            {
                // Errors end the method after logging; an object that was already put into a map
                // before the failure stays there.
                EdbEngine.m_objLogFile.Error( exp.Message);
                EdbEngine.m_objLogFile.Error( exp.StackTrace);
            }
            return blnIsPopulated;
        }

        #endregion

        #region "Miscellaneous"
        /// <summary>
        /// Splits a four-byte page tag into record offset, flags and record size. For the
        /// EXCHANGE2010_16K/32K sizes, bytes 2 and 3 give a 15-bit offset and bytes 0 and 1 a
        /// 15-bit size, and no flags. Otherwise the offset has 13 bits and the top three bits of
        /// byte 3 are the flags: tag bytes 10 00 34 62 give offset 0x0234 = 564, flags 0x60
        /// &gt;&gt; 5 = 3 and size 0x0010 = 16. A tag shorter than four bytes throws at the first
        /// access, leaving all outputs at zero and returning false.
        /// </summary>
        internal static Boolean ScanPageTag(ref Byte[] f_btTag, out Int16 f_i16RecOff, 
            out Int16 f_i16ValFlg, out Int16 f_i16Size)
        {
            Boolean blnReadStatus = false;

            f_i16RecOff = 0;
            f_i16ValFlg = 0;
            f_i16Size = 0;

            try
            {
                // In this layout the flags are not in the tag; callers take them from the top
                // three bits of the record's first UInt16 through GetPageTagFlag.
                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K)
                {
                    f_i16RecOff = (Int16)(f_btTag[3] & 0x007F);
                    f_i16RecOff = (Int16)(f_i16RecOff << 8);
                    f_i16RecOff = (Int16)(f_i16RecOff | f_btTag[2]);
                    f_i16Size = (Int16)(f_btTag[1] & 0x007F);
                    f_i16Size = (Int16)(f_i16Size << 8);
                    f_i16Size = (Int16)(f_i16Size | f_btTag[0]);

                    blnReadStatus = true;
                }
                else
                {

                    f_i16RecOff = (Int16)(f_btTag[3] & 0x001F);
                    f_i16RecOff = (Int16)(f_i16RecOff << 8);
                    f_i16RecOff = (Int16)(f_i16RecOff | f_btTag[2]);

                    f_i16ValFlg = (Int16)(f_btTag[3] & 0x00E0);
                    f_i16ValFlg = (Int16)(f_i16ValFlg >> 5);

                    f_i16Size = (Int16)f_btTag[1];
                    f_i16Size = (Int16)(f_i16Size << 8);
                    f_i16Size = (Int16)(f_i16Size | f_btTag[0]);

                    blnReadStatus = true;
                }
            }
            catch (Exception )
            {
            }

            return blnReadStatus;
        }

        /// <summary>
        /// This routine reads all Leaf Pages for the table
        /// </summary>
        /// <param name="p_objLeafPgLst">Holds Page Numbers and PageObjects</param>
        internal Boolean ReadLeafPagesForTable(ref ArrayList p_objLeafPgLst)
        {
            // Reads every record of every page number in the list. Each page is fetched through
            // the shared reader, its tags are read from the end of the page body towards the
            // start, and each record is passed to GetMSysObjectRecord when this table is the
            // catalog, or to GetTableRecord otherwise. Failures on one tag or one page are logged
            // and skipped; the method returns false only when the loop itself fails, for example
            // when the list is null.
            Boolean blnReadStatus = false;
            m_intItemCount = 0;

            try
            {
                foreach (Object obj in p_objLeafPgLst)
                {
                    Stream objPgStream = null;
                    BinaryReader objPageBinReader = null;

                    try
                    {
                        // Each list entry must be a boxed int page number; any other type throws
                        // here and the page is skipped by the catch below.
                        EdbPage objEdbPg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, (int)obj);

                        // A page reporting more than 1000 tags is skipped without being read.
                        if (objEdbPg.m_pgHead.TagMicFree > 1000)
                            continue;
                        
                        // Tag i sits at body size minus 4 * (i + 1), so starting at 8 with a
                        // counter of 1 reads tag 1 first; tag 0 is never passed on as a record
                        // here, while the key lookups read it as the page's common key.
                        Int32 pageIterator = 8; //First Tag
                        Int32 iTagMicFree = 1;

                        //Record Offset
                        Int16 i16RecOffset = 0;
                        Int16 i16TagFlg = 0;
                        Int16 i16RecSize = 0;

                        Byte[] pageTag = new Byte[4];

                        Byte[] pageBody = objEdbPg.pageBody;

                        objPgStream = new MemoryStream(pageBody);
                        objPageBinReader = new BinaryReader(objPgStream);

                        for (; iTagMicFree < objEdbPg.m_pgHead.TagMicFree; iTagMicFree++)
                        {
                            try
                            {
                                //The page tags are read backwards from the end of the page body.
                                objPageBinReader.BaseStream.Seek(EdbFileHeader.m_intPgBodySize - pageIterator, SeekOrigin.Begin);
                                pageTag = objPageBinReader.ReadBytes(4);

                                //Now Scan Here
                                if (ScanPageTag(ref pageTag, out i16RecOffset, out i16TagFlg,
                                                       out i16RecSize))
                                {
                                    // Offsets at or beyond the page size cannot lie inside the
                                    // page body, so such tags are ignored.
                                    if (i16RecOffset < EdbFileHeader.m_intPageSize)
                                    {
                                        if (this.m_strTableName == "MSysObjects")
                                        {
                                            GetMSysObjectRecord(ref objEdbPg, i16RecOffset, i16RecSize,
                                                         i16TagFlg);
                                        }
                                        else
                                        {
                                            String strType = null;

                                            GetTableRecord(ref objEdbPg, ref i16RecOffset, ref i16TagFlg,
                                                         ref i16RecSize, ref strType); 
                                            
                                        }


                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // An error on one tag is logged with the tag count and position
                                // and the loop moves on to the next tag.
                                EdbEngine.m_objLogFile.Debug(exc.Message);
                                EdbEngine.m_objLogFile.Debug(exc.StackTrace);
                                EdbEngine.m_objLogFile.Debug("REC_COUNT " + objEdbPg.m_pgHead.TagMicFree.ToString());
                                EdbEngine.m_objLogFile.Debug("REC_NO " + pageIterator.ToString());
                            }

                            pageIterator += 4;

                        }   // TagMicFree


                    }
                    catch (Exception ac)
                    {
                       // A page that fails as a whole, for example because it cannot be fetched,
                       // is logged and the next page is tried; the finally block still closes the
                       // page reader.
                       EdbEngine.m_objLogFile.Debug( ac.Message);
                        EdbEngine.m_objLogFile.Debug(ac.StackTrace);
                        continue;
                    }
                    finally
                    {
                        if (objPageBinReader != null)
                        {
                            objPageBinReader.Close();
                        }
                    }
              }

                blnReadStatus = true;
            }
            catch (Exception ex)
            {
               EdbEngine.m_objLogFile.Error( ex.Message);
                EdbEngine.m_objLogFile.Error( ex.StackTrace);
            }
            return blnReadStatus;
        }
        /// <summary>
        /// Collects the leaf pages of this table's B-tree and, for a deep read,
        /// reads the records of all of them
        /// </summary>
        /// <param name="p_blIsDeepRead">Whether the leaf pages are read as well</param>
        internal Boolean ReadTable(Boolean p_blIsDeepRead)
        {
            // Collects the table's leaf pages from its root and, when p_blIsDeepRead is true,
            // reads their records. For "Msg", "1-23", "1-24", "1-A" and every "Body-" table the
            // tree is not traversed, so the list stays null and Init stores null as m_arlPages;
            // those tables are reached by key through FindRecord. Init runs in every case, which
            // reopens the shared file reader.
            Boolean blnReadStatus = false;
            B_PlusTree btreeObj = null;
            ArrayList arlPageList = null;
         
            try
            {
                
                btreeObj = new B_PlusTree();

                m_intItemCount = 0;
                EdbEngine.m_objLogFile.Error( m_strTableName);
                // The single & is evaluated like && here, since both sides are plain bool tests
                // without side effects.
                if (m_strTableName != "Msg" && m_strTableName != "1-23" && m_strTableName != "1-24" && m_strTableName != "1-A"
                    & !m_strTableName.StartsWith("Body-"))
                {
                    arlPageList = btreeObj.TraverseBTree(m_i32RootPgNo);
                }

                Init(arlPageList);
                
                // A deep read over a null page list throws inside ReadLeafPagesForTable, which
                // logs it and returns false; ReadTable does not check that result and still
                // returns true.
                if (p_blIsDeepRead)
                    ReadLeafPagesForTable(ref arlPageList); 
                
                blnReadStatus = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error( ex.Message);
                EdbEngine.m_objLogFile.Error( ex.StackTrace);
            }
            return blnReadStatus;
        }

        /// <summary>
        /// Returns the top three bits of a 16-bit value, as used for the EXCHANGE2010_16K/32K
        /// layouts where the record starts with its flags. For example 0x8005 &amp; 0xE000 =
        /// 0x8000, shifted right by 13 gives 4.
        /// </summary>
        internal static int GetPageTagFlag(ref ushort p_ui16Tag)
        {
            ushort tag = 0;

            try
            {
                tag = (ushort)(p_ui16Tag & 0xE000);
                tag = (ushort)(tag >> 13);
            }
            catch (Exception)
            {
            }
            return tag;
        }
        /// <summary>
        ///  This routine reads the columns that will be stored in the MSysObjects,
        ///  Initializes an EdbTable object, adds columns to it and may finally 
        ///  add it to the collection.A collection of entries from MSysobject catalog
        /// </summary>
        /// <param name="p_strtPage">Holds the page</param>
        /// <param name="p_intRecOffset">Holds the starting address of Table/Column record</param>
        /// <param name="p_intSize">Holds the size of record</param>
        private Boolean GetMSysObjectRecord(ref EdbPage p_strtPage, int p_intRecOffset,
                        int p_intSize, Int16 p_i16TagFlg)
        {
            // Decodes one catalog record. Record type 1 registers or updates a table with its root
            // page, name and template name; type 2 adds a column with id, type, length, flags,
            // locale, name and default value to its table; type 4 sets a table's long-value root.
            // A column or long-value record seen before its table record creates an empty
            // placeholder table with the same id, which the later table record reuses with its
            // columns intact. Returns false for defunct records and for any failure.
            Boolean blnRecAdded = false;
            EdbTable objEdbTable = null;
            EdbColumn objEdbColumn = null;

            //Record Reading
            byte[] msObjectPgBdy = p_strtPage.pageBody;

            //Required for Physical Record Reading
            int intRecPos = 0;

            Stream objPageBodyStrm = new MemoryStream(msObjectPgBdy);
            BinaryReader objMsObjectReader = new BinaryReader(objPageBodyStrm);

            //Required For string Searching
            String strRecord = null;

            Int16 VariableSizeLength = 0;
            byte count = 0;
            byte var = 0;
            Int16 tagged = 0;

            //MSysObject Record Box
            int ObjId = 0;
            short type = 0;

            int ColId = 0;
            int ColType = 0;
            int ColLength = 0;
            UInt16[] VariableLength = null;
            int ColFlags = 0;
            int ColLocale = 0;
            Byte ColCollation = 0;
            Int16 ColCodePage = 0;
            int IdxId = 0;
            Int16 NumOfVarCols = 0;
            try
            {
                objMsObjectReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                UInt16 tag;

                // p_i16TagFlg is a by-value copy, so replacing it with the flags from the record's
                // first UInt16 affects only this call; the position is stepped back so the same
                // bytes are read again below, where masking with 0x1FFF removes the flag bits.
                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K)
                {

                    tag = objMsObjectReader.ReadUInt16();
                    p_i16TagFlg = (Int16)GetPageTagFlag(ref tag);
                    objMsObjectReader.BaseStream.Position = objMsObjectReader.BaseStream.Position - sizeof(UInt16);
                }

                // Records with flag bit 0x2 are skipped; GetTableRecord treats the same bit as a
                // defunct record.
                if ((p_i16TagFlg & 0x2) == 0x2)
                {
                    objMsObjectReader.Close();
                    return blnRecAdded;
                }

                // With the common-prefix flag the record starts with an extra two-byte prefix
                // length, which the catalog reader does not need.
                if ((p_i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                {
                    objMsObjectReader.ReadInt16();
                }

                // The low 13 bits give the length of the key that follows, and the key bytes
                // themselves are skipped.
                VariableSizeLength = objMsObjectReader.ReadInt16();
                VariableSizeLength = (Int16)(VariableSizeLength & 0x1FFF);

                objMsObjectReader.ReadBytes(VariableSizeLength);

                // count is the number of fixed columns stored in the record, and var the highest
                // variable column id present. For example var = 130 gives 130 + 1 - 128 = 3
                // variable values, for the ids 128, 129 and 130.
                count = objMsObjectReader.ReadByte();
                var = objMsObjectReader.ReadByte();
                NumOfVarCols = (Int16)(var + 1 - 128);
                // This is the distance from the count byte to the array of variable-value end
                // offsets, used for the seek further down.
                tagged = objMsObjectReader.ReadInt16();


                // intRecPos is the position of the count byte within the record: two bytes of key
                // length plus the key, or four bytes when the prefix length comes first. Adding
                // p_intRecOffset turns it into a position in the page body.
                if ((p_i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                {
                    intRecPos = 4 + VariableSizeLength;
                }
                else
                {
                    intRecPos = sizeof(Int16) + VariableSizeLength;
                }

                int ch = 0;
                ch = 1;

                // Fixed catalog columns are read in id order, one case per column; a record with
                // fewer columns stops early and leaves later values at zero. The type from column
                // 2 must be known before columns 3 to 7 can be routed, which the ascending order
                // guarantees.
                for (; ch <= count; ch++)
                {
                    switch (ch)
                    {
                        case 1:
                            ObjId = objMsObjectReader.ReadInt32();
                            strRecord = ObjId.ToString() + ",";
                            break;
                        case 2:
                            type = objMsObjectReader.ReadInt16();
                            strRecord += type.ToString() + ",";

                            // A table record for an id already present, such as a placeholder made
                            // by an earlier column record, reuses that object so its columns
                            // survive; otherwise a new table gets all its collections and is
                            // registered under its id.
                            if (type == 1)
                            {
                                //Table Entry found
                                if (m_hshEDBTable.Contains(ObjId))
                                {
                                    objEdbTable = (EdbTable)m_hshEDBTable[ObjId];
                                    objEdbTable.m_i32TableId = ObjId;
                                }
                                else
                                {
                                    objEdbTable = new EdbTable();
                                    objEdbTable.m_i32TableId = ObjId;

                                    //Create all necessary objects  
                                    objEdbTable.m_arlColumns = new ArrayList();
                                    objEdbTable.m_arlVarColumns = new ArrayList();
                                    objEdbTable.m_arlColIdx = new ArrayList();
                                    objEdbTable.m_arlVarColIdx = new ArrayList();
                                    objEdbTable.m_hshTaggedColumns = new Hashtable();
                                    objEdbTable.m_hshAllColumns = new Hashtable();
                                    objEdbTable.m_hshVarColumns = new Hashtable();

                                    m_hshEDBTable.Add(objEdbTable.m_i32TableId, objEdbTable);
                                }
                            }
                            else if (type == 2)  //Column Entry
                            {
                                // A column record only creates the column here; it is attached to
                                // its table after the variable values are read, once its name and
                                // default are known.
                                objEdbColumn = new EdbColumn();
                            }
                            break;
                        case 3:
                            ColId = objMsObjectReader.ReadInt32();
                            strRecord += ColId.ToString() + ",";

                            if (type == 2)
                            {
                                objEdbColumn.m_i32ColOrder = ColId;
                            }

                            break;
                        case 4:
                            // The fourth fixed column carries different meanings: the root page
                            // for a table, the type id for a column (mapped to a name by
                            // GetDatatype), and the long-value root for type 4.
                            ColType = objMsObjectReader.ReadInt32();
                            strRecord += ColType.ToString() + ",";
                            if (type == 1)
                            {
                                objEdbTable.m_i32RootPgNo = ColType;
                            }
                            else if (type == 2)
                            {
                                objEdbColumn.m_strColType = GetDatatype(ColType);
                                objEdbColumn.m_intTypeId = ColType;
                            }

                            break;
                        case 5:
                            ColLength = objMsObjectReader.ReadInt32();
                            strRecord += ColLength.ToString() + ",";
                            if (type == 2)
                            {
                                objEdbColumn.m_i32Length = ColLength;

                            }
                            break;
                        case 6:
                            ColFlags = objMsObjectReader.ReadInt32();
                            strRecord += ColFlags.ToString() + ",";
                            if (type == 2)
                            {
                                objEdbColumn.m_i32Flag = ColFlags;
                            }
                            break;
                        case 7:
                            ColLocale = objMsObjectReader.ReadInt32();
                            strRecord += ColLocale.ToString() + ",";
                            if (type == 2)
                            {
                                objEdbColumn.m_intLocale = ColLocale;
                            }
                            break;
                        case 8:
                            ColCollation = objMsObjectReader.ReadByte();
                            strRecord += ColCollation.ToString() + ",";
                            break;
                        case 9:
                            ColCodePage = objMsObjectReader.ReadInt16();
                            strRecord += ColCodePage.ToString() + ",";
                            break;
                        case 10:
                            IdxId = objMsObjectReader.ReadInt32();
                            strRecord += IdxId.ToString() + ",";
                            break;
                    }


                }
               
                //Handle Unexpected blank values.
                for (; ch <= 10; ch++)
                {
                    strRecord += ",";
                }
                
                String[] StrVals = new String[NumOfVarCols];
                VariableLength = new UInt16[NumOfVarCols];

                // The variable offset array is found by adding the tagged value from the header to
                // the count byte's position in the page body.
                objMsObjectReader.BaseStream.Seek(p_intRecOffset + intRecPos + tagged, SeekOrigin.Begin);
                UInt16 VarRecOff = 0, prevVarRecOff = 0;

                // Each entry is the end offset of a value, so a length is the difference from the
                // previous end. An entry with bit 15 set keeps length 0 and does not move the
                // previous end. For example 10, 0x800A and 25 give lengths 10, 0 and 15.
                for (int idx = 0; idx < NumOfVarCols; idx++)
                {
                    VarRecOff = objMsObjectReader.ReadUInt16();
                    if ((VarRecOff & 0x8000) != 0x8000)
                    {
                        if (idx != 0)
                        {
                            VariableLength[idx] = (UInt16)(VarRecOff - prevVarRecOff);
                        }
                        else
                        {
                            VariableLength[idx] = VarRecOff;
                        }

                        prevVarRecOff = VarRecOff;
                    }
                }

                ASCIIEncoding objAsciiEncoding = new ASCIIEncoding();
                UnicodeEncoding objUniEncoding = new UnicodeEncoding();


                // Values are read back to back in the order of the lengths; a zero length yields
                // an empty string.
                for (int j = 0; j < NumOfVarCols; j++)
                {
                    Byte[] tempStrBytes = objMsObjectReader.ReadBytes(VariableLength[j]);
                    // The fourth variable value of a column record is its default value and is
                    // decoded as UTF-16; every other value, including names, is decoded as ASCII.
                    if (type == 2 && j == 3)
                    {
                        StrVals[j] = objUniEncoding.GetString(tempStrBytes);
                    }
                    else
                    {
                        StrVals[j] = objAsciiEncoding.GetString(tempStrBytes);
                    }
                }

                strRecord += StrVals[0];

                if (type == 1)//Table Type
                {
                    objEdbTable.m_strTableName = StrVals[0];

                    if (NumOfVarCols >= 3)
                    {
                        objEdbTable.m_strTemplateTabName = StrVals[2];
                    }
                    // The name map is overwritten, so when two tables share a name, the one read
                    // last wins.
                    m_hshTabNameMap[objEdbTable.m_strTableName] = objEdbTable.m_i32TableId;
                }
                else if (type == 2) //Column Type
                {

                    objEdbColumn.m_strColName = StrVals[0];
                    if (NumOfVarCols >= 4)
                        objEdbColumn.m_strDefault = StrVals[3];

                    // Ids 256 to 65535 are tagged and 128 to 255 variable; any other id is fixed,
                    // and GetTableRecord reads it from the fixed area.
                    if (ColId >= 256 && ColId <= 65535)
                    {
                        objEdbColumn.m_blIsTagged = true;
                    }
                    else if (ColId >= 128 && ColId <= 255)
                    {
                        objEdbColumn.m_blIsVariable = true;
                    }

                    // The loop runs at most twice: if the owning table is missing, an empty one is
                    // registered and the second pass attaches the column to it.
                    while (true)
                    {
                        if (m_hshEDBTable.Contains(ObjId))
                        {
                            objEdbTable = (EdbTable)m_hshEDBTable[ObjId];

                            // The id lists stay sorted and free of repeats, so their positions
                            // line up with the order of values in a row.
                            if (!objEdbTable.m_arlColIdx.Contains(ColId))
                            {
                                objEdbTable.m_arlColIdx.Add(ColId);
                                objEdbTable.m_arlColIdx.Sort();
                            }
                            
                            objEdbTable.m_arlColumns.Add(objEdbColumn);
                            objEdbTable.m_hshAllColumns[ColId] = objEdbColumn;

                            if (objEdbColumn.m_blIsVariable == true)
                            {
                                try
                                {
                                    objEdbTable.m_arlVarColumns.Add(objEdbColumn);
                                    objEdbTable.m_hshVarColumns[ColId] = objEdbColumn;
                                    
                                    if (!objEdbTable.m_arlVarColIdx.Contains(ColId))
                                    {
                                        objEdbTable.m_arlVarColIdx.Add(ColId);
                                        objEdbTable.m_arlVarColIdx.Sort();
                                    }

                                    objEdbTable.m_i32VarColCnt += 1;
                                }
                                catch (Exception objExc)
                                {
                                     EdbEngine.m_objLogFile.Debug( objExc.Message);
                                    EdbEngine.m_objLogFile.Debug( objExc.StackTrace);
                                }
                            }
                            else if (objEdbColumn.m_blIsTagged == true)
                            {
                                try
                                {
                                    // A second column with an already registered tagged id makes
                                    // Add throw; the method then returns false without counting
                                    // the column, although it has already been appended to
                                    // m_arlColumns and m_hshAllColumns.
                                    objEdbTable.m_hshTaggedColumns.Add(ColId, objEdbColumn);
                                }
                                catch 
                                {
                                    return blnRecAdded;
                                }
                                //This is the copy that will be used for reading 
                                //records.

                                objEdbTable.m_i32TagColCnt += 1;
                            }

                            objEdbTable.m_intColCnt += 1;
                            break;
                        }
                        else
                        {
                            objEdbTable = new EdbTable();
                            objEdbTable.m_i32TableId = ObjId;

                            //Create all necessary objects  

                            objEdbTable.m_arlColumns = new ArrayList();
                            objEdbTable.m_arlVarColumns = new ArrayList();
                            objEdbTable.m_arlColIdx = new ArrayList();
                            objEdbTable.m_arlVarColIdx = new ArrayList();
                            objEdbTable.m_hshTaggedColumns = new Hashtable();
                            objEdbTable.m_hshAllColumns = new Hashtable();
                            objEdbTable.m_hshVarColumns = new Hashtable();
                            m_hshEDBTable.Add(objEdbTable.m_i32TableId, objEdbTable);
                        }
                    }
                }
                else if (type == 4)//LongValue Root
                {
                    // A type-4 record stores its fourth fixed column as the long-value root,
                    // creating a placeholder table first if the id is unknown.
                    while (true)
                    {
                        if (m_hshEDBTable.Contains(ObjId))
                        {
                            objEdbTable = (EdbTable)m_hshEDBTable[ObjId];
                            objEdbTable.m_i32LongValueRoot = ColType;
                            break;
                        }
                        else
                        {
                            objEdbTable = new EdbTable();
                            objEdbTable.m_i32TableId = ObjId;

                            //Create all necessary objects  

                            objEdbTable.m_arlColumns = new ArrayList();
                            objEdbTable.m_arlVarColumns = new ArrayList();
                            objEdbTable.m_arlColIdx = new ArrayList();
                            objEdbTable.m_arlVarColIdx = new ArrayList();
                            objEdbTable.m_hshTaggedColumns = new Hashtable();
                            objEdbTable.m_hshAllColumns = new Hashtable();
                            objEdbTable.m_hshVarColumns = new Hashtable();

                            m_hshEDBTable.Add(objEdbTable.m_i32TableId, objEdbTable);
                        }
                    }
                }

                // Records of any other type are read and then ignored, and still count as handled.
                blnRecAdded = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (objMsObjectReader != null)
                {
                    objMsObjectReader.Close();
                }
            }

            return blnRecAdded;
        }

        /// <summary>
        /// Maps a stored column type id to the name used by the decoding switches; the names follow
        /// the JET_coltyp naming. An id outside 0 to 17 gives the empty string, which matches no
        /// case in GetTableRecord or GetColumnValue, so such columns are not read from fixed
        /// storage there.
        /// </summary>
        private string GetDatatype(int p_i32TypeId)
        {
            switch (p_i32TypeId)
            {
                case 0:
                    return ("JET_coltypNil");
                case 1:
                    return ("JET_coltypBit");
                case 2:
                    return ("JET_coltypUnsignedByte");
                case 3:
                    return ("JET_coltypShort");
                case 4:
                    return ("JET_coltypLong");
                case 5:
                    return ("JET_coltypCurrency");
                case 6:
                    return ("JET_coltypIEEESingle");
                case 7:
                    return ("JET_coltypIEEEDouble");
                case 8:
                    return ("JET_coltypDateTime");
                case 9:
                    return ("JET_coltypBinary");
                case 10:
                    return ("JET_coltypText");
                case 11:
                    return ("JET_coltypLongBinary");
                case 12:
                    return ("JET_coltypLongText");
                case 13:
                    return ("JET_coltypSLV");
                case 14:
                    return ("JET_coltypUnsignedLong");
                case 15:
                    return ("JET_coltypLongLong");
                case 16:
                    return ("JET_coltypGUID");
                case 17:
                    return ("JET_coltypUnsignedShort");
                default:
                    return ("");
            }

        }

        /// <summary>
        /// Decodes one row and passes it on. The record is copied out of the page so positions are
        /// relative to its start; after the key come the fixed-column count, the last variable id
        /// and the offset of the variable area. Variable values are read first, then tagged values,
        /// then the reader goes back to the fixed area and walks the columns in id order,
        /// collecting one value list per column name for CreatePublicObject. Returns false for
        /// defunct records, missing templates and failures, which are logged.
        /// </summary>
        private Boolean GetTableRecord(ref EdbPage objEdbPg, ref Int16 p_intRecOffset, ref Int16 p_i16TagFlg,
                ref Int16 p_i16Size, ref string p_strType)
        {
            Boolean blnIsPopulated = false;

            EdbColumn objEdbColumn = null;

            //Required for Physical Record Reading
            Byte[] recBytes = null;
            Stream objRecStrm = null;

            BinaryReader objRecBinReader = null;

            //Record Reading

            Byte[] pageBody = objEdbPg.pageBody;


            Int32 intRecPos = 0;

            Stream objRecMemStrm = new MemoryStream(pageBody);
            BinaryReader objRecordReader = new BinaryReader(objRecMemStrm);

            //Required For string Searching
            String strRecord = null;
            String[] strColumns = null;

            String[] strVariableColVals = null;
            Hashtable hshTaggedValues = null;

            Hashtable hshOrgTaggedValues = null;
            
            ArrayList arlVariableHdrColVals = null;
            ArrayList tempArlColVals = null;

            long lstPos;
            EdbTable objEdbTable = null;
            EdbTable objTable = null;

            Dictionary<String, ArrayList> hshColVal = new Dictionary<string, ArrayList>();
            UInt16 NumOfVarCols = 0;
            UInt16 VariableSizeCols = 0;

            try
            {
                // objEdbTable is always this table and supplies the name and own columns; objTable
                // supplies the column definitions used to decode the row, which differ only when a
                // template is set.
                objEdbTable = objTable = this;

                //Two-way reference
                if (m_strTemplateTabName != null)
                {
                    // A template name that is not in the catalog maps makes the row unreadable, so
                    // it is skipped with false before anything is read.
                    if (!m_hshTabNameMap.Contains(this.m_strTemplateTabName))
                        return false;
                    hshOrgTaggedValues = new Hashtable();
                    int lTemplateTableID = (int)m_hshTabNameMap[this.m_strTemplateTabName];
                    objTable = (EdbTable)m_hshEDBTable[lTemplateTableID];
                }


                // Copying p_i16Size bytes into their own stream means every later seek and the
                // end-of-record test work in record-relative positions.
                objRecordReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);

                recBytes = objRecordReader.ReadBytes(p_i16Size);

                objRecStrm = new MemoryStream(recBytes);
                objRecBinReader = new BinaryReader(objRecStrm);

                UInt16 tag;

                // As in the catalog reader, the flags come from the top three bits of the first
                // UInt16 for these page sizes, and the position is stepped back so the prefix and
                // key length are read normally.
                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K)
                {
                    tag = objRecBinReader.ReadUInt16();
                    p_i16TagFlg = (Int16)GetPageTagFlag(ref tag);
                    objRecBinReader.BaseStream.Position = objRecBinReader.BaseStream.Position - sizeof(UInt16);
                }

                //Defunct Record
                if ((p_i16TagFlg & 0x2) == 0x2)
                {
                    objRecBinReader.Close();
                    EdbEngine.m_objLogFile.Debug("Defunct record");
                    return false;
                }


                //This is a child pointer.Not required as of now
                if ((p_i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                {
                    // Only the two-byte prefix length is skipped here; GetLocalPageKey is the
                    // method that uses it.
                    objRecBinReader.ReadInt16();
                }

                //Entire key is used as record prefix for all indices.This means that for certain types of tables,there is
                //duplicate data stored for every record
                //
                //Offset Size  Description
                //0      2   Position in the resulting key where unique part of the key occurs
                //2      2   Size of the unique portion of the key
                //

                Int16 VariableSizeLength = objRecBinReader.ReadInt16();
                // Masking keeps the low 13 bits, which also drops the flag bits present in the
                // first UInt16 for the EXCHANGE2010 sizes.
                VariableSizeLength = (Int16)(VariableSizeLength & 0x1FFF);
                if (VariableSizeLength < 0)
                    throw new EdbException((uint)EdbErrorCodes.INVALID_KEYSIZE_IN_REC, "Invalid key-size value in record");

                //Read Key
                if (VariableSizeLength != 0)
                    objRecBinReader.ReadBytes(VariableSizeLength);

                // count is the number of fixed columns stored; NumOfVarCols follows the same
                // formula as in the catalog reader, for example var = 130 gives 3.
                Byte count = objRecBinReader.ReadByte();
                Byte var = objRecBinReader.ReadByte();
                NumOfVarCols = (UInt16)(var + 1 - 128);
                VariableSizeCols = objRecBinReader.ReadUInt16();

                // Worked layout without prefix and with a 6-byte key: the count byte sits at 8,
                // var at 9, VariableSizeCols at 10 and 11, and fixed data starts at 12. With
                // VariableSizeCols = 30 the variable offset array starts at 8 + 30 = 38.
                if ((p_i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                {
                    intRecPos = 4 + VariableSizeLength;
                }
                else
                {
                    intRecPos = sizeof(Int16) + VariableSizeLength;
                }
               
                // lstPos marks where the fixed values begin; the reader returns here after the
                // variable and tagged parts have been decoded.
                lstPos = objRecBinReader.BaseStream.Position;

                if (NumOfVarCols > 0)
                    strVariableColVals = GetVariableColumnValues(ref objRecBinReader, ref objTable, ref intRecPos,
                                                     ref VariableSizeCols, ref NumOfVarCols);

                // After the variable values the reader stands at the start of the tagged area;
                // without variable values that area starts directly at the variable offset
                // position.
                if (NumOfVarCols > 0)
                {
                    intRecPos = (int)objRecBinReader.BaseStream.Position;
                }
                else
                {
                    intRecPos = intRecPos + VariableSizeCols;
                    objRecBinReader.BaseStream.Position = intRecPos;
                }

                //Read Tag fields if there are any
                if (intRecPos < p_i16Size)
                {
                    // The tagged area exists only if bytes remain before the record's end.
                    // hshOrgTaggedValues is non-null only when a template is set, and it receives
                    // the values whose tag ids arrive out of order.
                    hshTaggedValues = GetTaggedColumnValues(ref objRecBinReader, ref objTable, ref hshOrgTaggedValues,
                                                            ref p_i16Size);
                }
                // Sized by the column count, which matches m_hshAllColumns.Count as long as no
                // column id was registered twice.
                strColumns = new String[objTable.m_intColCnt];
                objRecBinReader.BaseStream.Seek(lstPos, SeekOrigin.Begin);

                int varColIdx = 0;
                
                // Columns are visited in ascending id order through m_arlColIdx, and each fixed
                // read advances the reader, so skipping a fixed read shifts every later fixed
                // value.
                for (int idx = 0; idx < objTable.m_hshAllColumns.Count; idx++)
                {
                    objEdbColumn = (EdbColumn)objTable.m_hshAllColumns[objTable.m_arlColIdx[idx]];



                    // Tagged columns never touch the reader: "Null" when the row has no tagged
                    // area, the decoded value when its tag id was found, otherwise the column's
                    // default.
                    if (objEdbColumn.m_blIsTagged == true) //if tagged column
                    {
                        if (hshTaggedValues == null)
                        {
                            strColumns[idx] = "Null";
                        }

                        else if (hshTaggedValues.Contains(objEdbColumn.m_i32ColOrder))
                        {
                            strColumns[idx] = hshTaggedValues[objEdbColumn.m_i32ColOrder].ToString();
                        }
                        else
                        {
                            strColumns[idx] = objEdbColumn.m_strDefault;
                        }
                    }
                    //Fixed column not present in the record
                    else if (objEdbColumn.m_i32ColOrder >= 1 && objEdbColumn.m_i32ColOrder < 128 && objEdbColumn.m_i32ColOrder > count)
                    {
                        // Fixed ids above count are absent from this row, so the default is used
                        // and nothing is read. For example with count = 5, column 7 gets its
                        // default and column 3 is read.
                        strColumns[idx] = objEdbColumn.m_strDefault;
                    }
                    else
                    {
                        switch (objEdbColumn.m_strColType)
                        {
                            case "JET_coltypBit":
                                //Fixed.Zero length
                                Byte bitType = objRecBinReader.ReadByte();
                                if (bitType == 0)
                                {
                                    strColumns[idx] = "false";
                                }
                                else
                                {
                                    strColumns[idx] = "true";
                                }
                                break;
                            case "JET_coltypUnsignedByte":
                                Byte byteType = objRecBinReader.ReadByte();
                                strColumns[idx] = byteType.ToString();
                                break;
                            case "JET_coltypShort":
                                Int16 shortType = objRecBinReader.ReadInt16();
                                strColumns[idx] = shortType.ToString();
                                break;
                            case "JET_coltypLong":
                                Int32 i32LongType = objRecBinReader.ReadInt32();
                                strColumns[idx] = i32LongType.ToString();
                                break;
                            case "JET_coltypCurrency":
                                Int64 i64CurType = objRecBinReader.ReadInt64();
                                strColumns[idx] = i64CurType.ToString();
                                break;
                            case "JET_coltypIEEESingle":
                                float fltType = objRecBinReader.ReadSingle();
                                strColumns[idx] = fltType.ToString();
                                break;
                            case "JET_coltypIEEEDouble":
                                Double ieeDblType = objRecBinReader.ReadDouble();
                                strColumns[idx] = ieeDblType.ToString();
                                break;
                            case "JET_coltypDateTime":
                                Int64 i64DateTime = objRecBinReader.ReadInt64();
                                // The eight bytes are treated as a Windows file time and shown as
                                // local time; a value out of range throws and the catch below ends
                                // the row.
                                DateTime objDateTime = DateTime.FromFileTime(i64DateTime);
                                strColumns[idx] = objDateTime.ToString();
                                break;
                            case "JET_coltypUnsignedLong":
                                UInt32 i32UnsignedLong = objRecBinReader.ReadUInt32();
                                strColumns[idx] = i32UnsignedLong.ToString();
                                break;
                            case "JET_coltypLongLong":
                                Int64 i64LongType = objRecBinReader.ReadInt64();
                                strColumns[idx] = i64LongType.ToString();
                                break;
                            case "JET_coltypGUID":
                                // The GUID is read using the column's catalog length, which the
                                // Guid constructor requires to be exactly 16 bytes.
                                byte[] byGuid = objRecBinReader.ReadBytes(objEdbColumn.m_i32Length);
                                Guid objGuid = new Guid(byGuid);
                                strColumns[idx] = objGuid.ToString();
                                break;
                            case "JET_coltypUnsignedShort":
                                UInt16 i16UnsignedShort = objRecBinReader.ReadUInt16();
                                strColumns[idx] = i16UnsignedShort.ToString();
                                break;
                            case "JET_coltypLongBinary":
                            case "JET_coltypBinary":
                            case "JET_coltypText":
                            case "JET_coltypLongText":
                            case "JET_coltypSLV":
                                
                                //Column order 1-127 is a fixed column.
                                if (objEdbColumn.m_i32ColOrder < 128)
                                {
                                    // Fixed binary and SLV columns are read with their catalog
                                    // length and shown as uppercase hex without dashes.
                                    if (objEdbColumn.m_strColType == "JET_coltypLongBinary" || objEdbColumn.m_strColType == "JET_coltypBinary" || objEdbColumn.m_strColType == "JET_coltypSLV")
                                    {
                                        byte[] objTemp = objRecBinReader.ReadBytes(objEdbColumn.m_i32Length);
                                        strColumns[idx] = BitConverter.ToString(objTemp).Replace("-", "");
                                    }
                                    else
                                    {
                                        // Fixed text columns are skipped by their length so the
                                        // next fixed column is read from the right place; their
                                        // entry stays null.
                                        objRecBinReader.BaseStream.Position += objEdbColumn.m_i32Length;
                                    }
                                }
                                //Column order is 128 or above which means column is variable length
                                else
                                {
                                    // Variable columns take the next value from the decoded
                                    // variable list by position; once the list is used up, the
                                    // remaining ones get "Null".
                                    if (varColIdx < NumOfVarCols)
                                    {
                                        strColumns[idx] = strVariableColVals[varColIdx];
                                        varColIdx++;
                                    }
                                    else
                                    {
                                        strColumns[idx] = "Null";
                                    }
                                }
                                break;
                        }
                    }

                    // Only the first value seen for a column name is kept; a second column with
                    // the same name adds nothing here.
                    if (!hshColVal.ContainsKey(objEdbColumn.m_strColName))
                    {
                        ArrayList objAl = new ArrayList();
                        objAl.Add(strColumns[idx]);
                        hshColVal.Add(objEdbColumn.m_strColName, objAl);
                    }
                   
                }

                #region "Two-way reference"

                //Two-way reference
                if (objEdbTable.m_strTemplateTabName != null)
                {
                    // For template-based tables, each column of this table adds its out-of-order
                    // tagged value, or its default, to the list for its name, so a name shared
                    // with the template ends up with two values and the template value stays
                    // first.
                    String strTmpRec = "";
                    strRecord = strRecord + ",";
                    for (int fldIdx = 0; fldIdx < objEdbTable.m_hshAllColumns.Count; fldIdx++)
                    {
                        objEdbColumn = (EdbColumn)objEdbTable.m_hshAllColumns[objEdbTable.m_arlColIdx[fldIdx]];

                        if (hshOrgTaggedValues.Contains(objEdbColumn.m_i32ColOrder))
                        {
                            strTmpRec = hshOrgTaggedValues[objEdbColumn.m_i32ColOrder].ToString();
                        }
                        else
                        {
                            strTmpRec = objEdbColumn.m_strDefault;
                        }
                        strRecord = strRecord + strTmpRec;

                        if (hshColVal.ContainsKey(objEdbColumn.m_strColName))
                        {
                            arlVariableHdrColVals = (ArrayList)hshColVal[objEdbColumn.m_strColName];
                            arlVariableHdrColVals.Add(strTmpRec);
                            hshColVal[objEdbColumn.m_strColName] = arlVariableHdrColVals;
                        }
                        else
                        {
                            tempArlColVals = new ArrayList();
                            tempArlColVals.Add(strTmpRec);
                            hshColVal.Add(objEdbColumn.m_strColName, tempArlColVals);
                        }

                        if (fldIdx != objEdbTable.m_arlColumns.Count - 1)
                        {
                            strRecord = strRecord + ",";
                        }
                    }
                }

                #endregion

                //Create Identified object
                CreatePublicObject(ref objEdbTable, ref hshColVal, 
                    ref p_strType);
                // The row counts as populated once it has been handed to CreatePublicObject,
                // whatever that method does with it.
                blnIsPopulated = true;

            }
            catch (EdbException edbExc) {
                EdbEngine.m_objLogFile.Error( edbExc.Message);
                EdbEngine.m_objLogFile.Error( edbExc.StackTrace);
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error( ex.Message);
                EdbEngine.m_objLogFile.Error( ex.StackTrace);
            }
            finally
            {
                // Only the record reader is closed; the page-body reader created at the top is
                // left for the garbage collector.
                if (objRecBinReader != null)
                    objRecBinReader.Close();
            }
            return blnIsPopulated;
        }

        /// <summary>
        /// Decodes the tagged area starting at the reader's current position. Its first entry's
        /// offset field holds the size of the entry array, so that size divided by four gives the
        /// entry count; each four-byte entry is a tag id and an offset. Values follow the array
        /// back to back and are read in order, with the last one running to the record's end.
        /// Values for tags in order go into the returned table; once a tag id lower than an earlier
        /// one appears, that value and every later one go into p_hshOrgTable instead.
        /// </summary>
        private Hashtable GetTaggedColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable,
                        ref Hashtable p_hshOrgTable,ref Int16 p_i16Size)
        {
            Hashtable p_hshTaggedColumns = null;
            UInt16 tagFldsAndContBytes = 0;
            //Position of Record in the page
            int lstPosOfRecord = 0;

            try
            {
                //Hold position for resetting after taking fixed length column data
                lstPosOfRecord = (int)p_objBinRead.BaseStream.Position;

                //Skip tagged offset
                p_objBinRead.ReadUInt16();
                //Take total bytes in tagged field section
                tagFldsAndContBytes = p_objBinRead.ReadUInt16();
                // The UInt16 read just before this is the first entry's offset field; masked to 14
                // bits and divided by four it gives the entry count. For example 12 means three
                // entries, and the reader then steps back four bytes to read them from the
                // beginning.
                p_hshTaggedColumns = new Hashtable();

                //tagFldsAndContBytes(Array size in bytes)
                tagFldsAndContBytes = (ushort)(tagFldsAndContBytes & 0x3FFF);
                //Find out the array size
                int i32ItrLen = tagFldsAndContBytes / 4;

                //For reading tagged fields,we will simply jump back 4 positions
                p_objBinRead.BaseStream.Seek((p_objBinRead.BaseStream.Position - 4), SeekOrigin.Begin);
                EdbTaggedColumn[] TaggedFlds;
                TaggedFlds = new EdbTaggedColumn[i32ItrLen];

                //Array of current fields
                for (int i = 0; i < i32ItrLen; i++)
                {
                    TaggedFlds[i] = new EdbTaggedColumn();
                    TaggedFlds[i].m_ui16TagID = p_objBinRead.ReadUInt16();
                    TaggedFlds[i].m_ui16Offset = p_objBinRead.ReadUInt16();
                    // Bit 0x4000 of the offset marks that the value begins with a flag byte.
                    if ((TaggedFlds[i].m_ui16Offset & 0x4000) == 0x4000)
                    {
                        TaggedFlds[i].m_blTagFlgPresent = true;
                    }

                    // For the older page sizes the offset is cut to its low 14 bits; for the
                    // EXCHANGE2010 sizes the stored value is kept whole.
                    if (EdbFileHeader.m_intPageSize != (int)PageSize.EXCHANGE2010_16K && EdbFileHeader.m_intPageSize != (int)PageSize.EXCHANGE2010_32K)
                    {
                        TaggedFlds[i].m_ui16Offset = (UInt16)(TaggedFlds[i].m_ui16Offset & 0x3FFF);
                    }
                }

                Int32 idxLen = 0;
                String oVal = "";

                UInt16 tagID_hold = 0;
                Boolean blContainsWrongTagID = false;

                //Collect tagged fields from rec
                for (int i = 0; i < i32ItrLen; i++)
                {
                    // tagID_hold keeps the highest tag id so far. For example ids 300, 310, 305,
                    // 320 flip the flag at 305, and both 305 and 320 go to p_hshOrgTable.
                    if (TaggedFlds[i].m_ui16TagID > tagID_hold)
                    {
                        tagID_hold = TaggedFlds[i].m_ui16TagID;
                    }
                    else if (TaggedFlds[i].m_ui16TagID < tagID_hold)
                    {
                        blContainsWrongTagID = true;
                    }

                    // With start 40 in the record, offsets 12, 20 and 30 and record size 90, the
                    // lengths are 20 - 12 = 8, 30 - 20 = 10, and for the last entry 90 - (40 + 30)
                    // = 20.
                    if (i != i32ItrLen - 1)
                    {
                        //The length of a column is the difference between its offset
                        //and the offset of the next column.
                        idxLen = TaggedFlds[i + 1].m_ui16Offset - TaggedFlds[i].m_ui16Offset;
                    }
                    else
                    {
                        //Last Tagged Record
                        idxLen = p_i16Size - (lstPosOfRecord + TaggedFlds[i].m_ui16Offset);
                    }


                    // No seek happens here, so the value of entry i is read right after entry i -
                    // 1; this works because the values follow the array in offset order.
                    byte[] ReadColBytes = p_objBinRead.ReadBytes(idxLen);

                    // Tag ids that the decoding table does not know are read, to keep the position
                    // right, and then ignored.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)TaggedFlds[i].m_ui16TagID))
                    {
                        EdbColumn p_objColumn = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)TaggedFlds[i].m_ui16TagID];



                        // At the EXCHANGE2010_32K size every value is treated as starting with a
                        // flag byte; for other sizes only values with bit 0x4000 set are.
                        if (TaggedFlds[i].m_blTagFlgPresent || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                        {

                            TaggedFlds[i].m_intTagFlagId = ReadColBytes[0];

                            byte[] ActColVal = new byte[ReadColBytes.Length - 1];

                            System.Array.Copy(ReadColBytes, 1, ActColVal, 0, ReadColBytes.Length - 1);

                            Boolean blIsCompressed = false;

                            // Stored on the instance so GetColumnValue can look at it while
                            // decoding this value.
                            m_iColumnFlagId = TaggedFlds[i].m_intTagFlagId;

                            // Flag bit 0x2 marks the value as compressed and bit 0x4 marks it as
                            // stored in the long-value tree, in which case the remaining bytes
                            // start with the four-byte id handed to GatherLongValueData.
                            if ((TaggedFlds[i].m_intTagFlagId & 0x2) == 0x2)
                            {
                                blIsCompressed = true;
                            }

                            //If the tagflagid is 4 then this indicates that the def is stored off page in long-value tree
                            if ((TaggedFlds[i].m_intTagFlagId & 0x4) == 0x4)
                            {

                                //The Tagged Column Actual Value is a page number
                                UInt64 i64PageKey = BitConverter.ToUInt32(ActColVal, 0);
                                String strPageKey = i64PageKey.ToString("X8");
                                strPageKey = strPageKey.PadRight(16, '0');

                                // For "1-23" and "1-24", long values are fetched only during a
                                // FindRecord lookup that is not partial; otherwise oVal keeps
                                // whatever it held from an earlier entry of this row.
                                if (m_strTableName == "1-23" || m_strTableName == "1-24")
                                {
                                    if(m_objParam !=null && m_objParam.boolIsPartial==false)
                                       oVal = GatherLongValueData(i64PageKey, p_objColumn.m_strColType, blIsCompressed);
                                }
                                else
                                {
                                    oVal = GatherLongValueData(i64PageKey, p_objColumn.m_strColType, blIsCompressed);
                                }
                                     

                                //The tagged column is stored in LongText/LongBin/SLV tree
                                if (oVal != "")
                                {
                                    try
                                    {
                                        // Out-of-order entries are stored in p_hshOrgTable,
                                        // decoded from the inline bytes with the type from this
                                        // table's own column map rather than with the long value
                                        // just fetched.
                                        if (blContainsWrongTagID)
                                        {
                                            try
                                            {
                                                EdbColumn objColumn = (EdbColumn)m_hshAllColumns[(int)TaggedFlds[i].m_ui16TagID];
                                                p_hshOrgTable.Add((int)TaggedFlds[i].m_ui16TagID, GetColumnValue(ActColVal, objColumn.m_strColType,
                                                    blIsCompressed));
                                            }
                                            catch (Exception myex)
                                            {
                                                EdbEngine.m_objLogFile.Error( myex.Message);
                                                EdbEngine.m_objLogFile.Error( myex.StackTrace);
                                            }
                                        }
                                        else
                                        {
                                            p_hshTaggedColumns.Add((int)TaggedFlds[i].m_ui16TagID, oVal);
                                        }
                                    }
                                    catch (Exception objHashExc)
                                    {
                                        // Hashtable.Add throws an ArgumentException whose message
                                        // starts with this text when a tag id appears twice in a
                                        // row; the repeat is then stored in p_hshOrgTable, if this
                                        // table knows the column.
                                        if (objHashExc.Message.Contains("Item has already been added"))
                                        {
                                            if (p_objTable.m_hshAllColumns.ContainsKey((int)TaggedFlds[i].m_ui16TagID))
                                            {
                                                try
                                                {
                                                     EdbColumn objColumn = (EdbColumn)m_hshAllColumns[(int)TaggedFlds[i].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)TaggedFlds[i].m_ui16TagID, GetColumnValue(ActColVal, objColumn.m_strColType,
                                                        blIsCompressed));
                                                }
                                                catch (Exception myex)
                                                {
                                                    EdbEngine.m_objLogFile.Error( myex.Message);
                                                    EdbEngine.m_objLogFile.Error( myex.StackTrace);
                                                }
                                            }

                                        }
                                        else
                                        {
                                            EdbEngine.m_objLogFile.Debug( objHashExc.Message);
                                            EdbEngine.m_objLogFile.Debug( objHashExc.StackTrace);
                                        }
                                    }


                                }
                            }
                            else
                            {
                                try
                                {
                                    // A flagged value kept inside the row is decoded from the
                                    // bytes after its flag byte, with the compression bit passed
                                    // along.
                                    oVal = GetColumnValue(ActColVal, p_objColumn.m_strColType, blIsCompressed);

                                    if (blContainsWrongTagID)
                                    {
                                        try
                                        {
                                            EdbColumn objColumn = (EdbColumn)m_hshAllColumns[(int)TaggedFlds[i].m_ui16TagID];
                                            p_hshOrgTable.Add((int)TaggedFlds[i].m_ui16TagID, GetColumnValue(ActColVal, objColumn.m_strColType,
                                                blIsCompressed));
                                        }
                                        catch (Exception myex)
                                        {
                                            EdbEngine.m_objLogFile.Error( myex.Message);
                                            EdbEngine.m_objLogFile.Error( myex.StackTrace);
                                        }
                                    }
                                    else
                                    {
                                        p_hshTaggedColumns.Add((int)TaggedFlds[i].m_ui16TagID, oVal);
                                    }
                                }
                                catch (Exception objHashExc)
                                {
                                    if (objHashExc.Message.Contains("Item has already been added"))
                                    {
                                        if (m_hshAllColumns.ContainsKey((int)TaggedFlds[i].m_ui16TagID))
                                        {
                                            try
                                            {
                                                EdbColumn objColumn = (EdbColumn)m_hshAllColumns[(int)TaggedFlds[i].m_ui16TagID];
                                                p_hshOrgTable.Add((int)TaggedFlds[i].m_ui16TagID, GetColumnValue(ActColVal, objColumn.m_strColType,
                                                    blIsCompressed));
                                            }
                                            catch (Exception myex)
                                            {
                                                EdbEngine.m_objLogFile.Debug( myex.Message);
                                                EdbEngine.m_objLogFile.Debug( myex.StackTrace);
                                            }
                                        }

                                    }
                                }


                            }
                        }
                        else
                        {
                            try
                            {
                                // Values without a flag byte are decoded whole and treated as
                                // uncompressed.
                                oVal = GetColumnValue(ReadColBytes, p_objColumn.m_strColType, false);

                                if (blContainsWrongTagID)
                                {
                                    try
                                    {
                                        EdbColumn objColumn = (EdbColumn)m_hshAllColumns[(int)TaggedFlds[i].m_ui16TagID];
                                        p_hshOrgTable.Add((int)TaggedFlds[i].m_ui16TagID, GetColumnValue(ReadColBytes, objColumn.m_strColType,
                                            false));
                                    }
                                    catch (Exception myex)
                                    {
                                        EdbEngine.m_objLogFile.Error( myex.Message);
                                        EdbEngine.m_objLogFile.Error( myex.StackTrace);
                                    }
                                }
                                else
                                {
                                    p_hshTaggedColumns.Add((int)TaggedFlds[i].m_ui16TagID, oVal);
                                }
                            }
                            catch (Exception objHashExc)
                            {
                                if (objHashExc.Message.Contains("Item has already been added"))
                                {
                                    if (m_hshAllColumns.ContainsKey((int)TaggedFlds[i].m_ui16TagID))
                                    {
                                        try
                                        {
                                            EdbColumn objColumn = (EdbColumn)m_hshAllColumns[(int)TaggedFlds[i].m_ui16TagID];
                                            p_hshOrgTable.Add((int)TaggedFlds[i].m_ui16TagID, GetColumnValue(ReadColBytes, objColumn.m_strColType,
                                                false));
                                        }
                                        catch (Exception myex)
                                        {
                                            EdbEngine.m_objLogFile.Debug( myex.Message);
                                            EdbEngine.m_objLogFile.Debug( myex.StackTrace);
                                        }
                                    }

                                }
                            }
                        }
                    }

                }//for 
            }
            catch (Exception ex)
            {
                // A failure stops the walk; the values collected so far are still returned.
                EdbEngine.m_objLogFile.Debug( ex.Message);
                EdbEngine.m_objLogFile.Debug( ex.StackTrace);
            }

            return p_hshTaggedColumns;
        }

        /// <summary>
        /// Reads the variable-length values of a row. The offset array starts at p_i32DDHOff +
        /// p_i16VarOff; its entries give lengths as in the catalog reader, and the values that
        /// follow are decoded by the type of the variable column at the same position in
        /// m_arlVarColIdx. The reader is left just after the last value, which GetTableRecord
        /// relies on to find the tagged area. If the table has fewer variable columns than the row,
        /// the lookup throws, and the partly filled array is returned.
        /// </summary>
        private String[] GetVariableColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable,
            ref int p_i32DDHOff, ref UInt16 p_i16VarOff, ref UInt16 p_i16NoOfVarCols)
        {
            String[] arlstrings = null;

            UInt16[] arlVariableLength = null;

            try
            {
                arlstrings = new String[p_i16NoOfVarCols];
                arlVariableLength = new UInt16[p_i16NoOfVarCols];

                // Both offsets are record-relative, since the reader works on the copied record.
                p_objBinRead.BaseStream.Seek(p_i32DDHOff + p_i16VarOff, SeekOrigin.Begin);
                UInt16 u16VarRecOff = 0;
                UInt16 u16PrevVarRecOff = 0;

                // Same rule as in the catalog reader: entries with bit 15 set keep length 0, and
                // the other entries give lengths as differences between consecutive end offsets.
                for (int idx = 0; idx < p_i16NoOfVarCols; idx++)
                {
                    u16VarRecOff = p_objBinRead.ReadUInt16();
                    
                    if ((u16VarRecOff & 0x8000) != 0x8000)
                    {
                        if (idx != 0)
                        {
                            arlVariableLength[idx] = (UInt16)(u16VarRecOff - u16PrevVarRecOff);
                        }
                        else
                        {
                            arlVariableLength[idx] = u16VarRecOff;
                        }

                        u16PrevVarRecOff = u16VarRecOff;
                    }
                }

                UnicodeEncoding objUniEncoding = new UnicodeEncoding();
                
                
                for (int i = 0; i < p_i16NoOfVarCols; i++)
                {
                    EdbColumn objEdbColumn = (EdbColumn)p_objTable.m_hshVarColumns[p_objTable.m_arlVarColIdx[i]];

                    // Text is decoded as UTF-16, binary as uppercase hex without dashes.
                    if (objEdbColumn.m_strColType == "JET_coltypText")
                    {
                        Byte[] btTemp = p_objBinRead.ReadBytes(arlVariableLength[i]);
                        arlstrings[i] = objUniEncoding.GetString(btTemp);

                    }
                    else if (objEdbColumn.m_strColType == "JET_coltypBinary")
                    {
                        Byte[] btTemp = p_objBinRead.ReadBytes(arlVariableLength[i]);
                        String stemp = BitConverter.ToString(btTemp);
                        stemp = stemp.Replace("-", "");
                        arlstrings[i] = stemp;
                    }
                    else if (objEdbColumn.m_strColType == "JET_coltypLongBinary"
                        || objEdbColumn.m_strColType == "JET_coltypLongText"
                            || objEdbColumn.m_strColType == "JET_coltypSLV")
                    {
                        // Long types in the variable area get a fixed descriptive text instead of
                        // their bytes, and the bytes are not read, so a later value would be read
                        // from the wrong place.
                        arlstrings[i] = objEdbColumn.m_strColType + " datain Variable length section";
                    }
                    else
                    {
                        arlstrings[i] = "Unknown";
                    }
                }

            }
            catch (Exception)
            {
            }
            return arlstrings;
        }

        /// <summary>
        /// Turns raw bytes into display text for a column type. Numbers and dates are read from the
        /// start of the array with BitConverter, so a short array throws to the caller. Binary,
        /// text and long types may go through one of the two decompressors in EdbHelper, depending
        /// on the compression flag and on whether the first byte is 0x18. Unknown types give
        /// "Empty".
        /// </summary>
        private String GetColumnValue(Byte[] p_btColVal, String f_strType,
                                        Boolean f_blIsCompressed)
        {
            switch (f_strType)
            {
                case "JET_coltypBit":
                    // Any nonzero first byte reads as true.
                    return (BitConverter.ToBoolean(p_btColVal, 0)) ? "true" : "false";

                case "JET_coltypUnsignedByte":
                    return (p_btColVal[0]).ToString();
                    
                case "JET_coltypShort":
                    return (BitConverter.ToInt16(p_btColVal, 0)).ToString();
                    
                case "JET_coltypLong":
                    return (BitConverter.ToInt32(p_btColVal, 0)).ToString();

                case "JET_coltypCurrency":
                    Int64 i64Ret = (BitConverter.ToInt64(p_btColVal, 0));
                    return (i64Ret).ToString();

                case "JET_coltypIEEESingle":
                    return (BitConverter.ToSingle(p_btColVal, 0)).ToString();

                case "JET_coltypIEEEDouble":
                    return (BitConverter.ToDouble(p_btColVal, 0)).ToString();

                case "JET_coltypDateTime":
                    Int64 l64 = BitConverter.ToInt64(p_btColVal, 0);
                    DateTime dt = DateTime.FromFileTime(l64);
                    return dt.ToString();

                case "JET_coltypUnsignedLong":
                    UInt32 ui32 = BitConverter.ToUInt32(p_btColVal, 0);
                    return (ui32).ToString();

                case "JET_coltypLongLong":
                    return (BitConverter.ToInt64(p_btColVal, 0)).ToString();

                case "JET_coltypGUID":
                    Guid objGuid = new Guid(p_btColVal);
                    return (objGuid.ToString());

                case "JET_coltypUnsignedShort":
                    return (BitConverter.ToUInt16(p_btColVal, 0)).ToString();

                // For compressed binary, a first byte of 0x18 selects DecompressWin2k3; any other
                // first byte goes through AsciiDeCompressionAlgorithm, and its string is turned
                // back into ASCII bytes before the hex conversion.
                case "JET_coltypBinary":
                    if (f_blIsCompressed)
                    {
                        if (p_btColVal[0] != 0x18)
                        {
                            String strTmpBinary;
                            Byte[] Tempbyval;

                            strTmpBinary = EdbHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                            Tempbyval = new ASCIIEncoding().GetBytes(strTmpBinary);
                            return BitConverter.ToString(Tempbyval).Replace("-", "");
                        }
                        else
                        {
                            Byte[] decBinary;

                            EdbHelper.DecompressWin2k3(ref p_btColVal, out decBinary);
                            return BitConverter.ToString(decBinary).Replace("-", "");
                        }
                    }

                    return BitConverter.ToString(p_btColVal).Replace("-", "");

                // Compressed text is returned straight from AsciiDeCompressionAlgorithm.
                // Uncompressed text is UTF-16 unless VerifyUnicode is on and IsUnicode rejects the
                // bytes, in which case it is read as ASCII.
                case "JET_coltypText":
                    if (f_blIsCompressed == true)
                    {
                        return EdbHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                    }
                    else
                    {
                        if (EdbEngine.VerifyUnicode == true)
                        {
                            if (IsUnicode(ref p_btColVal) == true)
                            {
                                UnicodeEncoding ue = new UnicodeEncoding();
                                return ue.GetString(p_btColVal);
                            }
                            else
                            {
                                ASCIIEncoding ascii = new ASCIIEncoding();
                                return ascii.GetString(p_btColVal);
                            }
                        }
                        else
                        {
                            UnicodeEncoding ue = new UnicodeEncoding();
                            return ue.GetString(p_btColVal);
                        }
                    }

                // Compressed long binary is tested the other way round from plain binary: 0x18
                // goes to DecompressWin2k3 first, and everything else falls through to
                // AsciiDeCompressionAlgorithm.
                case "JET_coltypLongBinary":
                    if (f_blIsCompressed)
                    {
                        if (p_btColVal[0] == 0x18)
                        {
                            //Compressed record hence call function.
                            Byte[] decByteTemp;

                            EdbHelper.DecompressWin2k3(ref p_btColVal, out decByteTemp);


                            return BitConverter.ToString(decByteTemp).Replace("-", "");
                        }

                        String str = EdbHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                        Byte[] by = new ASCIIEncoding().GetBytes(str);
                        return BitConverter.ToString(by).Replace("-", "");
                    }
                    else
                    {
                        //Compressed values may come with the compression flag not set.
                        byte[] btTmpOut;
                        Int16 mylen = 0;

                        try
                        {
                            // A length is read from bytes 1 and 2; an array shorter than three
                            // bytes throws, which is swallowed, leaving the length at 0.
                            mylen = BitConverter.ToInt16(p_btColVal, 1);
                        }
                        catch { }

                        // Without the compression flag, a value is still tried with
                        // DecompressWin2k3 when the last tagged flag byte was 5, the first byte is
                        // 0x18 and the array is no longer than the length read above. If
                        // decompression fails, the raw bytes are returned as hex.
                        if (m_iColumnFlagId == 5 && p_btColVal[0] == 0x18 && p_btColVal.Length <= mylen)
                        {
                            if (EdbHelper.DecompressWin2k3(ref p_btColVal, out btTmpOut))
                            {
                                return BitConverter.ToString(btTmpOut).Replace("-", "");
                            }
                        }

                        return (BitConverter.ToString(p_btColVal).Replace("-", ""));
                    }
                case "JET_coltypLongText":
                    if (f_blIsCompressed)
                    {
                        if (p_btColVal[0] != 0x18)
                        {
                            String strTempBinary;
                            Byte[] byVal;

                            strTempBinary = EdbHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                            // The decompressed string is converted to UTF-8 bytes and then tested
                            // with IsUnicode to pick UTF-16 or ASCII for the final text.
                            byVal = System.Text.Encoding.UTF8.GetBytes(strTempBinary);

                            if (IsUnicode(ref byVal))
                            {
                                UnicodeEncoding uniEncoding = new UnicodeEncoding();
                                return uniEncoding.GetString(byVal);
                            }
                            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                            return (asciiEncoding.GetString(byVal));
                        }
                        else
                        {
                            // With a 0x18 first byte, the output of DecompressWin2k3 is always
                            // read as UTF-16.
                            EdbEngine.m_objLogFile.Debug( "Assuming Unicode Text DecompressWin2k3");

                            byte[] arrBytes = null;
                            EdbHelper.DecompressWin2k3(ref p_btColVal, out arrBytes);

                            return Encoding.Unicode.GetString(arrBytes);
                        }
                    }

                    // Uncompressed long text follows the same VerifyUnicode rule as short text.
                    if (EdbEngine.VerifyUnicode == true)
                    {
                        if (IsUnicode(ref p_btColVal) == true)
                        {
                            UnicodeEncoding ue = new UnicodeEncoding();
                            return ue.GetString(p_btColVal);
                        }
                        else
                        {
                            ASCIIEncoding ascii = new ASCIIEncoding();
                            return ascii.GetString(p_btColVal);
                        }
                    }
                    else
                    {
                        UnicodeEncoding ue = new UnicodeEncoding();
                        return ue.GetString(p_btColVal);
                    }

                case "JET_coltypSLV":
                    return BitConverter.ToString(p_btColVal).Replace("-", "");
                default:
                    return ("Empty");
            }
        }

        /// <summary>
        /// Guesses UTF-16 text: the length must be even and, among the first 15 bytes at most,
        /// every odd-indexed byte must be zero. For example 41 00 42 00 passes, because bytes 1 and
        /// 3 are zero; 41 42 00 00 fails at byte 1; any odd length fails; an empty array passes
        /// because no byte is checked.
        /// </summary>
        private Boolean IsUnicode(ref Byte[] p_objData)
        {
            bool blnIsUnicode = true;
            //If data is non-compressed then does the length indicate it should be Unicode
            if (p_objData.Length % 2 == 0)
            {
                //check whether the odd bytes are zero
                int i32ChkLen = 0;

                //Check if the Data itself is less than 15 then check entire range
                if (p_objData.Length > 15)
                {
                    i32ChkLen = 15;
                }
                else
                {
                    i32ChkLen = p_objData.Length;
                }


                for (int intPos = 1; intPos < i32ChkLen; intPos = intPos + 2)
                {
                    if (p_objData[intPos] != 0)
                    {
                        blnIsUnicode = false;
                        break;
                    }
                }

            }
            else
            {
                blnIsUnicode = false;
            }

            return blnIsUnicode;
        }

        /// <summary>
        /// The recovery mode of a message-map entry: the mode asked for, or the mode of the result a row
        /// with the same id has already left there (an EML key or a message object).
        /// </summary>
        private static int GetRecoveryMode(object p_objEntry)
        {
            // Any entry that is neither a string nor an EdbMessage is unboxed as an int, so an
            // entry of another type throws InvalidCastException, which the caller's catch logs.
            return p_objEntry is string ? (int)enmMessageRecoveryAs.RECOVER_AS_EML : p_objEntry is EdbMessage ? (int)enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ : (int)p_objEntry;
        }

        /// <summary>
        /// Rebuilds a long value from its chunks in the long-value tree under m_i32LongValueRoot.
        /// The first key is the 32-bit id as eight hex digits followed by eight zeros; after each
        /// chunk the lower half becomes the running byte total, and the search repeats until no
        /// page is found, a chunk is empty, or an error occurs. The decoded text of every chunk is
        /// concatenated, so the result is "" when nothing was found.
        /// </summary>
        public String GatherLongValueData(UInt64 p_i64PageKey, String p_strColType, Boolean f_blIsCompressed)
        {
            UInt64 i64PgKey = 0;
            int i32ColSize = 0;
            String strColValue = "";
            
            i64PgKey = p_i64PageKey;
            // For example id 0x1A2B gives "00001A2B", padded to "00001A2B00000000", which is the
            // key of the chunk at byte offset 0.
            String strPgKey = p_i64PageKey.ToString("X8");
            //Handle common key prefix
            strPgKey = strPgKey.PadRight(16, '0');

            B_PlusTree pgTreeObj = new B_PlusTree();
            // SearchLeafPage returns 0 when no leaf page fits the key, which skips the loop and
            // returns "".
            int intPgNo = pgTreeObj.SearchLeafPage(this.m_i32LongValueRoot, ref strPgKey);
            while (intPgNo != 0)
            {
                try
                {
                    EdbPage objPg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, intPgNo);
                    String tempStrColVal = "";
                    int intTempRecSize = 0;

                    // If the chunk is not on the page the search returned, up to five more pages
                    // are tried by following NextPageNumber one step at a time: after the search
                    // result P, the attempts cover P's next page, then that page's next, and so on
                    // until P5. If all six fail, the loop ends.
                    if (this.GetLongLeafPageRecGivenIdxKey(intPgNo, ref strPgKey, ref pgTreeObj, ref p_strColType,
                                                                ref f_blIsCompressed, out intTempRecSize, out tempStrColVal) == false)
                    {
                        intTempRecSize = 0;
                        tempStrColVal = "";
                        //If the column value is not found then attempt next pages in chain
                        if(this.GetLongLeafPageRecGivenIdxKey(objPg.m_pgHead.NextPageNumber,ref strPgKey,
                                                                    ref pgTreeObj, ref p_strColType,
                                                                ref f_blIsCompressed,out intTempRecSize,out tempStrColVal) == false)
                        {
                            EdbEngine.m_objLogFile.Debug( "Attempt 2 also failed!");
                            intTempRecSize = 0;
                            tempStrColVal = "";
                            objPg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, objPg.m_pgHead.NextPageNumber);
                            if (this.GetLongLeafPageRecGivenIdxKey(objPg.m_pgHead.NextPageNumber, ref strPgKey,
                                                                     ref pgTreeObj, ref p_strColType,
                                                                 ref f_blIsCompressed, out intTempRecSize, out tempStrColVal) == false)
                            {
                                EdbEngine.m_objLogFile.Debug( "Attempt 3 also failed!");
                                intTempRecSize = 0;
                                tempStrColVal = "";
                                objPg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, objPg.m_pgHead.NextPageNumber);
                                if (this.GetLongLeafPageRecGivenIdxKey(objPg.m_pgHead.NextPageNumber, ref strPgKey,
                                                                         ref pgTreeObj, ref p_strColType,
                                                                     ref f_blIsCompressed, out intTempRecSize, out tempStrColVal) == false)
                                {
                                    EdbEngine.m_objLogFile.Debug( "Attempt 4 also failed!");

                                    intTempRecSize = 0;
                                    tempStrColVal = "";
                                    objPg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, objPg.m_pgHead.NextPageNumber);
                                    if (this.GetLongLeafPageRecGivenIdxKey(objPg.m_pgHead.NextPageNumber, ref strPgKey,
                                                                             ref pgTreeObj, ref p_strColType,
                                                                         ref f_blIsCompressed, out intTempRecSize, out tempStrColVal) == false)
                                    {
                                        EdbEngine.m_objLogFile.Debug( "Attempt 5 also failed!");
                                        intTempRecSize = 0;
                                        tempStrColVal = "";
                                        objPg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, objPg.m_pgHead.NextPageNumber);
                                        if (this.GetLongLeafPageRecGivenIdxKey(objPg.m_pgHead.NextPageNumber, ref strPgKey,
                                                                                 ref pgTreeObj, ref p_strColType,
                                                                             ref f_blIsCompressed, out intTempRecSize, out tempStrColVal) == false)
                                        {
                                            EdbEngine.m_objLogFile.Debug( "Attempt 6 also failed!");
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }

                    // A chunk of size 0, such as one whose decoding failed, ends the value;
                    // otherwise the loop would search the same key again.
                    if (intTempRecSize == 0)
                        break;
                    
                    i32ColSize += intTempRecSize;
                    strColValue += tempStrColVal;

                    // For example after a first chunk of 4000 bytes from id 0x1A2B, the next key
                    // is (0x1A2B << 32) | 0xFA0, written as "00001A2B00000FA0". The total counts
                    // stored bytes, not decoded characters.
                    i64PgKey = 0;
                    i64PgKey = p_i64PageKey << 32;
                    i64PgKey |= (uint)i32ColSize;

                    strPgKey = i64PgKey.ToString("X16");
                    intPgNo = pgTreeObj.SearchLeafPage(this.m_i32LongValueRoot, ref strPgKey);
                }
                catch (Exception ex)
                {
                   // Any failure while fetching or decoding ends the loop, keeping the chunks
                   // gathered so far.
                   EdbEngine.m_objLogFile.Debug( ex.Message);

                   EdbEngine.m_objLogFile.Debug( ex.StackTrace);
                   break;
                }

            }

            return strColValue;
        }

        /// <summary>
        /// Decodes one long-value record: the flags are taken as in the other readers, the optional
        /// prefix length and the key are skipped, and every remaining byte is the chunk's data.
        /// Binary and text types are decoded with GetColumnValue; other types give "Unknown".
        /// p_intRecSize receives the number of raw data bytes, which GatherLongValueData adds to
        /// its running offset.
        /// </summary>
        private String GetLongValueRecord(ref EdbPage p_objEdbPg, ref Int16 p_intRecOffset, ref Int16 p_i16TagFlg,
                                 ref Int16 p_i16Size, ref String p_strColtype, ref Int32 p_intRecSize, ref Boolean p_isCompressed)
        {
            //Required for Physical Record Reading
            Byte[] recBytes = null;
            Stream objPageStrm;
            Stream objRecStrm;

            BinaryReader objPgBinReader;
            BinaryReader objRecBinReader;

            //Record Reading
            Byte[] pageBody = p_objEdbPg.pageBody;

            String myTemp = "";
            Int16 VariableSizeLength = 0;
            try
            {
                objPageStrm = new MemoryStream(pageBody);
                objPgBinReader = new BinaryReader(objPageStrm);
                objPgBinReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                recBytes = objPgBinReader.ReadBytes(p_i16Size);

                objRecStrm = new MemoryStream(recBytes);
                objRecBinReader = new BinaryReader(objRecStrm);

                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K)
                {
                    UInt16 tag = objRecBinReader.ReadUInt16();
                    p_i16TagFlg = (Int16)GetPageTagFlag(ref tag);
                    objRecBinReader.BaseStream.Position = objRecBinReader.BaseStream.Position - sizeof(UInt16);
                }


                if ((p_i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                {
                    objRecBinReader.ReadInt16();
                }

                VariableSizeLength = objRecBinReader.ReadInt16();
                VariableSizeLength = (Int16)(VariableSizeLength & 0x1FFF);


                // The key is skipped without being read; the data begins right after it.
                objRecBinReader.BaseStream.Position += VariableSizeLength;

                if ((p_i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                {
                    // The data length is the record size minus the header and key. For example a
                    // 120-byte record with a prefix length and an 8-byte key gives 120 - 4 - 8 =
                    // 108 bytes, and 110 without the prefix.
                    myTemp = BitConverter.ToString(recBytes = objRecBinReader.ReadBytes(p_i16Size - 4 - VariableSizeLength));
                }
                else
                {
                    myTemp = BitConverter.ToString(recBytes = objRecBinReader.ReadBytes(p_i16Size - 2 - VariableSizeLength));
                }

                myTemp = myTemp.Replace("-", "");

                if (p_strColtype == "JET_coltypLongBinary" || p_strColtype == "JET_coltypBinary")
                {
                    myTemp = GetColumnValue(recBytes, p_strColtype,p_isCompressed);
                }
                else if (p_strColtype == "JET_coltypLongText" || p_strColtype == "JET_coltypText")
                {
                    myTemp = GetColumnValue(recBytes, p_strColtype,p_isCompressed);
                }
                else
                {
                    myTemp = "Unknown";
                }

                // Measured on the raw bytes, so the offset stays correct even when decompression
                // changes the length of the text.
                p_intRecSize = recBytes.Length;
                objRecBinReader.Close();

                return myTemp;

            }
            catch (Exception objc)
            {
                // On failure p_intRecSize is left unchanged; the caller passes in 0, so
                // GatherLongValueData sees an empty chunk and stops.
                EdbEngine.m_objLogFile.Debug( objc.StackTrace);
                EdbEngine.m_objLogFile.Debug( objc.StackTrace);
                return myTemp;
            }
        }

        #endregion

        /// <summary>
        /// Finds one record by its index key in the named table and decodes it, with p_objParam
        /// visible to CreatePublicObject for this call only. The search key is "7F" followed by
        /// p_strRecordIndex, plus "08" for page sizes other than the two EXCHANGE2010 sizes. An
        /// advanced scan asks a prebuilt leaf dictionary for two candidate pages; otherwise the
        /// table's B-tree is searched from its root. All errors are logged and give false.
        /// </summary>
        internal static Boolean FindRecord(String p_strTableName, String p_strRecordIndex, 
            ref MsgParam p_objParam, ref string p_strType)
        {
            Boolean blnFoundRecords = false;

            String strKey = "";
            Int32 objtypeId;
            EdbTable objEdbTable = null;
            int intLeafPgNo = 0;
            int intLeafPgNo1 = 0;
            EdbEngine.m_objLogFile.Error("In Find Record");
            try
            {
                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K)
                {
                    strKey = "7F" + p_strRecordIndex;
                }
                else
                {
                    strKey = "7F" + p_strRecordIndex + "08";
                }
                
                EdbEngine.m_objLogFile.Debug("Find!!!");

                EdbEngine.m_objLogFile.Debug("Wrapper Test Statement");

                EdbEngine.m_objLogFile.Debug("Wrapper " + strKey);

                // An unknown table name ends the lookup here, before anything is opened.
                if (!(m_hshTabNameMap.Contains(p_strTableName)))
                {

                    throw (new EdbException((uint)EdbErrorCodes.MESSAGE_TABLE_NOT_FOUND, "Could not find " + p_strTableName + " table"));

                }

                objtypeId = (Int32)m_hshTabNameMap[p_strTableName];

                objEdbTable = (EdbTable)m_hshEDBTable[objtypeId];

                B_PlusTree objBTree = new B_PlusTree();

                // Stored on the shared table object, so the preset sender, subject and partial
                // flag apply to whatever rows are decoded until the finally block clears them.
                objEdbTable.m_objParam = p_objParam;

                if (m_hshTabNameMap.Contains(p_strTableName))
                {
                    if (EdbEngine.g_bIsAdvanceScan)
                    {
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.m_objLogFile.Debug("Msg found!!!");
                        }

                        // The advanced path does not call ReadTable, so it opens its own file
                        // reader and replaces the shared one.
                        m_objEdbBinReader = new BinaryReader(new FileStream(EdbEngine.m_strEdbPath, 
                        FileMode.Open, FileAccess.Read, FileShare.Read));
                        
                        // EdbEngine.m_hshLeafPages holds, per table id, a collection keyed by big
                        // integers; the hex key is parsed in base 16 with IntX and the search
                        // yields two candidate page numbers.
                        LeafNodeDictionaryCollection<IntX, int>
                                objLeaf = (LeafNodeDictionaryCollection<IntX, int>)EdbEngine.m_hshLeafPages[objtypeId];

                        objLeaf.Search(IntX.Parse(strKey,16), out intLeafPgNo, out intLeafPgNo1);
                    }
                    else
                    {
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.m_objLogFile.Debug("Msg found!!!");
                        }
                        // ReadTable(false) opens the shared reader through Init; for "Msg" and the
                        // other tables it does not traverse, only the reader matters before the
                        // root search below.
                        objEdbTable.ReadTable(false);
                        EdbEngine.m_objLogFile.Debug("Search root " + objEdbTable.m_i32RootPgNo.ToString());

                        // A result of 0 means no leaf page covers the key, which is reported as a
                        // not-found error.
                        intLeafPgNo = objBTree.SearchLeafPage(objEdbTable.m_i32RootPgNo, ref strKey);
                        EdbEngine.m_objLogFile.Debug("Rec found "+p_strTableName+" page " + intLeafPgNo.ToString());
                        if (intLeafPgNo == 0)
                        {
                            throw (new EdbException((uint)EdbErrorCodes.SEARCH_KEY_RECORD_NOT_FOUND, "Could not find record with key " + p_strRecordIndex));
                        }
                    }
                    // The second candidate is tried only when the first page did not contain the
                    // key; outside the advanced path it stays 0.
                    blnFoundRecords = objEdbTable.ReadLeafPageGivenRecordKey(intLeafPgNo, ref strKey, ref objBTree, ref p_strType);
                    if (blnFoundRecords == false)
                    {
                        blnFoundRecords = objEdbTable.ReadLeafPageGivenRecordKey(intLeafPgNo1, ref strKey, ref objBTree, ref p_strType);
                    }
                }
                else
                {
                    switch (p_strTableName)
                    {

                        case "Msg":
                            throw (new EdbException((uint)EdbErrorCodes.MESSAGE_TABLE_NOT_FOUND, "Could not find " + p_strTableName + " table"));

                        default:
                            throw (new EdbException((uint)EdbErrorCodes.TABLE_NOT_FOUND, "Could not find " + p_strTableName + " table"));
                    }
                }

            }
            catch (EdbException e)
            {
                EdbEngine.m_objLogFile.Debug(e.m_uintErrorCode + " : " + e.m_strErrorMsg);
                EdbEngine.m_objLogFile.Debug(e.Message);
                EdbEngine.m_objLogFile.Debug(e.StackTrace);
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Debug(ex.Message);
                EdbEngine.m_objLogFile.Debug(ex.StackTrace);
            }
            finally
            {
                // Clearing the parameter here keeps later reads of the same table from inheriting
                // this lookup's sender, subject and partial flag.
                if (objEdbTable != null)
                {
                    objEdbTable.m_objParam = null;
                }
            }

            return blnFoundRecords;
        }

        /// <summary>
        /// Same lookup as the overload above, without preset message values and without its own
        /// file handle. On the advanced path it relies on the shared reader already being open; on
        /// the other path it calls ReadTable only while m_arlPages is null.
        /// </summary>
        internal static Boolean FindRecord(String p_strTableName, String p_strRecordIndex, 
                                ref string p_strType)
        {
            Boolean blnFoundRecord = false;
            String strKey = "";
            Int32 objtypeId;
            EdbTable objEdbTable = null;

            int intLeafPgNo = 0, intLeafPgNo1 = 0;

            try
            {
                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K)
                {
                    strKey = "7F" + p_strRecordIndex;
                }
                else
                {
                    strKey = "7F" + p_strRecordIndex + "08";
                }

                // The id is looked up before the existence check below; for an unknown name the
                // unboxing fails, and the general catch logs it and returns false.
                objtypeId = (Int32)m_hshTabNameMap[p_strTableName];
                objEdbTable = (EdbTable)m_hshEDBTable[objtypeId];
                if (p_strTableName == "Msg")
                {
                    EdbEngine.m_objLogFile.Debug("Wrapper " + strKey);
                }
                if (m_hshTabNameMap.Contains(p_strTableName))
                {
                    B_PlusTree objTree = new B_PlusTree();
                    if (EdbEngine.g_bIsAdvanceScan)
                    {
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.m_objLogFile.Debug("Msg found!!!");
                        }

                        objtypeId = (Int32)m_hshTabNameMap[p_strTableName];

                        LeafNodeDictionaryCollection<IntX, int>
                              objLeaf = (LeafNodeDictionaryCollection<IntX, int>)EdbEngine.m_hshLeafPages[objtypeId];

                        objLeaf.Search(IntX.Parse(strKey, 16), out intLeafPgNo, out intLeafPgNo1);
                    }
                    else
                    {
                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.m_objLogFile.Debug("Found!!!");
                        }

                        // ReadTable stores null as m_arlPages for "Msg", "1-23", "1-24", "1-A" and
                        // "Body-" tables, so for those this test is true on every call and the
                        // reader is reopened each time; other tables are read only once.
                        if (objEdbTable.m_arlPages == null)
                        {
                            objEdbTable.ReadTable(false);
                        }

                        if (p_strTableName == "Msg")
                        {
                            EdbEngine.m_objLogFile.Debug("Root "+objEdbTable.m_i32RootPgNo.ToString());
                        }
                        intLeafPgNo = objTree.SearchLeafPage(objEdbTable.m_i32RootPgNo, ref strKey);
                        if (intLeafPgNo == 0)
                        {
                            throw (new EdbException((uint)EdbErrorCodes.SEARCH_KEY_RECORD_NOT_FOUND, "Could not find record with key " + p_strRecordIndex));
                        }
                    }
                    // Both candidate pages are tried; a miss on both is logged at Error level and
                    // returns false.
                    blnFoundRecord = objEdbTable.ReadLeafPageGivenRecordKey(intLeafPgNo, ref strKey, ref objTree, ref p_strType);
                    if (blnFoundRecord == false)
                    {
                        blnFoundRecord=objEdbTable.ReadLeafPageGivenRecordKey(intLeafPgNo1, ref strKey, ref objTree, ref p_strType);
                        if (blnFoundRecord == false)
                        {
                            EdbEngine.m_objLogFile.Error("Record not found in second page also...");
                        }
                    }                        
                }
                else
                {
                    switch (p_strTableName)
                    {

                        case "Msg":
                            throw (new EdbException((uint)EdbErrorCodes.MESSAGE_TABLE_NOT_FOUND, "Could not find " + p_strTableName + " table"));
                            
                        default:
                            throw (new EdbException((uint)EdbErrorCodes.TABLE_NOT_FOUND, "Could not find " + p_strTableName + " table"));
                    }
                }

            }
            catch (EdbException e)
            {
                EdbEngine.m_objLogFile.Debug(e.m_uintErrorCode + " : " + e.m_strErrorMsg);
                EdbEngine.m_objLogFile.Debug(e.Message);
                EdbEngine.m_objLogFile.Debug(e.StackTrace);
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Debug(ex.Message);
                EdbEngine.m_objLogFile.Debug(ex.StackTrace);
            }

            return blnFoundRecord;
        }

        /// <summary>
        /// This routine parses the information slot of an edbpage and extracts 
        /// required information.
        /// </summary>
        /// <param name="f_intPageNo">Holds the page to be read</param>
        /// <param name="f_strSearchKey">Holds search key.The leaf page will be matched for this key.
        /// offsets computed for for each record.</param>
        private Boolean ReadLeafPageGivenRecordKey(Int32 f_intPageNo, ref String f_strSearchKey,
            ref B_PlusTree p_objTree, ref string f_strType)
        {
            // Scans one leaf page for a record whose full key equals f_strSearchKey and decodes
            // the first match with GetTableRecord. Tag 0 holds the page's common key, which each
            // later record combines with its own key suffix through GetLocalPageKey. Errors on
            // single tags are logged and the scan goes on; the result is true only when the
            // matching row was decoded.
            Boolean blnIsFound = false;
            EdbPage objEdbPg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, f_intPageNo);
            // Tag 0 sits in the last four bytes of the page body, so the scan starts there and
            // moves four bytes towards the start for each tag.
            int intAddr = 4;
            int intInnerLoopCounter = 0;
            Int16 i16RecOffset = 0;
            Int16 i16RecSize = 0;
            Int16 i16TagFlg = 0;
            Stream objPgStream = null;
            BinaryReader objPgBinReader = null;
            Byte[] pageTag = new Byte[4];
            Byte[] pageBody = objEdbPg.pageBody;
            String strPageKey="";
            String strRecordLocalKey="";

            try
            {
                //Payload for a page and  EDB file header
                objPgStream = new MemoryStream(pageBody);
                objPgBinReader = new BinaryReader(objPgStream);

                for (; intInnerLoopCounter < objEdbPg.m_pgHead.TagMicFree; intInnerLoopCounter++)
                {
                    try
                    {
                        //The page tags are read backwards from the end of the page body.
                        objPgBinReader.BaseStream.Seek(EdbFileHeader.m_intPgBodySize - intAddr, SeekOrigin.Begin);
                        pageTag = objPgBinReader.ReadBytes(4);

                        //Now Scan Here
                        if (ScanPageTag(ref pageTag, out i16RecOffset, out i16TagFlg,
                                               out i16RecSize))
                        {
                            if (i16RecOffset < EdbFileHeader.m_intPageSize)
                            {
                                // The first tag does not describe a row; its bytes give the common
                                // key that later records extend.
                                if (intInnerLoopCounter == 0)
                                {
                                    strPageKey = p_objTree.GetCommonPageKey(ref pageBody, i16RecOffset, i16TagFlg, i16RecSize);
                                }
                                else
                                {
                                    strRecordLocalKey = GetLocalPageKey(ref objEdbPg, ref i16RecOffset, ref i16TagFlg, ref i16RecSize, ref strPageKey);

                                    // Search keys for the older page sizes end in "08", which the
                                    // stored keys do not include, so a local key exactly two
                                    // characters shorter gets "08" appended. For example search
                                    // "7F1234AB08" and local key "7F1234AB" become equal.
                                    if (f_strSearchKey.Length == strRecordLocalKey.Length + 2)
                                    {
                                        strRecordLocalKey = strRecordLocalKey + "08";
                                    }

                                    if (f_strSearchKey == strRecordLocalKey)
                                    {
                                        // Only the first matching record is decoded; the scan
                                        // stops even when decoding fails.
                                        blnIsFound = GetTableRecord(ref objEdbPg, ref i16RecOffset, ref i16TagFlg,
                                            ref i16RecSize, ref f_strType);

                                        break;

                                    }
                                }

                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.m_objLogFile.Debug(ex.Message);
                        EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                    }

                    //Increment Address by 4
                    intAddr += 4;
                }
                //for

            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Debug(ex.Message);
                EdbEngine.m_objLogFile.Debug(ex.StackTrace);
            }
            finally
            {
                objPgBinReader.Close();
            }
            return blnIsFound;
        }

        //Builds the key of a record from the common page key prefix
        //and the key suffix stored in the record.
        public String GetLocalPageKey(ref EdbPage objEdbPg, ref Int16 p_intRecOffset, ref Int16 p_i16TagFlg,
                                     ref Int16 p_i16Size,ref string p_strCommonKey)
        {
            // Builds a record's full key as hex text: the first n bytes of the page's common key,
            // where n is the prefix length stored in the record when the common-prefix flag is
            // set, followed by the key suffix stored in the record. For example common key
            // "7F0000ABCD" with n = 3 and suffix bytes 12 08 gives "7F0000" + "1208" =
            // "7F00001208".
            Int16 sCommonPageKeySize = 0;
            Int16 sKeySuffixSize = 0;

            //Required for Physical Record Reading
            Byte[] recBytes = null;
            Stream objPageStrm;
            Stream objRecStrm;
            BinaryReader objPgBinReader = null;
            BinaryReader objRecBinReader = null;

            //Record Reading
            Byte[] pageBody = null;

            //Contains Hex Decode of byte stream
            String strRecordFromLeafPg = "";
            String strKeyPrefix = "";

            try
            {
                pageBody = objEdbPg.pageBody;

                //Payload for a page and  EDB file header
                objPageStrm = new MemoryStream(pageBody);
                objPgBinReader = new BinaryReader(objPageStrm);

                objPgBinReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                recBytes = objPgBinReader.ReadBytes(p_i16Size);

                // An empty record yields an empty key, which matches no search key.
                if (recBytes.Length != 0)
                {
                    objRecStrm = new MemoryStream(recBytes);
                    objRecBinReader = new BinaryReader(objRecStrm);

                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K)
                    {
                        UInt16 tag;
                        tag = objRecBinReader.ReadUInt16();
                        p_i16TagFlg = (Int16)GetPageTagFlag(ref tag);
                        objRecBinReader.BaseStream.Position = objRecBinReader.BaseStream.Position - sizeof(UInt16);
                    }


                    if ((p_i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                    {
                        sCommonPageKeySize = (Int16)(objRecBinReader.ReadInt16() & 0x1FFF);
                    }

                    // The low 13 bits give the suffix length; a zero suffix leaves only the prefix
                    // part.
                    sKeySuffixSize = (Int16)(objRecBinReader.ReadInt16() & 0x1FFF);
                    if (sKeySuffixSize < 0)
                    {
                        throw (new EdbException((uint)EdbErrorCodes.INVALID_KEYSIZE_IN_REC, "Invalid key-size value in record"));
                    }

                    if (sKeySuffixSize != 0)
                    {
                        recBytes = objRecBinReader.ReadBytes(sKeySuffixSize);
                        strRecordFromLeafPg = BitConverter.ToString(recBytes);
                        strRecordFromLeafPg = strRecordFromLeafPg.Replace("-", "");
                    }
                    // The prefix length counts bytes, and each byte is two hex characters, hence
                    // the doubling; a common key shorter than that makes Substring throw, which is
                    // logged and returns only what was built so far.
                    if (sCommonPageKeySize != 0)
                    {
                        //Present
                        strKeyPrefix = p_strCommonKey.Substring(0, sCommonPageKeySize * 2);
                    }

                    strKeyPrefix = strKeyPrefix + strRecordFromLeafPg;

                }
            }
            catch (EdbException e)
            {
                EdbEngine.m_objLogFile.Error("Error :"+e.m_uintErrorCode.ToString() + " " + e.m_strErrorMsg);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if(objRecBinReader!=null)
                    objRecBinReader.Close();
                
                if(objPgBinReader!=null)
                    objPgBinReader.Close();
            }

            return strKeyPrefix;
        }


        /// <summary>
        /// Scans one long-value leaf page for the record whose key equals p_strSearchKey and
        /// decodes its data with GetLongValueRecord. Keys are rebuilt from the page's common key
        /// exactly as in ReadLeafPageGivenRecordKey. Unlike that method, any error on a tag ends
        /// the scan. On a match, p_strData and p_intLongValSize carry the chunk; otherwise they
        /// stay "" and 0.
        /// </summary>
        private Boolean GetLongLeafPageRecGivenIdxKey(Int32 p_intPageNo, ref String p_strSearchKey, 
                            ref B_PlusTree p_objTree, ref String p_strColType, 
                            ref Boolean p_blIsCompressed, 
                            out Int32 p_intLongValSize, out String p_strData)
        {
            Boolean blnIsFound = false;
            EdbPage objEdbPg = default(EdbPage);
            int intAddr = 4;
            int intInnerLoopCounter = 0;

            Int16 i16RecOffset = 0;
            Int16 i16RecSize = 0;
            Int16 i16TagFlg = 0;

            Stream objPgStream = null;
            BinaryReader objPgBinReader = null;

            Byte[] pageTag = new Byte[4];
            Byte[] pageBody = null;

            String strLocalPageKey = "";

            String strRecordLocalKey = "";

            p_strData = "";
            p_intLongValSize = 0;

            try
            {
                objEdbPg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, p_intPageNo);

                pageBody = objEdbPg.pageBody;

                //Payload for a page and  EDB file header
                objPgStream = new MemoryStream(pageBody);
                objPgBinReader = new BinaryReader(objPgStream);

                while (intInnerLoopCounter < objEdbPg.m_pgHead.TagMicFree)
                {
                    try
                    {
                        //The page tags are read backwards from the end of the page body.
                        objPgBinReader.BaseStream.Seek(EdbFileHeader.m_intPgBodySize - intAddr, SeekOrigin.Begin);
                        pageTag = objPgBinReader.ReadBytes(4);

                        //Now Scan Here
                        if (ScanPageTag(ref pageTag, out i16RecOffset, out i16TagFlg,
                                               out i16RecSize))
                        {
                            if (i16RecOffset < EdbFileHeader.m_intPageSize)
                            {
                                // Tag 0 gives the common key for the records of this page.
                                if (intInnerLoopCounter == 0)
                                {
                                    //Position at page header
                                    strLocalPageKey = p_objTree.GetCommonPageKey(ref pageBody, i16RecOffset, i16TagFlg, i16RecSize);
                                }
                                else
                                {
                                    strRecordLocalKey = GetLocalPageKey(ref objEdbPg, ref i16RecOffset, ref i16TagFlg, ref i16RecSize, ref strLocalPageKey);
                                    
                                    if (m_strTableName == "1-23")
                                    {
                                        EdbEngine.m_objLogFile.Debug("Full Key ->" + strRecordLocalKey);
                                    }

                                    // Shorter local keys are padded with leading zeros to the
                                    // search key's length. For example "1A2B00000000" against a
                                    // 16-character search key becomes "00001A2B00000000".
                                    if (strRecordLocalKey.Length < p_strSearchKey.Length)
                                    {
                                        while (strRecordLocalKey.Length != p_strSearchKey.Length)
                                        {
                                            strRecordLocalKey = "0" + strRecordLocalKey;
                                        }
                                    }

                                    // Found is reported as soon as the key matches, even if
                                    // decoding the record fails; in that case the size stays 0.
                                    if (p_strSearchKey == strRecordLocalKey)
                                    {
                                        p_strData = GetLongValueRecord(ref objEdbPg, ref i16RecOffset,
                                            ref i16TagFlg,ref i16RecSize, ref p_strColType, 
                                            ref p_intLongValSize,ref p_blIsCompressed);

                                        //Search completed-break it
                                        blnIsFound = true;
                                        break;

                                    }
                                }

                            }

                        }

                    }

                    catch (Exception ex)
                    {
                        EdbEngine.m_objLogFile.Debug(ex.Message);
                        EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                        // Here a failing tag stops the scan of this page, and the caller then
                        // moves on to the next page in the chain.
                        break;
                    }

                    //Increment Address by 4
                    intAddr += 4;
                    intInnerLoopCounter++;
                }//while

            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Debug(ex.Message);
                EdbEngine.m_objLogFile.Debug(ex.StackTrace);
            }


            return blnIsFound;
        }
        #endregion

    }
}
