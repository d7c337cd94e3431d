/*
 * Turns one set of column values read from an Edb table into a task object, then adds a summary
 * row for that task to a per-folder DataTable. A caller creates the task through the internal
 * constructor and fills it with SetMessageTableFields or SetMessageTableFields_2010, each taking a
 * dictionary that maps column keys to value lists. Only after that should AddItemToGlobalHash run,
 * because it reads the folder id, subject, sender and other strings the parsers set. Both parsers
 * handle each key in a switch, log and skip a key that fails, and decode a compressed body column
 * only when no plain body was found. For some keys, whether the value is used depends on the
 * static EdbFileHeader.m_intPageSize.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using log4net;



namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds the fields recovered for one task item: dates, status, importance, recipients, body
    /// text and attachments. Most setters are internal, so outside this assembly the values come
    /// only from the parsing methods below. The string properties under "For Global Hash" are the
    /// ones copied into the per-folder DataTable rows.
    /// </summary>
    public class EdbTask
    {
        /// <summary>
        /// Static, so every EdbTask instance shares this one Hashtable; none of the methods shown
        /// here read or write it.
        /// </summary>
        internal static Hashtable m_hshTaskMap = new Hashtable();

        //Attachment List
        public EdbAttachment[] objTaskAttachment = null;
        /// <summary>
        /// Filled by the parsers from several start-date columns through DateTime.FromFileTime. If
        /// no such column parses, it keeps the default DateTime value, which is DateTime.MinValue.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Task billing information
        /// </summary>
        public string BillingInformation { get; internal set; }
        /// <summary>
        /// Categories into which the task item is grouped
        /// </summary>
        public string Categories { get; internal set; }
        /// <summary>
        /// Name of all the companies with which the task owner collaborates
        /// </summary>
        public string Companies { get; internal set; }
        /// <summary>
        /// Copied as text from a single column in SetMessageTableFields; SetMessageTableFields_2010
        /// never assigns it, so under that path it stays null.
        /// </summary>
        public string FlagRequest { get; internal set; }
        /// <summary>
        /// The constructor starts this at EnumMsgImportance.IMPORTANCE_NORMAL, and the "L26"
        /// handler replaces it with the stored number plus one. If that column is missing or does
        /// not parse, the constructor default remains.
        /// </summary>
        public int Importance { get; internal set; }
        /// <summary>
        /// Mileage for the task
        /// </summary>
        public string Mileage { get; internal set; }
        /// <summary>
        /// Task owner
        /// </summary>
        public string Owner { get; internal set; }

        /// <summary>
        /// Recipient arrays are kept as plain fields instead of auto-properties because
        /// EdbRecipient.GetRecipients fills them through ref parameters, and C# cannot pass a
        /// property by ref. The To, CC and BCC properties just expose these fields.
        /// </summary>
        private EdbRecipient[] m_objTo = null;
        private EdbRecipient[] m_objCC = null;
        private EdbRecipient[] m_objBCC = null;
        /// <summary>
        /// Name of recipients
        /// </summary>
        public EdbRecipient[] To { get { return m_objTo; } internal set { m_objTo = value; } }
        public EdbRecipient[] CC { get { return m_objCC; } internal set { m_objCC = value; } }
        public EdbRecipient[] BCC { get { return m_objBCC; } internal set { m_objBCC = value; } }
        /// <summary>
        /// Progress, as a percentage
        /// </summary>
        public int PercentComplete { get; internal set; }
        /// <summary>
        /// Assignment Status
        /// </summary>
        public int TaskStatus { get; internal set; }
        /// <summary>
        /// Deadline
        /// </summary>
        public DateTime DueDate { get; internal set; }

        // For Global Hash
        public string strFolderId { get; internal set; }
        /// <summary>
        /// Set from one column by both parsers and written to the "Id" cell of the folder row. It
        /// is kept as the column's raw text.
        /// </summary>
        public string strTaskId { get; internal set; }
        public string strFrom { get; internal set; }
        public string strSubject { get; internal set; }
        /// <summary>
        /// Defaults to false. The "Be1b" handler sets it, and SetDatatableValues writes it into the
        /// "Has Attachment" cell as text through bool.ToString.
        /// </summary>
        public bool boolHasAttachment { get; internal set; }

        /// <summary>
        /// Filled only by the fallback that runs after the key loop, and only when no plain body
        /// was found and the decoder reports success. Otherwise it stays null.
        /// </summary>
        public string strRTFBody { get; internal set; }
        /// <summary>
        /// Exposed through bytArrMessageBody. Only SetMessageTableFields stores the decoded "N1013"
        /// bytes here; the _2010 variant decodes into a local array and leaves this null.
        /// </summary>
        internal byte[] m_btMessageBody = null;
        public byte[] bytArrMessageBody { get { return m_btMessageBody; } internal set { m_btMessageBody = value; } }
        /// <summary>
        /// Set by either of two body keys, so whichever of them the loop reaches later wins. If it
        /// ends up null or empty, the parsers fall back to the compressed body column.
        /// </summary>
        public string strBody { get; internal set; }
        /// <summary>
        /// Holds the "T39" file time turned into local time and then formatted with
        /// DateTime.ToString, so its layout follows the current culture. It becomes the "Date" cell
        /// of the folder row.
        /// </summary>
        public string strSentDate { get; internal set; }
        public string strType { get; internal set; }
        /// <summary>
        /// These string forms, not the DateTime StartDate and DueDate, are what SetDatatableValues
        /// copies into the "Start Date" and "Due Date" cells. No method shown here assigns them.
        /// </summary>
        public string strStartDate { get; internal set; }
        public string strDueDate { get; internal set; }
        /// <summary>
        /// Holds the raw text of a recurrence column. SetMessageTableFields accepts it only from
        /// keys that match the current page size, while SetMessageTableFields_2010 accepts its two
        /// keys without that check.
        /// </summary>
        public string Recurrence { get; internal set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Internal, so only code in this assembly creates tasks. Setting Importance here gives
        /// every task a normal importance until a parsed column overrides it.
        /// </summary>
        internal EdbTask()
        {
            this.Importance = (int)EnumMsgImportance.IMPORTANCE_NORMAL;
        }

        /// <summary>
        /// Fills this task from one row of column values. The dictionary key names a column and its
        /// ArrayList holds the value, of which only element 0 is read. Each key is handled inside
        /// its own try block, so a bad value is logged and the loop goes on to the next key. After
        /// the loop, if no plain body was set, the "N1009" column is hex-decoded and passed to
        /// EdbHelper.lzfuDecoder to fill strRTFBody. Returns true whenever the loop and fallback
        /// finish, even if single keys failed; an exception outside the per-key handlers makes it
        /// return false. p_strTableName is forwarded to EdbAttachment.GetAttachment.
        /// </summary>
        internal bool SetMessageTableFields(ref Dictionary<string, System.Collections.ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Stays false unless the whole body of the outer try finishes, so any exception
            // escaping the per-key handlers shows up as a false result.
            bool bRetVal = false;
            try
            {
                ArrayList arLst = null;
                // Several keys map to the same property, such as three percent keys and four
                // status keys. When more than one is present, the key the enumeration reaches
                // later overwrites the earlier value.
                foreach (string str in p_dictColVal.Keys)
                {
                    arLst = p_dictColVal[str];
                    try
                    {
                        // Keys whose list is null, or whose first element is null, are skipped
                        // here. An empty list makes arLst[0] throw, which lands in the per-key
                        // catch below and is logged as an error.
                        if (arLst != null && arLst[0] != null)
                        {
                            // Keys not listed in the switch reach the default branch and are
                            // ignored, so adding support for a column means adding a case here.
                            switch (str)
                            {
                                // The stored value is a fraction that is scaled to a whole
                                // percent: "0.5" gives 0.5 * 100 = 50. The cast truncates toward
                                // zero, so "0.257" gives 25. float.Parse follows the current
                                // culture's decimal separator.
                                case "D8121":
                                    try
                                    {
                                        String strPercent = arLst[0].ToString();
                                        PercentComplete = (Int32)(float.Parse(strPercent) * 100);

                                        // Results outside 0 to 100 are forced to 0 instead of
                                        // being clamped: "1.5" gives 150, which becomes 0, and
                                        // "-0.25" gives -25, which also becomes 0. A parse failure
                                        // is swallowed silently and leaves the previous
                                        // PercentComplete as it was.
                                        if (PercentComplete < 0 || PercentComplete > 100)
                                        {
                                            PercentComplete = 0;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                // Same conversion as the case above, for another key that carries
                                // the percent value. Whichever of these keys is processed last
                                // decides PercentComplete.
                                case "D8147":
                                    try
                                    {
                                        String strPercent = arLst[0].ToString();
                                        PercentComplete = (Int32)(float.Parse(strPercent) * 100);

                                        if (PercentComplete < 0 || PercentComplete > 100)
                                        {
                                            PercentComplete = 0;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                case "D815e":
                                    try
                                    {
                                        String strPercent = arLst[0].ToString();
                                        PercentComplete = (Int32)(float.Parse(strPercent) * 100);

                                        if (PercentComplete < 0 || PercentComplete > 100)
                                        {
                                            PercentComplete = 0;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                // There is no local try here, so a value that is not an integer
                                // throws into the per-key catch, is logged at Error level, and
                                // leaves TaskStatus unchanged.
                                case "L8120":
                                    TaskStatus = Int32.Parse(arLst[0].ToString());
                                    break;

                                case "L8133":
                                    TaskStatus = Int32.Parse(arLst[0].ToString());
                                    break;

                                case "L8146":
                                    TaskStatus = Int32.Parse(arLst[0].ToString());
                                    break;

                                case "L815d":
                                    TaskStatus = Int32.Parse(arLst[0].ToString());
                                    break;

                                // Unlike the status cases, a parse failure here is caught and
                                // logged at Debug level, and Importance keeps its constructor
                                // default.
                                case "L26":
                                    try
                                    {
                                        Importance = Int32.Parse(arLst[0].ToString());
                                        // Shifts the stored number up by one before keeping it: a
                                        // stored 0 becomes 1 and a stored 2 becomes 3. Code that
                                        // reads Importance gets the shifted value.
                                        Importance = Importance + 1;
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // Categories and Companies keep the column's text exactly as
                                // ToString returns it. No splitting or trimming is done.
                                case "MS80db":
                                    Categories = arLst[0].ToString();
                                    break;

                                case "MS8008":
                                    Categories = arLst[0].ToString();
                                    break;

                                case "MS8025":
                                    Categories = arLst[0].ToString();
                                    break;

                                case "MS813a":
                                    Companies = arLst[0].ToString();
                                    break;

                                case "MS800c":
                                    Companies = arLst[0].ToString();
                                    break;

                                // Owner can also be set by "S801b" when the page size is not the
                                // Exchange 2003 value, so the last of these keys processed wins.
                                case "S8122":
                                    Owner = arLst[0].ToString();
                                    break;

                                case "S8037":
                                    Owner = arLst[0].ToString();
                                    break;

                                // The value is a text blob that EdbRecipient.GetRecipients parses
                                // into the To, CC and BCC arrays. Errors are logged at Debug level
                                // and leave those arrays as they were.
                                case "N67b4":
                                    try
                                    {
                                        string strTemp = arLst[0].ToString();
                                        // Values that start with "0000" or are empty are skipped,
                                        // so GetRecipients never sees them and the recipient
                                        // fields keep their earlier values, null by default.
                                        if (!strTemp.StartsWith("0000") && strTemp != "")
                                        {
                                            // Passing the backing fields by ref lets GetRecipients
                                            // replace all three arrays in one call.
                                            EdbRecipient.GetRecipients(strTemp, ref m_objTo, ref m_objCC, ref m_objBCC);
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // Recurrence keys are split by file layout: this key and the next
                                // two are used only when EdbFileHeader.m_intPageSize equals
                                // PageSize.EXCHANGE2003. With any other page size the value is
                                // ignored without logging.
                                case "N8136":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                        {
                                            string strRecurrenceCol = arLst[0].ToString();

                                            // ToString on the non-null element is checked against
                                            // null again before it is stored, so a null result
                                            // leaves any earlier Recurrence in place.
                                            if (strRecurrenceCol != null)
                                            {
                                                Recurrence = strRecurrenceCol;
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "N818d":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                        {
                                            string strRecurrenceCol = arLst[0].ToString();

                                            if (strRecurrenceCol != null)
                                            {
                                                Recurrence = strRecurrenceCol;
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "N818b":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                        {
                                            string strRecurrenceCol = arLst[0].ToString();

                                            if (strRecurrenceCol != null)
                                            {
                                                Recurrence = strRecurrenceCol;
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // This key and the three after it are used only when the page size
                                // equals PageSize.EXCHANGE2007. The text handling matches the
                                // three keys above.
                                case "N8017":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            string strRecurrenceCol = arLst[0].ToString();

                                            if (strRecurrenceCol != null)
                                            {
                                                Recurrence = strRecurrenceCol;
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "N8172":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            string strRecurrenceCol = arLst[0].ToString();

                                            if (strRecurrenceCol != null)
                                            {
                                                Recurrence = strRecurrenceCol;
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "N815b":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            string strRecurrenceCol = arLst[0].ToString();

                                            if (strRecurrenceCol != null)
                                            {
                                                Recurrence = strRecurrenceCol;
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "N81ae":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007)
                                        {
                                            string strRecurrenceCol = arLst[0].ToString();

                                            if (strRecurrenceCol != null)
                                            {
                                                Recurrence = strRecurrenceCol;
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // The same key goes to different properties depending on layout:
                                // with the EXCHANGE2003 page size it is billing information, and
                                // with any other page size it becomes Owner.
                                case "S801b":
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                    {
                                        BillingInformation = arLst[0].ToString();
                                    }
                                    else
                                    {
                                        Owner = arLst[0].ToString();
                                    }
                                    break;

                                case "S800b":
                                    BillingInformation = arLst[0].ToString();
                                    break;

                                case "S802a":
                                    FlagRequest = arLst[0].ToString();
                                    break;

                                case "S814a":
                                    Mileage = arLst[0].ToString();
                                    break;

                                case "S816e":
                                    Mileage = arLst[0].ToString();
                                    break;

                                // The sender text is kept unchanged and ends up in the "From" cell
                                // of the folder row.
                                case "S42":
                                    strFrom = arLst[0].ToString();
                                    break;

                                // Two keys can supply the subject; whichever the loop reaches
                                // later wins. SetPropertiesFromViewTable can also overwrite it
                                // from a view row.
                                case "Se1d":
                                    strSubject = arLst[0].ToString();
                                    break;

                                case "S70":
                                    strSubject = arLst[0].ToString();
                                    break;

                                // The folder id becomes the lookup key in
                                // EdbFolder.hshFidDatatableMap when AddItemToGlobalHash runs, so a
                                // task missing this column has no folder to be filed under.
                                case "Q6748":
                                    strFolderId = arLst[0].ToString();
                                    break;

                                case "N67b0":
                                    strTaskId = arLst[0].ToString();
                                    break;

                                // The comparison is exact and case-sensitive, so only the text
                                // "true" sets the flag. Any other text sets it to false.
                                case "Be1b":
                                    if (arLst[0].ToString() == "true")
                                    {
                                        boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        boolHasAttachment = false;
                                    }
                                    break;

                                // The column holds the body as a hex string. It is turned into
                                // bytes, kept in bytArrMessageBody, and then decoded to text.
                                case "N1013":
                                    try
                                    {
                                        string strBodyCol = arLst[0].ToString();
                                        bytArrMessageBody = EdbHelper.HexStringToByteArray(strBodyCol);
                                        // The encoding is chosen from the whole dictionary, not
                                        // from this column alone, so it depends on whatever
                                        // code-page column EdbHelper.GetCodePageEncoding looks
                                        // for. A failure at any step is logged at Debug level and
                                        // strBody stays as it was.
                                        Encoding enc = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                        strBody = enc.GetString(bytArrMessageBody);
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // A second source of body text. Whichever of this key and "N1013"
                                // is processed later decides strBody.
                                case "S1000":
                                    strBody = arLst[0].ToString();
                                    break;

                                // The column is a Windows file time. Convert.ToInt64 throws on
                                // text that is not numeric, and the handler logs that at Debug
                                // level and leaves strSentDate unchanged.
                                case "T39":
                                    try
                                    {
                                        long lngtimestamp = Convert.ToInt64(arLst[0].ToString());
                                        // DateTime.FromFileTime counts 100-nanosecond intervals
                                        // from 1601-01-01 UTC and returns local time. A negative
                                        // or out-of-range value throws and is logged the same way.
                                        DateTime timestamp = DateTime.FromFileTime(lngtimestamp);

                                        strSentDate = timestamp.ToString();
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "S1a":
                                    strType = arLst[0].ToString();
                                    break;

                                case "S808b":
                                    BillingInformation = arLst[0].ToString();
                                    break;

                                // This key and the next two fill StartDate from file-time text.
                                // Empty text is skipped, and text that does not parse or is out of
                                // range is logged at Debug level.
                                case "T811e":
                                    try
                                    {
                                        String strStartDateCol = arLst[0].ToString();
                                        // The empty check keeps Int64.Parse from throwing on a
                                        // blank column, so a blank start date leaves StartDate at
                                        // its default instead of producing a log entry.
                                        if (strStartDateCol != null && strStartDateCol != "")
                                        {
                                            this.StartDate = DateTime.FromFileTime(Int64.Parse(strStartDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T8144":
                                    try
                                    {
                                        String strStartDateCol = arLst[0].ToString();
                                        if (strStartDateCol != null && strStartDateCol != "")
                                        {
                                            this.StartDate = DateTime.FromFileTime(Int64.Parse(strStartDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T81cd":
                                    try
                                    {
                                        String strStartDateCol = arLst[0].ToString();
                                        if (strStartDateCol != null && strStartDateCol != "")
                                        {
                                            this.StartDate = DateTime.FromFileTime(Int64.Parse(strStartDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // This key and the next two fill DueDate in the same way. The last
                                // valid one processed wins.
                                case "T811f":
                                    try
                                    {
                                        string strDueDateCol = arLst[0].ToString();
                                        if (strDueDateCol != null && strDueDateCol != "")
                                        {
                                            this.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T8145":
                                    try
                                    {
                                        string strDueDateCol = arLst[0].ToString();
                                        if (strDueDateCol != null && strDueDateCol != "")
                                        {
                                            this.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T81cc":
                                    try
                                    {
                                        string strDueDateCol = arLst[0].ToString();
                                        if (strDueDateCol != null && strDueDateCol != "")
                                        {
                                            this.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // The column lists attachment ids. Each id is resolved into an
                                // EdbAttachment loaded from p_strTableName, and the results go
                                // into objTaskAttachment in the same order as the ids.
                                case "N67b3":
                                    try
                                    {
                                        ArrayList arrAttachCol = p_dictColVal["N67b3"];
                                        if (arrAttachCol[0] != null)
                                        {
                                            string strAttachIds = arrAttachCol[0].ToString();
                                            string[] arrAttachIds = null;
                                            // The array is built only when GetAttachmentIds
                                            // returns true and gives back a non-null array.
                                            // Otherwise objTaskAttachment keeps its previous
                                            // value, which is null by default.
                                            if (EdbAttachment.GetAttachmentIds(strAttachIds, out arrAttachIds) && arrAttachIds != null)
                                            {
                                                // The array length equals the number of ids. An
                                                // empty id list therefore gives a zero-length array
                                                // rather than null.
                                                objTaskAttachment = new EdbAttachment[arrAttachIds.Length];
                                                for (int iAttach = 0; iAttach < arrAttachIds.Length; iAttach++)
                                                {
                                                    EdbAttachment objAttachment = null;
                                                    // The false argument and the table name are passed
                                                    // unchanged for every id. The bool result is not
                                                    // checked, so each slot simply receives whatever the
                                                    // out parameter holds.
                                                    EdbAttachment.GetAttachment(arrAttachIds[iAttach], false, p_strTableName, out objAttachment);
                                                    objTaskAttachment[iAttach] = objAttachment;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                default:
                                    break;

                            }

                        }
                    }
                    catch (Exception exp)
                    {
                        // Catches failures from cases without their own handler, such as the
                        // TaskStatus parses and an empty value list. It logs them at Error level
                        // and lets the loop continue with the next key.
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                }

                // The compressed body column is decoded only when neither body key produced text.
                // A task that has a plain body therefore never gets strRTFBody.
                if (strBody == null || strBody == "")
                {
                    ArrayList arrBodyCol = null;

                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        arrBodyCol = p_dictColVal["N1009"];

                        // This index sits outside the inner try, so a null or empty "N1009" list
                        // throws to the outer catch and the method returns false.
                        if (arrBodyCol[0] != null)
                        {
                            try
                            {
                                byte[] bytArrRTFBody = EdbHelper.HexStringToByteArray(arrBodyCol[0].ToString());

                                string temp;

                                // The decoded text is kept only when the decoder reports success.
                                // Exceptions from hex conversion or decoding are swallowed without
                                // logging.
                                if (EdbHelper.lzfuDecoder(bytArrRTFBody, out temp))
                                {
                                    strRTFBody = temp;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                // Reached even when individual keys failed, so true means the pass over the row
                // finished, not that every column was read.
                bRetVal = true;
            }
            catch (Exception exp)
            {
                // Only failures outside the per-key handlers and the body fallback reach here.
                // They are logged at Error level and false is returned.
                EdbEngine.m_objLogFile.Error(exp.Message);
                EdbEngine.m_objLogFile.Error(exp.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Same contract and flow as SetMessageTableFields, but for a different set of column keys.
        /// The differences are: FlagRequest is never set, the decoded body bytes are not kept, the
        /// recurrence keys ignore page size, two date keys are used only with the EXCHANGE2010_32K
        /// page size, and the compressed body goes through EdbHelper.LzfuDecoderVersion2.
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, System.Collections.ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool bRetVal = false;
            try
            {
                ArrayList arLst = null;
                foreach (string str in p_dictColVal.Keys)
                {
                    arLst = p_dictColVal[str];
                    try
                    {
                        if (arLst != null && arLst[0] != null)
                        {
                            switch (str)
                            {
                                // Same case-sensitive check as in the other parser: only the exact
                                // text "true" sets the flag.
                                case "Be1b":
                                    if (arLst[0].ToString() == "true")
                                    {
                                        boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        boolHasAttachment = false;
                                    }
                                    break;

                                // Five keys feed PercentComplete in this parser. Each scales the
                                // fraction by 100 and truncates, so "0.75" gives 75, and any
                                // result outside 0 to 100 becomes 0.
                                case "D808d":
                                    try
                                    {
                                        string strPercent = arLst[0].ToString();
                                        PercentComplete = (Int32)(float.Parse(strPercent) * 100);

                                        if (PercentComplete < 0 || PercentComplete > 100)
                                        {
                                            PercentComplete = 0;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                case "D80cd":
                                    try
                                    {
                                        string strPercent = arLst[0].ToString();
                                        PercentComplete = (Int32)(float.Parse(strPercent) * 100);

                                        if (PercentComplete < 0 || PercentComplete > 100)
                                        {
                                            PercentComplete = 0;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                case "D8147":
                                    try
                                    {
                                        string strPercent = arLst[0].ToString();
                                        PercentComplete = (Int32)(float.Parse(strPercent) * 100);

                                        if (PercentComplete < 0 || PercentComplete > 100)
                                        {
                                            PercentComplete = 0;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                case "D8121":
                                    try
                                    {
                                        string strPercent = arLst[0].ToString();
                                        PercentComplete = (Int32)(float.Parse(strPercent) * 100);

                                        if (PercentComplete < 0 || PercentComplete > 100)
                                        {
                                            PercentComplete = 0;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                case "D8098":
                                    try
                                    {
                                        string strPercent = arLst[0].ToString();
                                        PercentComplete = (Int32)(float.Parse(strPercent) * 100);

                                        if (PercentComplete < 0 || PercentComplete > 100)
                                        {
                                            PercentComplete = 0;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                // Four keys feed TaskStatus. Text that is not an integer throws
                                // into the per-key catch and leaves the previous status in place.
                                case "L808b":
                                    TaskStatus = Int32.Parse(arLst[0].ToString());
                                    break;

                                case "L8076":
                                    TaskStatus = Int32.Parse(arLst[0].ToString());
                                    break;

                                case "L80cb":
                                    TaskStatus = Int32.Parse(arLst[0].ToString());
                                    break;

                                case "L8084":
                                    TaskStatus = Int32.Parse(arLst[0].ToString());
                                    break;

                                // As in the other parser, the stored number is raised by one: a
                                // stored 1 gives Importance 2.
                                case "L26":
                                    try
                                    {
                                        Importance = Int32.Parse(arLst[0].ToString());
                                        Importance = Importance + 1;
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "MS8003":
                                    Categories = arLst[0].ToString();
                                    break;

                                case "MS800e":
                                    Categories = arLst[0].ToString();
                                    break;

                                case "MS8007":
                                    Companies = arLst[0].ToString();
                                    break;

                                // Decodes the hex body with the encoding chosen from the whole
                                // row. The bytes stay in a local array, so bytArrMessageBody is
                                // left unset by this parser.
                                case "N1013":
                                    try
                                    {
                                        string strBodyCol = arLst[0].ToString();
                                        byte[] bytArrBody = EdbHelper.HexStringToByteArray(strBodyCol);
                                        Encoding enc = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                        strBody = enc.GetString(bytArrBody);
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "N67b0":
                                    strTaskId = arLst[0].ToString();
                                    break;

                                // Same attachment resolution as in SetMessageTableFields: one
                                // EdbAttachment slot per id, looked up in p_strTableName.
                                case "N67b3":
                                    try
                                    {
                                        ArrayList arrAttachCol = p_dictColVal["N67b3"];
                                        if (arrAttachCol[0] != null)
                                        {
                                            string strAttachIds = arrAttachCol[0].ToString();
                                            string[] arrAttachIds = null;
                                            if (EdbAttachment.GetAttachmentIds(strAttachIds, out arrAttachIds) && arrAttachIds != null)
                                            {
                                                objTaskAttachment = new EdbAttachment[arrAttachIds.Length];
                                                for (int iAttach = 0; iAttach < arrAttachIds.Length; iAttach++)
                                                {
                                                    EdbAttachment objAttachment = null;
                                                    EdbAttachment.GetAttachment(arrAttachIds[iAttach], false, p_strTableName, out objAttachment);
                                                    objTaskAttachment[iAttach] = objAttachment;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // Recipient text starting with "0000", or empty, is skipped.
                                // Anything else is split into To, CC and BCC by
                                // EdbRecipient.GetRecipients through the backing fields.
                                case "N67b4":
                                    try
                                    {
                                        string strTemp = arLst[0].ToString();
                                        if (!strTemp.StartsWith("0000") && strTemp != "")
                                        {
                                            EdbRecipient.GetRecipients(strTemp, ref m_objTo, ref m_objCC, ref m_objBCC);
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // Unlike the recurrence keys in SetMessageTableFields, these two
                                // are taken for any page size, and failures are swallowed without
                                // logging.
                                case "N809d":
                                    try
                                    {
                                        Recurrence = arLst[0].ToString();
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;

                                case "N80c4":
                                    try
                                    {
                                        Recurrence = arLst[0].ToString();
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;

                                // The folder id collected here is the key AddItemToGlobalHash uses
                                // to find or create this task's folder table.
                                case "Q6748":
                                    strFolderId = arLst[0].ToString();
                                    break;

                                case "S1a":
                                    strType = arLst[0].ToString();
                                    break;

                                // In this parser only one key supplies billing information, and
                                // two keys each supply Owner and Mileage.
                                case "S8006":
                                    BillingInformation = arLst[0].ToString();
                                    break;

                                case "S42":
                                    strFrom = arLst[0].ToString();
                                    break;

                                case "S8016":
                                    Owner = arLst[0].ToString();
                                    break;

                                case "S801f":
                                    Owner = arLst[0].ToString();
                                    break;

                                case "S8125":
                                    Mileage = arLst[0].ToString();
                                    break;

                                case "S8196":
                                    Mileage = arLst[0].ToString();
                                    break;

                                case "S1000":
                                    strBody = arLst[0].ToString();
                                    break;

                                // Same file-time conversion as before: local time formatted in the
                                // current culture, with failures logged at Debug level.
                                case "T39":
                                    try
                                    {
                                        long lngtimestamp = Convert.ToInt64(arLst[0].ToString());
                                        DateTime timestamp = DateTime.FromFileTime(lngtimestamp);

                                        strSentDate = timestamp.ToString();
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // The start and due date keys from here to T8088 apply for any
                                // page size. Blank text is skipped, and text that does not parse
                                // or is out of range is logged.
                                case "T8081":
                                    try
                                    {
                                        String strStartDateCol = arLst[0].ToString();
                                        if (strStartDateCol != null && strStartDateCol != "")
                                        {
                                            this.StartDate = DateTime.FromFileTime(Int64.Parse(strStartDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T8082":
                                    try
                                    {
                                        string strDueDateCol = arLst[0].ToString();
                                        if (strDueDateCol != null && strDueDateCol != "")
                                        {
                                            this.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T80aa":
                                    try
                                    {
                                        String strStartDateCol = arLst[0].ToString();
                                        if (strStartDateCol != null && strStartDateCol != "")
                                        {
                                            this.StartDate = DateTime.FromFileTime(Int64.Parse(strStartDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T80a9":
                                    try
                                    {
                                        string strDueDateCol = arLst[0].ToString();
                                        if (strDueDateCol != null && strDueDateCol != "")
                                        {
                                            this.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T8087":
                                    try
                                    {
                                        string strDueDateCol = arLst[0].ToString();
                                        if (strDueDateCol != null && strDueDateCol != "")
                                        {
                                            this.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T8088":
                                    try
                                    {
                                        String strStartDateCol = arLst[0].ToString();
                                        if (strStartDateCol != null && strStartDateCol != "")
                                        {
                                            this.StartDate = DateTime.FromFileTime(Int64.Parse(strStartDateCol));
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                // This start-date key and the due-date key after it are used only
                                // when the page size equals PageSize.EXCHANGE2010_32K. With other
                                // page sizes they are ignored silently.
                                case "T8093":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                        {
                                            String strStartDateCol = arLst[0].ToString();
                                            if (strStartDateCol != null && strStartDateCol != "")
                                            {
                                                this.StartDate = DateTime.FromFileTime(Int64.Parse(strStartDateCol));
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                case "T8094":
                                    try
                                    {
                                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                                        {
                                            String strDueDateCol = arLst[0].ToString();
                                            if (strDueDateCol != null && strDueDateCol != "")
                                            {
                                                this.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDateCol));
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exp.Message);
                                        EdbEngine.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.m_objLogFile.Error(exp.Message);
                        EdbEngine.m_objLogFile.Error(exp.StackTrace);
                    }
                }
                // Fallback to the compressed body column, used only when no plain body text was
                // set.
                if (strBody == null || strBody == "")
                {
                    ArrayList arrBodyCol = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        arrBodyCol = p_dictColVal["N1009"];
                        if (arrBodyCol[0] != null)
                        {
                            try
                            {
                                byte[] bytArrRTFBody = EdbHelper.HexStringToByteArray(arrBodyCol[0].ToString());

                                string temp;

                                // Uses the second decoder variant. As in the other parser, the
                                // result is kept only on success, and all errors here are
                                // swallowed.
                                if (EdbHelper.LzfuDecoderVersion2(bytArrRTFBody, out temp))
                                {
                                    strRTFBody = temp;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // True means the row was walked to the end. Single keys may still have failed and
                // been logged.
                bRetVal = true;
            }
            catch (Exception exp)
            {
                EdbEngine.m_objLogFile.Error(exp.Message);
                EdbEngine.m_objLogFile.Error(exp.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Adds the ten text columns of a folder summary table. AddItemToGlobalHash calls it only
        /// for a newly created table; calling it on a table that already has these columns would
        /// throw on the duplicate names, which the catch turns into false.
        /// </summary>
        private bool InitializeDatatable(ref System.Data.DataTable p_dtabFolderItems)
        {
            bool bRetVal = false;

            try
            {
                // DataColumnCollection.Add with just a name creates a string-typed column.
                // SetDatatableValues assigns strings, and bool.ToString for the attachment flag.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Start Date");
                p_dtabFolderItems.Columns.Add("Due Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                // This column is part of the layout, but SetDatatableValues never assigns it, so
                // its cells stay DBNull.
                p_dtabFolderItems.Columns.Add("Posted on");
                bRetVal = true;
            }
            catch (Exception exp)
            {
                EdbEngine.m_objLogFile.Error(exp.Message);
                EdbEngine.m_objLogFile.Error(exp.StackTrace);
            }

            return bRetVal;
        }

        /// <summary>
        /// Appends one row describing this task to the given table, which must already have the
        /// columns from InitializeDatatable; a missing column throws and makes the method return
        /// false. The values come from the string properties the parsers set.
        /// </summary>
        private bool SetDatatableValues(ref System.Data.DataTable p_dtabFolderItems)
        {
            bool bRetVal = false;

            try
            {
                // NewRow only creates a row that matches the schema. The row becomes part of the
                // table only at Rows.Add below.
                DataRow dtRows = p_dtabFolderItems.NewRow();

                dtRows["Id"] = strTaskId;
                dtRows["From"] = strFrom;
                dtRows["Subject"] = strSubject;
                dtRows["Date"] = strSentDate;
                // Start and due cells are written only when their strings are non-empty. Otherwise
                // they stay DBNull rather than holding an empty string.
                if (strStartDate != null && strStartDate != "")
                {
                    dtRows["Start Date"] = strStartDate;
                }

                if (strDueDate != null && strDueDate != "")
                {
                    dtRows["Due Date"] = strDueDate;
                }

                dtRows["Type"] = strType;
                dtRows["FolderID"] = strFolderId;
                // Stored as text through bool.ToString, so the cell holds "True" or "False".
                dtRows["Has Attachment"] = boolHasAttachment.ToString();
                // Added last, so a failure while filling cells leaves the table unchanged.
                p_dtabFolderItems.Rows.Add(dtRows);

                bRetVal = true;
            }
            catch (Exception exp)
            {
                EdbEngine.m_objLogFile.Error(exp.Message);
                EdbEngine.m_objLogFile.Error(exp.StackTrace);
            }

            return bRetVal;
        }

        /// <summary>
        /// Files this task's summary row into the shared EdbFolder.hshFidDatatableMap, which maps a
        /// folder id to that folder's DataTable. It must run after a SetMessageTableFields variant,
        /// because strFolderId and the row values come from there. Returns true only if the row was
        /// added.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            bool bRetVal = false;

            DataTable dtbFolder = null;

            try
            {
                // Hashtable.Contains throws on a null key, so a task without a folder id ends in
                // the catch below and returns false.
                if (EdbFolder.hshFidDatatableMap.Contains(strFolderId))
                {
                    dtbFolder = (System.Data.DataTable)EdbFolder.hshFidDatatableMap[strFolderId];
                    bRetVal = SetDatatableValues(ref dtbFolder);

                    if (bRetVal)
                    {
                        // The table is the same object that was just appended to. Storing it back
                        // keeps the map entry as it is.
                        EdbFolder.hshFidDatatableMap[strFolderId] = dtbFolder;
                    }
                }
                else
                {
                    // The first task seen for a folder creates that folder's table. Each later
                    // task with the same id appends to it through the branch above.
                    dtbFolder = new System.Data.DataTable();

                    bRetVal = InitializeDatatable(ref dtbFolder);

                    if (bRetVal)
                    {
                        bRetVal = SetDatatableValues(ref dtbFolder);
                    }

                    if (bRetVal)
                    {
                        // The new table is registered only when both the column setup and the
                        // first row succeeded, so a failed first row leaves no entry for that
                        // folder.
                        EdbFolder.hshFidDatatableMap[strFolderId] = dtbFolder;
                    }
                }
            }
            catch (Exception exp)
            {
                // Logged at Error level. The map is left unchanged unless the failure happened
                // after the row was added.
                EdbEngine.m_objLogFile.Error(exp.Message);
                EdbEngine.m_objLogFile.Error(exp.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Sets only the subject, taken from a DataRow that has a "Subject" column. No other
        /// property is touched.
        /// </summary>
        internal bool SetPropertiesFromViewTable(DataRow p_dtRow)
        {
            bool bRetVal = false;
            try
            {
                // A DBNull cell becomes an empty string through ToString. A missing "Subject"
                // column throws, and the empty catch turns that into false without logging.
                this.strSubject = p_dtRow["Subject"].ToString();
                bRetVal = true;
            }
            catch { }
            // True only when the subject was read. The row is never changed.
            return bRetVal;
        }
    }
}
