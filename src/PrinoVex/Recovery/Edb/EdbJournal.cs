/*
 * Builds one journal item recovered from a mail database table. SetMessageTableFields or
 * SetMessageTableFields_2010 receives a dictionary from column name to a list of values, and each
 * recognised column fills one property: integers, file times, hex-encoded bodies, attachment lists
 * and recipient lists are each parsed in their own way. In the first parser, whether a column
 * counts can depend on the static page size read from EdbFileHeader; the 2010 parser uses its own
 * column set with no such checks. After parsing, AddItemToGlobalHash appends a row for the item to
 * a per-folder DataTable kept in the static EdbFolder.hshFidDatatableMap, creating and shaping
 * that table on first use. SetPropertiesFromViewTable can later overwrite the subject from a
 * view-table row. Failures are caught and turned into a false result, most of them also logged
 * through EdbEngine.m_objLogFile.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Data;
using System.Text;
using System.Collections.Generic;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// journal entry
    /// </summary>
    public class EdbJournal
    {
        /// <summary>
        /// Static, so a single table is shared by all EdbJournal instances and lives as long as the
        /// process.
        /// </summary>
        internal static Hashtable m_hshJournalMap = new Hashtable();
        /// <summary>
        /// Holds the value of the last duration column that parsed; stays 0 when none does, because
        /// every parse failure is swallowed.
        /// </summary>
        private int m_iDuration;
        /// <summary>
        /// Starts at the normal importance value set by the constructor and is replaced by the
        /// parsed column value plus one.
        /// </summary>
        private int m_iImportance;
        /// <summary>
        /// Key that AddItemToGlobalHash uses to pick the folder's DataTable, so it must be set by a
        /// parser before that call.
        /// </summary>
        private string m_strFolderId;
        private string m_strJournalId;
        private string m_strFrom;
        private string m_strSubject;
        private string m_strMessageSize;
        private bool m_boolHasAttachment;
        /// <summary>
        /// Filled through DateTime.FromFileTime, so the value is in local time; it stays
        /// default(DateTime) when no start-time column applies or every one fails to convert.
        /// </summary>
        private DateTime m_StartTime;
        /// <summary>
        /// Kept as text made by DateTime.ToString with the current culture rather than as a
        /// DateTime, so its format depends on the machine's settings.
        /// </summary>
        private string m_strEndDate;
        /// <summary>
        /// Compared by SetDatatableValues against three message-class names after NUL characters
        /// are removed; only those classes get a row.
        /// </summary>
        private string m_strType;
        /// <summary>
        /// Either decoded from a hex column with the item's code page or copied from a plain string
        /// column; when it ends null or empty, the parsers try the compressed RTF column instead.
        /// </summary>
        private string m_strBody;
        /// <summary>
        /// Set only when the plain body is null or empty and the compressed RTF column both exists
        /// and decodes successfully.
        /// </summary>
        private string m_strRTFBody;
        /// <summary>
        /// The three recipient arrays are passed by ref straight into EdbRecipient.GetRecipients,
        /// which fills them directly rather than through the properties.
        /// </summary>
        private EdbRecipient[] m_objTo;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;
        /// <summary>
        /// Gets the "Phone Call" default during parsing if no entry-type column has supplied a
        /// value yet.
        /// </summary>
        private string m_strEntryType;
        private string m_strCompanies;
        /// <summary>
        /// In SetMessageTableFields this text is reformatted by GetCommaSeparated;
        /// SetMessageTableFields_2010 stores the column text unchanged.
        /// </summary>
        private string m_strCategories;

        /// <summary>
        /// Rebuilt with one slot per attachment ID when the attachment column is parsed; each slot
        /// holds whatever EdbAttachment.GetAttachment returned through its out parameter.
        /// </summary>
        public EdbAttachment[] objJrnlAttachment;

        /// <summary>
        /// Journal duration
        /// </summary>
        public int Duration
        {
            get
            {
                return m_iDuration;
            }
            internal set
            {
                m_iDuration = value;
            }
        }

        /// <summary>
        /// Journal importance
        /// </summary>
        public int Importance
        {
            get
            {
                return m_iImportance;
            }
            // Unlike the other setters this one is public, so code outside the assembly can change
            // the importance as well.
            set
            {
                m_iImportance = value;
            }
        }

        /// <summary>
        /// Journal folder id
        /// </summary>
        public string strFolderId
        {
            get
            {
                return m_strFolderId;
            }
            internal set
            {
                m_strFolderId = value;
            }
        }

        /// <summary>
        /// Journal Id
        /// </summary>
        public string strJournalId
        {
            get
            {
                return m_strJournalId;
            }
            internal set
            {
                m_strJournalId = value;
            }
        }

        /// <summary>
        /// Journal from id
        /// </summary>
        public string strFrom
        {
            get
            {
                return m_strFrom;
            }
            internal set
            {
                m_strFrom = value;
            }
        }

        /// <summary>
        /// Journal subject
        /// </summary>
        public string strSubject
        {
            get
            {
                return m_strSubject;
            }
            internal set
            {
                m_strSubject = value;
            }
        }

        /// <summary>
        /// Journal message size
        /// </summary>
        public string strMessageSize
        {
            get
            {
                return m_strMessageSize;
            }
            internal set
            {
                m_strMessageSize = value;
            }
        }

        /// <summary>
        /// Journal has attachment or not
        /// </summary>
        public bool boolHasAttachment
        {
            get
            {
                return m_boolHasAttachment;
            }
            internal set
            {
                m_boolHasAttachment = value;
            }
        }

        /// <summary>
        /// Journal start time
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return m_StartTime;
            }
            internal set
            {
                m_StartTime = value;
            }
        }

        /// <summary>
        /// Journal end date
        /// </summary>
        public string strEndDate
        {
            get
            {
                return m_strEndDate;
            }
            internal set
            {
                m_strEndDate = value;
            }
        }

        /// <summary>
        /// Journal type
        /// </summary>
        public string strType
        {
            get
            {
                return m_strType;
            }
            internal set
            {
                m_strType = value;
            }
        }

        /// <summary>
        /// Journal body
        /// </summary>
        public string strBody
        {
            get
            {
                return m_strBody;
            }
            internal set
            {
                m_strBody = value;
            }
        }

        /// <summary>
        /// Journal RTF body
        /// </summary>
        public string strRTFBody
        {
            get
            {
                return m_strRTFBody;
            }
            internal set
            {
                m_strRTFBody = value;
            }
        }

        /// <summary>
        /// To recipients
        /// </summary>
        public EdbRecipient[] To
        {
            get
            {
                return m_objTo;
            }
            internal set
            {
                m_objTo = value;
            }
        }

        /// <summary>
        /// CC recipients
        /// </summary>
        public EdbRecipient[] CC
        {
            get
            {
                return m_objCC;
            }
            internal set
            {
                m_objCC = value;
            }
        }

        /// <summary>
        /// BCC recipients
        /// </summary>
        public EdbRecipient[] BCC
        {
            get
            {
                return m_objBCC;
            }
            internal set
            {
                m_objBCC = value;
            }
        }

        /// <summary>
        /// Journal Entry type
        /// </summary>
        public string EntryType
        {
            get
            {
                return m_strEntryType;
            }
            internal set
            {
                m_strEntryType = value;
            }
        }

        /// <summary>
        /// Journal Companies
        /// </summary>
        public string Companies
        {
            get
            {
                return m_strCompanies;
            }
            internal set
            {
                m_strCompanies = value;

            }
        }

        /// <summary>
        /// Journal Categories
        /// </summary>
        public string Categories
        {
            get
            {
                return m_strCategories;
            }
            internal set
            {
                m_strCategories = value;
            }
        }


        /// <summary>
        /// Journal object constructor
        /// </summary>
        internal EdbJournal()
        {
            // Gives Importance a value even when the table has no importance column; the parsers
            // replace it only when that column parses as an integer.
            Importance = (int)EnumMsgImportance.IMPORTANCE_NORMAL;
        }
        
        /// <summary>
        /// Set jorunal entry properties
        /// </summary>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Stays false unless the whole pass, including the RTF fallback after the loop,
            // finishes without an exception reaching the outer catch.
            bool res = false;
            try
            {

                // Columns are visited in the dictionary's enumeration order. When several columns
                // feed the same property, the one visited last wins; for example, if both Se1d and
                // S70 are present, the subject is whichever of the two comes later.
                foreach (String colName in p_dictColVal.Keys)
                {
                    ArrayList arrColVal = p_dictColVal[colName];
                    // The per-column try keeps one bad column from stopping the rest: an empty
                    // list, for instance, makes arrColVal[0] throw, and that is logged at error
                    // level before the loop moves on.
                    try
                    {
                        if (arrColVal != null)
                        {
                            // Columns whose first value is null are skipped entirely, so they
                            // neither change a property nor trigger the EntryType default below.
                            if (arrColVal[0] != null)
                            {
                                switch (colName)
                                {
                                    case "L26":
                                        try
                                        {
                                            // The parsed value is stored plus one: "0" becomes 1
                                            // and "2" becomes 3. Text that is not an integer
                                            // leaves Importance unchanged and is logged at debug
                                            // level.
                                            Importance = Int32.Parse(arrColVal[0].ToString());
                                            Importance = Importance + 1;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    // Several columns map to Duration and are handled the same
                                    // way. A parse failure is swallowed without logging and leaves
                                    // the previous value, so Duration ends up as the last of these
                                    // columns that parsed.
                                    case "L8227":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    // Same handling as the column above; it only takes effect if
                                    // it parses and no later duration column overrides it.
                                    case "L8331":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    case "L8346":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    // A duration of text such as "1.5" or an empty string throws
                                    // in Int32.Parse and is ignored here, unlike the logged
                                    // failures elsewhere.
                                    case "L8236":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    case "L8238":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    case "L8239":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    case "L823b":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    // Stored as the value's ToString text with no trimming or
                                    // decoding.
                                    case "S42":
                                        strFrom = arrColVal[0].ToString();
                                        break;
                                    // Se1d and S70 both write the subject, so enumeration order
                                    // decides which one survives.
                                    case "Se1d":
                                        strSubject = arrColVal[0].ToString();
                                        break;
                                    case "S70":
                                        strSubject = arrColVal[0].ToString();
                                        break;
                                    // This is the value AddItemToGlobalHash later uses as its
                                    // folder key.
                                    case "Q6748":
                                        strFolderId = arrColVal[0].ToString();
                                        break;
                                    case "N67b0":
                                        strJournalId = arrColVal[0].ToString();
                                        break;
                                    // The list is read again from the dictionary under the same
                                    // key, which gives the same list as arrColVal. Nothing is
                                    // built unless GetAttachmentIds returns true with a non-null
                                    // array. The previous array is then replaced by a new one
                                    // sized to the ID count and filled in ID order; three IDs give
                                    // three slots, each loaded with this item's table name.
                                    case "N67b3":
                                        try
                                        {
                                            ArrayList arrEntryValue = null;
                                            arrEntryValue = p_dictColVal["N67b3"];
                                            if (arrEntryValue[0] != null)
                                            {
                                                string strEntryValue = arrEntryValue[0].ToString();
                                                string[] arrEntryIds = null;
                                                if (EdbAttachment.GetAttachmentIds(strEntryValue, out arrEntryIds))
                                                {
                                                    if (arrEntryIds != null)
                                                    {
                                                        objJrnlAttachment = new EdbAttachment[arrEntryIds.Length];
                                                        for (int intAttCounter = 0; intAttCounter < arrEntryIds.Length; intAttCounter++)
                                                        {
                                                            EdbAttachment objAttachment = null;
                                                            // The result is stored even if GetAttachment leaves
                                                            // it null, so callers must allow null slots in
                                                            // objJrnlAttachment.
                                                            EdbAttachment.GetAttachment(arrEntryIds[intAttCounter], false, p_strTableName, out objAttachment);
                                                            objJrnlAttachment[intAttCounter] = objAttachment;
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
                                        break;

                                    // Entry-type columns: some count only when the page size
                                    // equals the EXCHANGE2003 or EXCHANGE2007 value, and their
                                    // value is discarded on any other page size; the later group
                                    // further down is taken whatever the page size.
                                    case "S829e":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                        {
                                            EntryType = arrColVal[0].ToString();
                                        }
                                        break;
                                    case "S829f":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                        {
                                            EntryType = arrColVal[0].ToString();
                                        }
                                        break;
                                    // Only on the EXCHANGE2007 page size; on other page sizes this
                                    // column leaves EntryType as it was.
                                    case "S801a":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            EntryType = arrColVal[0].ToString();
                                        }
                                        break;
                                    case "S8231":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            EntryType = arrColVal[0].ToString();
                                        }
                                        break;
                                    case "S8036":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            EntryType = arrColVal[0].ToString();
                                        }
                                        break;
                                    case "S8236":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            EntryType = arrColVal[0].ToString();
                                        }
                                        break;
                                    // From here the entry-type columns are taken unconditionally,
                                    // so on any page size they overwrite a value set earlier,
                                    // including the "Phone Call" default.
                                    case "S832b":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S8221":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S8341":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S8340":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S832f":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S8330":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S8232":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S8233":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    // MS813a sets Companies on any page size, while MS8028 and
                                    // MS800c below count only on the EXCHANGE2007 page size.
                                    case "MS813a":
                                        Companies = arrColVal[0].ToString();
                                        break;
                                    case "MS8028":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            Companies = arrColVal[0].ToString();
                                        }
                                        break;
                                    case "MS800c":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            Companies = arrColVal[0].ToString();
                                        }
                                        break;
                                    // The raw value is stored only on the EXCHANGE2007 page size,
                                    // but GetCommaSeparated runs either way, so on other page
                                    // sizes it reformats whatever Categories already held.
                                    case "MS8008":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            Categories = arrColVal[0].ToString();
                                        }
                                        Categories = GetCommaSeparated(Categories);
                                        break;

                                    case "MS8025":
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            Categories = arrColVal[0].ToString();
                                        }
                                        Categories = GetCommaSeparated(Categories);
                                        break;
                                    // Stored and reformatted on every page size, replacing any
                                    // categories set by an earlier column.
                                    case "MS80db":
                                        Categories = arrColVal[0].ToString();
                                        Categories = GetCommaSeparated(Categories);
                                        break;
                                    // The comparison is exact and case-sensitive, so only the text
                                    // "true" sets the flag; "True" or "1" leave it false.
                                    case "Be1b":
                                        if (arrColVal[0].ToString() == "true")
                                        {
                                            boolHasAttachment = true;
                                        }
                                        else
                                        {
                                            boolHasAttachment = false;
                                        }
                                        break;
                                    // The hex text is turned into bytes and decoded with the
                                    // encoding that GetCodePageEncoding picks from the whole
                                    // column dictionary, so a code-page column affects the body
                                    // regardless of the order in which columns are visited.
                                    case "N1013":
                                        try
                                        {
                                            string hexVal = arrColVal[0].ToString();
                                            byte[] data = EdbHelper.HexStringToByteArray(hexVal);
                                            Encoding objEncoding = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                            strBody = objEncoding.GetString(data);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    // N1013 and S1000 both write strBody, and whichever is visited
                                    // later replaces the other.
                                    case "S1000":
                                        strBody = arrColVal[0].ToString();
                                        break;
                                    // Start-time columns are tied to page sizes: T8199 to
                                    // EXCHANGE2003, T81be and T81cd to EXCHANGE2007, T8144 to
                                    // EXCHANGE2010_32K, and T8225 to none. Each value is a count
                                    // of 100-nanosecond file-time ticks; a negative or
                                    // out-of-range count throws, is logged, and leaves StartTime
                                    // unchanged.
                                    case "T8199":
                                        try
                                        {
                                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                            {
                                                long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                                StartTime = DateTime.FromFileTime(fileTime);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "T81be":
                                        try
                                        {
                                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                            {
                                                long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                                StartTime = DateTime.FromFileTime(fileTime);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "T81cd":
                                        try
                                        {
                                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                            {
                                                long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                                StartTime = DateTime.FromFileTime(fileTime);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "T8144":
                                        try
                                        {
                                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                            {
                                                long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                                StartTime = DateTime.FromFileTime(fileTime);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    // Taken on any page size, so it can replace a start time set
                                    // by a page-size-specific column visited earlier.
                                    case "T8225":
                                        try
                                        {
                                            long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                            StartTime = DateTime.FromFileTime(fileTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    // The file time is converted to local time and then kept only
                                    // as culture-formatted text, so later comparisons must parse
                                    // it back.
                                    case "T8226":
                                        try
                                        {
                                            long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                            DateTime dtEndDate = DateTime.FromFileTime(fileTime);
                                            strEndDate = dtEndDate.ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    // This message-class text is what SetDatatableValues filters
                                    // on when building the folder table.
                                    case "S1a":
                                        strType = arrColVal[0].ToString();
                                        break;
                                    // Skipped when the value is empty or starts with "0000";
                                    // otherwise GetRecipients fills To, CC and BCC through the ref
                                    // fields, and any failure is logged at debug level.
                                    case "N67b4":
                                        try
                                        {
                                            string strEntryValue = arrColVal[0].ToString();
                                            if (!strEntryValue.StartsWith("0000") && strEntryValue != "")
                                            {
                                                EdbRecipient.GetRecipients(strEntryValue, ref m_objTo, ref m_objCC, ref m_objBCC);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;

                                    // Unrecognised columns are ignored, although they still
                                    // trigger the EntryType default below.
                                    default:
                                        break;

                                }
                                // This runs after every column with a non-null first value, not
                                // once after the loop, so the default may be set early and later
                                // replaced by an entry-type column; it never replaces a value that
                                // is already set.
                                if (EntryType == null)
                                {
                                    EntryType = "Phone Call";
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.m_objLogFile.Error(ex.Message);
                        EdbEngine.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                // The RTF body is tried only when no plain body was found. The N1009 hex text
                // becomes bytes and goes through the LZFu decoder, and strRTFBody is set only when
                // the decoder reports success.
                if (strBody == null || strBody == "")
                {
                    ArrayList arrCompressedRTFValues = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        arrCompressedRTFValues = p_dictColVal["N1009"];
                        // An empty N1009 list makes this index throw outside the inner try, which
                        // reaches the outer catch and makes the method return false.
                        if (arrCompressedRTFValues[0] != null)
                        {
                            try
                            {
                                byte[] arrBytes = EdbHelper.HexStringToByteArray(arrCompressedRTFValues[0].ToString());
                                string strReadableData = null;
                                if (EdbHelper.LzfuDecoderVersion2(arrBytes, out strReadableData))
                                {
                                    strRTFBody = strReadableData;
                                }
                            }
                            catch (Exception ex)
                            {
                                EdbEngine.m_objLogFile.Debug(ex.Message);
                                EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                            }
                        }
                    }
                }
                // Reached only when nothing escaped to the outer catch; per-column failures above
                // do not prevent a true result.
                res = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Splits multi-value text into comma-joined parts by first reading a run of length bytes
        /// from its UTF-8 bytes. Each pair of neighbouring bytes with an even difference gives a
        /// part length of half that difference; the first odd difference ends the run, and part
        /// reading restarts at the byte that ended it. Example: bytes 04 08 61 62 63 give one
        /// length of 2 ((8-4)/2); 97-8 is odd, so the run stops, reading restarts at 61, and the
        /// result is "ab,c".
        /// </summary>
        private string GetCommaSeparated(string p_strCategories)
        {
            string strReturn = p_strCategories;
            // The string is turned back into UTF-8 bytes, so every position and length below
            // counts bytes, not characters.
            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(strReturn);
            string strMV = "";
            byte first = 0;
            byte second = 0;
            int length = 0;
            int index = 0;
            int byteslength;
            // Collects one part length for each even difference, in the order they appear.
            ArrayList arrLength = null;
            // Counts the bytes consumed by the length scan, which decides where part reading
            // restarts.
            int pos = 0;
            // Set when any collected length is negative, which happens when a byte is lower than
            // the one before it; it moves the restart point one byte further back.
            bool boolBiasByOne = false;
            try
            {
                MemoryStream ms = new MemoryStream(byteData);
                BinaryReader br = new BinaryReader(ms);
                arrLength = new ArrayList();
                // The loop ends either on an odd difference or when ReadByte runs past the end. In
                // the second case the EndOfStreamException goes to the catch while strMV is still
                // empty, so input shorter than two bytes, or whose differences are all even,
                // returns an empty string.
                while (true)
                {
                    index++;
                    // Position is zero only on the first pass, which needs two bytes to form the
                    // first difference; later passes slide the two-byte window forward by one
                    // byte.
                    if (br.BaseStream.Position == 0)
                    {
                        first = br.ReadByte();
                        second = br.ReadByte();
                        pos = pos + 2;
                    }
                    else
                    {
                        first = second;
                        second = br.ReadByte();
                        pos++;
                        // A byte of 194 or more, the range of UTF-8 lead bytes for multi-byte
                        // sequences, is replaced by the byte after it, so the difference is taken
                        // against that following byte, and pos counts both bytes.
                        if (second >= 194)
                        {
                            second = br.ReadByte();
                            pos++;
                        }
                    }
                    byteslength = second - first;
                    // An odd difference marks the end of the length run; the byte just read is
                    // treated as the first data byte.
                    if ((byteslength % 2) != 0)
                    {
                        break;
                    }
                    // Halving an even number needs no rounding; a falling pair gives a negative
                    // length, for example 6 after 10 gives -2.
                    length = byteslength / 2;
                    arrLength.Add(length);
                }
                // Any single negative length is enough to switch the restart point for the whole
                // string.
                for (int occColumn = 0; occColumn < arrLength.Count; occColumn++)
                {
                    if (Int32.Parse(arrLength[occColumn].ToString()) < 0)
                    {
                        boolBiasByOne = true;
                    }
                }

                // Without negatives, pos - 1 points at the byte that ended the scan; with one, pos
                // - 2 starts one byte earlier. In the example above pos is 3, so reading restarts
                // at offset 2, the byte 61.
                if (boolBiasByOne)
                {
                    br.BaseStream.Position = pos - 2;
                }
                else
                {
                    br.BaseStream.Position = pos - 1;
                }
                // Each part is read as that many bytes, decoded as UTF-8 and followed by a comma.
                // ReadBytes returns a shorter array near the end of the stream, while a negative
                // length makes it throw, leaving strMV with only the parts already appended.
                for (int intMVOccColumn = 0; intMVOccColumn < arrLength.Count; intMVOccColumn++)
                {
                    Int32 intEachMVLength = 0;
                    intEachMVLength = Int32.Parse(arrLength[intMVOccColumn].ToString());
                    byte[] value1 = br.ReadBytes(intEachMVLength);
                    strMV = strMV + System.Text.Encoding.UTF8.GetString(value1) + ",";
                }
                // Whatever follows the last part is appended with no comma after it; when nothing
                // remains, the text ends with the comma of the last part.
                byte[] value = br.ReadBytes((int)(br.BaseStream.Length - br.BaseStream.Position));
                strMV = strMV + System.Text.Encoding.UTF8.GetString(value);
            }
            catch (Exception ex)
            {
                // Errors are logged, and the text built so far is returned instead of the original
                // input.
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return strMV;
        }

        /// <summary>
        /// Set jorunal entry properties
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Follows the same flow as SetMessageTableFields but uses the column names for
            // 2010-layout tables and checks no page size: every listed column is taken whenever it
            // is present, categories are stored as raw text without GetCommaSeparated, and
            // recipients are parsed without the empty or "0000" guard. The result means the same
            // as in the other parser.
            bool res = false;
            try
            {
                foreach (String colName in p_dictColVal.Keys)
                {
                    ArrayList arrColVal = p_dictColVal[colName];
                    try
                    {
                        if (arrColVal != null)
                        {
                            if (arrColVal[0] != null)
                            {
                                switch (colName)
                                {
                                    case "L26":
                                        try
                                        {
                                            // Same plus-one shift as in the other parser: a stored
                                            // "1" becomes 2.
                                            Importance = Int32.Parse(arrColVal[0].ToString());
                                            Importance = Importance + 1;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    // The duration columns for this layout. Parse failures are
                                    // silently ignored, so the last column that parses decides
                                    // Duration.
                                    case "L8210":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    case "L8130":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    case "L811a":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;

                                    case "L826a":
                                        try
                                        {
                                            string str = Convert.ToString(arrColVal[0]);
                                            Duration = Int32.Parse(str);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    case "S42":
                                        strFrom = arrColVal[0].ToString();
                                        break;
                                    case "Se1d":
                                        strSubject = arrColVal[0].ToString();
                                        break;
                                    case "S70":
                                        strSubject = arrColVal[0].ToString();
                                        break;
                                    case "Q6748":
                                        strFolderId = arrColVal[0].ToString();
                                        break;
                                    case "N67b0":
                                        strJournalId = arrColVal[0].ToString();
                                        break;
                                    // Builds the attachment array exactly as the other parser
                                    // does, replacing any earlier array and leaving null slots
                                    // wherever GetAttachment returns none.
                                    case "N67b3":
                                        try
                                        {
                                            ArrayList arrEntryValue = null;
                                            arrEntryValue = p_dictColVal["N67b3"];
                                            if (arrEntryValue[0] != null)
                                            {
                                                string strEntryValue = arrEntryValue[0].ToString();
                                                string[] arrEntryIds = null;
                                                if (EdbAttachment.GetAttachmentIds(strEntryValue, out arrEntryIds))
                                                {
                                                    if (arrEntryIds != null)
                                                    {
                                                        objJrnlAttachment = new EdbAttachment[arrEntryIds.Length];
                                                        for (int intAttCounter = 0; intAttCounter < arrEntryIds.Length; intAttCounter++)
                                                        {
                                                            EdbAttachment objAttachment = null;
                                                            EdbAttachment.GetAttachment(arrEntryIds[intAttCounter], false, p_strTableName, out objAttachment);
                                                            objJrnlAttachment[intAttCounter] = objAttachment;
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
                                        break;


                                    // All four entry-type columns apply on any page size, and the
                                    // last one visited replaces the "Phone Call" default or any
                                    // earlier value.
                                    case "S8015":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S8115":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S812d":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    case "S801e":
                                        EntryType = arrColVal[0].ToString();
                                        break;
                                    // Either companies column may win depending on enumeration
                                    // order; the text is stored as is.
                                    case "MS8007":
                                        Companies = arrColVal[0].ToString();
                                        break;
                                    case "MS8010":
                                        Companies = arrColVal[0].ToString();
                                        break;
                                    // Categories are kept as the raw column text here, so callers
                                    // see a different format than the GetCommaSeparated output of
                                    // the other parser.
                                    case "MS8003":
                                        Categories = arrColVal[0].ToString();
                                        break;
                                    case "MS800e":
                                        Categories = arrColVal[0].ToString();
                                        break;
                                    case "Be1b":
                                        if (arrColVal[0].ToString() == "true")
                                        {
                                            boolHasAttachment = true;
                                        }
                                        else
                                        {
                                            boolHasAttachment = false;
                                        }
                                        break;
                                    // As in the other parser, the body bytes are decoded with the
                                    // code page chosen from the whole dictionary, and a failure
                                    // leaves strBody unchanged.
                                    case "N1013":
                                        try
                                        {
                                            string hexVal = arrColVal[0].ToString();
                                            byte[] data = EdbHelper.HexStringToByteArray(hexVal);
                                            Encoding objEncoding = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                            strBody = objEncoding.GetString(data);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "S1000":
                                        strBody = arrColVal[0].ToString();
                                        break;
                                    // Five start-time columns all write StartTime with no
                                    // page-size check, so the last one visited that converts
                                    // successfully wins; a value that fails conversion is logged
                                    // and skipped.
                                    case "T80a9":
                                        try
                                        {
                                            long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                            StartTime = DateTime.FromFileTime(fileTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "T820e":
                                        try
                                        {
                                            long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                            StartTime = DateTime.FromFileTime(fileTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "T8094":
                                        try
                                        {
                                            long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                            StartTime = DateTime.FromFileTime(fileTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "T8095":
                                        try
                                        {
                                            long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                            StartTime = DateTime.FromFileTime(fileTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "T8089":
                                        try
                                        {
                                            long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                            StartTime = DateTime.FromFileTime(fileTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    // Stored as culture-formatted text, the same as in the other
                                    // parser.
                                    case "T8226":
                                        try
                                        {
                                            long fileTime = Convert.ToInt64(arrColVal[0].ToString());
                                            DateTime dtEndDate = DateTime.FromFileTime(fileTime);
                                            strEndDate = dtEndDate.ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;
                                    case "S1a":
                                        strType = arrColVal[0].ToString();
                                        break;
                                    // Unlike the other parser, an empty value or one beginning
                                    // with "0000" is still handed to GetRecipients; any exception
                                    // it throws is logged at debug level.
                                    case "N67b4":
                                        try
                                        {
                                            string strEntryValue = arrColVal[0].ToString();
                                            EdbRecipient.GetRecipients(strEntryValue, ref m_objTo, ref m_objCC, ref m_objBCC);
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        }
                                        break;


                                }
                                // Applied after each non-null column, so a later entry-type column
                                // can still replace this default.
                                if (EntryType == null)
                                {
                                    EntryType = "Phone Call";
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.m_objLogFile.Error(ex.Message);
                        EdbEngine.m_objLogFile.Error(ex.StackTrace);
                    }
                }

                //For setting RTF Body
                if (strBody == null || strBody == "")
                {
                    // The same RTF fallback as the other parser: it runs only when no plain body
                    // was found, and it sets strRTFBody only on a successful LZFu decode.
                    ArrayList arrCompressedRTFValues = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        arrCompressedRTFValues = p_dictColVal["N1009"];
                        if (arrCompressedRTFValues[0] != null)
                        {
                            try
                            {
                                byte[] arrBytes = EdbHelper.HexStringToByteArray(arrCompressedRTFValues[0].ToString());
                                string strReadableData = null;
                                if (EdbHelper.LzfuDecoderVersion2(arrBytes, out strReadableData))
                                {
                                    strRTFBody = strReadableData;
                                }
                            }
                            catch (Exception ex)
                            {
                                EdbEngine.m_objLogFile.Debug(ex.Message);
                                EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                            }
                        }
                    }
                }
                // Per-column failures do not clear this; only an exception reaching the outer
                // catch yields false.
                res = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Adds the eight text columns of a folder table; the names must match exactly those that
        /// SetDatatableValues writes. "Posted on" is not written by this class, so rows added here
        /// keep DBNull in it. Calling this twice on one table throws a duplicate-column exception,
        /// which is logged and returns false.
        /// </summary>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool res = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Posted on");
                p_dtabFolderItems.Columns.Add("Start Time");
                res = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Adds a row only for the three message classes checked below; any other class returns
        /// true without adding one, so AddItemToGlobalHash still stores a newly created, empty
        /// table. A null strType throws in Replace, which is logged and returns false.
        /// </summary>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool res = false;
            try
            {
                // NUL characters are removed so that a class value with embedded or trailing NULs
                // still matches; the cleaned text is also written back into strType.
                strType = strType.Replace("\0", "");
                if (strType == "IPM.Post" || strType == "IPM.Activity" || strType == "IPM.Journal")
                {
                    DataRow dtRow = p_dtabFolderItems.NewRow();
                    dtRow["Id"] = strJournalId;
                    dtRow["From"] = strFrom;
                    dtRow["Subject"] = strSubject;
                    dtRow["Type"] = strType;
                    dtRow["FolderID"] = strFolderId;
                    // The flag is stored as "True" or "False" text, and the start time as
                    // culture-formatted text; an item with no usable start-time column shows the
                    // default DateTime's text.
                    dtRow["Has Attachment"] = boolHasAttachment.ToString();
                    dtRow["Start Time"] = StartTime.ToString();
                    p_dtabFolderItems.Rows.Add(dtRow);
                }
                res = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Add the current item to the global hash table
        /// Gets the datatble from the hash table if table contains the current folder Id and updates the datatable.
        /// If the has table does not contain the folder ID then adds a new entry to the hash table with key as folder id and value as data table
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            // Must be called after a parser has set strFolderId and strType. A null folder ID
            // makes Hashtable.Contains throw ArgumentNullException, which is caught and returns
            // false, so the item is not added to any folder table.
            bool res = false;
            DataTable dtabFolderItems = null;
            try
            {
                if (EdbFolder.hshFidDatatableMap.Contains(strFolderId))
                {
                    // The row is added to the DataTable object already held in the map, so storing
                    // it back under the same key only reassigns the same reference.
                    dtabFolderItems = (DataTable)EdbFolder.hshFidDatatableMap[strFolderId];
                    res = SetDatatableValues(ref dtabFolderItems);
                    if (res)
                    {
                        EdbFolder.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
                else
                {
                    // A new table is shaped first and stored only if both shaping and filling
                    // succeed, so a failure leaves no half-built table in the shared map.
                    dtabFolderItems = new DataTable();
                    res = InitializeDatatable(ref dtabFolderItems);
                    if (res)
                    {
                        res = SetDatatableValues(ref dtabFolderItems);
                    }
                    if (res)
                    {
                        EdbFolder.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return res;
        }

        /// <summary>
        /// Sets the properties from ViewTablemethod if anything got missed in reading message tables
        /// </summary>
        /// <param name="p_dtRow">Data Row which is in view table</param>
        internal bool SetPropertiesFromViewTable(DataRow p_dtRow)
        {
            // Copies only the subject and replaces whatever the message-table parse set, even with
            // empty text, since a DBNull cell converts to "". A missing "Subject" column or a null
            // row throws, is swallowed without logging, and returns false.
            bool res = false;
            try
            {
                strSubject = p_dtRow["Subject"].ToString();
                res = true;
            }
            catch
            {
            }
            return res;
        }
    }
}
