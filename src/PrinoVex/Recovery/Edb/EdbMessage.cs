/*
 * Holds one mail item read from an EDB store and fills it from a table row, which arrives as a
 * dictionary from column names to value lists. SetFields reads the summary columns.
 * SetMessageTableFields either hands an embedded EML stream to a Chilkat Email object, or reads
 * body, subject, flags, attachments, recipients and sender column by column, decompressing
 * compressed RTF with the LZFu decoders below. AddItemToGlobalHash then appends a summary row to
 * the folder's DataTable in EdbFolder.hshFidDatatableMap, so strFolderId must be set first.
 * GetMessage hands out EML paths through the static m_hshMessageMap, and failures are either
 * logged to EdbEngine.m_objLogFile or swallowed.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// One instance per message. Getters are public but most setters are internal, so outside
    /// callers only read what the parsing methods below have filled in.
    /// </summary>
    public class EdbMessage
    {
        #region Fields

        // Custom
        internal static Hashtable m_hshMessageMap = new Hashtable();
        private bool f_boolReturn = true;

        // Message Properties
        private string m_strSubject;
        /// <summary>
        /// The constructor starts this at -1, the same value SetMessageTableFields passes to the
        /// sender parser when column L3fde is absent; SetFields overwrites it from L3fde.
        /// </summary>
        private int m_intInternetCodePageID;
        /// <summary>
        /// Handed on to EdbAttachment.GetAttachment for each attachment id in
        /// SetMessageTableFields.
        /// </summary>
        private bool m_boolIsPartial = false;
        private string m_strSenderDisplayName;
        private string m_strFolderId;
        /// <summary>
        /// The To, CC and BCC backing fields are passed by ref to EdbRecipient.GetRecipients, which
        /// C# allows for fields but not for properties.
        /// </summary>
        private EdbRecipient[] m_objTo;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;
        private EdbRecipient m_objFrom;
        private string m_strMessageIndexId;
        private string m_strSenderEmail;
        private string m_strType;                            // PR_MESSAGE_CLASS
        private bool m_boolHasAttachment = false;            // PR_HASATTACH
        private DateTime m_SentOn;
        private DateTime m_ReceivedTime;
        /// <summary>
        /// Holds the plain-text part when the message comes from an EML stream, and the
        /// decompressed RTF text when it comes from column N1009.
        /// </summary>
        private string m_strRTFBody;
        private string m_strFlagRequest;
        private string m_strSensitivity;
        /// <summary>
        /// Starts at 1. Column L26 replaces it with the stored value plus one, so stored values 0,
        /// 1 and 2 become 1, 2 and 3.
        /// </summary>
        private int m_iImportance = 1;
        private int m_iFlagStatus = 0;
        /// <summary>
        /// True means read. SetFields clears it only when column Le07 holds the string "2".
        /// </summary>
        private bool m_boolReadUnread = true;
        /// <summary>
        /// Body bytes decoded from hex in column N1013. Once this is set, SetMessageTableFields
        /// skips every string-body fallback.
        /// </summary>
        internal byte[] m_btMessageBody;
        /// <summary>
        /// HTML text from an EML stream or column S1000, or UTF-16 text from N827b when neither of
        /// those gave one.
        /// </summary>
        internal string m_strMessageBody;
        internal EdbAttachment[] objAttachment;

        #endregion Fields

        public string strSubject
        {
            get { return m_strSubject; }
            internal set { m_strSubject = value; }
        }

        public int InternetCodePageID
        {
            get { return m_intInternetCodePageID; }
            internal set { m_intInternetCodePageID = value; }
        }

        internal bool IsPartial
        {
            get { return m_boolIsPartial; }
            set { m_boolIsPartial = value; }
        }

        public string strSenderDisplayName
        {
            get { return m_strSenderDisplayName; }
            internal set { m_strSenderDisplayName = value; }
        }

        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }

        public EdbRecipient[] To
        {
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }

        public EdbRecipient[] CC
        {
            get { return m_objCC; }
            internal set { m_objCC = value; }
        }

        public EdbRecipient[] BCC
        {
            get { return m_objBCC; }
            internal set { m_objBCC = value; }
        }

        public EdbRecipient From
        {
            get { return m_objFrom; }
            internal set { m_objFrom = value; }
        }

        public string strMessageIndexId
        {
            get { return m_strMessageIndexId; }
            internal set { m_strMessageIndexId = value; }
        }

        public string strSenderEmail
        {
            get { return m_strSenderEmail; }
            internal set { m_strSenderEmail = value; }
        }

        public string strType
        {
            get { return m_strType; }
            internal set { m_strType = value; }
        }

        public bool boolHasAttachment
        {
            get { return m_boolHasAttachment; }
            internal set { m_boolHasAttachment = value; }
        }

        public DateTime SentOn
        {
            get { return m_SentOn; }
            set { m_SentOn = value; }
        }

        public DateTime ReceivedTime
        {
            get { return m_ReceivedTime; }
            set { m_ReceivedTime = value; }
        }

        public string RTFBody
        {
            get { return m_strRTFBody; }
            set { m_strRTFBody = value; }
        }

        public string FlagRequest
        {
            get { return m_strFlagRequest; }
            internal set { m_strFlagRequest = value; }
        }

        public string strSensitivity
        {
            get { return m_strSensitivity; }
            set { m_strSensitivity = value; }
        }

        public int Importance
        {
            get { return m_iImportance; }
            set { m_iImportance = value; }
        }

        public int FlagStatus
        {
            get { return m_iFlagStatus; }
            set { m_iFlagStatus = value; }
        }

        public bool boolReadUnread
        {
            get { return m_boolReadUnread; }
            internal set { m_boolReadUnread = value; }
        }

        public byte[] bytArrMessageBody
        {
            get { return m_btMessageBody; }
            internal set { m_btMessageBody = value; }
        }

        public string MessageBody
        {
            get { return m_strMessageBody; }
            internal set { m_strMessageBody = value; }
        }

        public EdbAttachment[] Attachments
        {
            get { return objAttachment; }
            internal set { objAttachment = value; }
        }

        #region Public Methods

        /// <summary>
        /// Subject, sender name, folder and index id start as empty strings. This matters because
        /// SetMessageTableFields takes the subject from S70 only while strSubject is exactly "",
        /// and SetValues treats "" like null when deciding whether to keep a row.
        /// </summary>
        public EdbMessage()
        {
            f_boolReturn = true;
            strSubject = "";
            strSenderDisplayName = "";
            strFolderId = "";
            strMessageIndexId = "";
            InternetCodePageID = -1;
            this.Importance = 1;
            IsPartial = false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_dtRow"></param>
        internal void SetPropertiesFromViewTable(DataRow p_dtRow)
        {
            // A null row is ignored.
            if (p_dtRow != null)
            {
                // SentOn counts as unset while its year is below 1950; a fresh instance holds
                // DateTime.MinValue, year 1. Only then is it replaced by parsing the row's "Date"
                // text, so a date already set by SetFields or SetMessageTableFields is kept.
                if (this.SentOn.Year < 1950 && p_dtRow["Date"] != null)
                    this.SentOn = DateTime.Parse(p_dtRow["Date"].ToString());
            }
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Walks every column in the dictionary and copies the first list element of each
        /// recognised name into a property. Each column runs in its own try block, so one bad value
        /// is logged and the rest still apply. Returns true unless the enumeration itself throws.
        /// The dictionary is taken by ref but is never replaced.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool f_returnBool = false;
            try
            {
                ArrayList l_arrColValue = null;

                foreach (string l_strColName in p_dictColVal.Keys)
                {
                    l_arrColValue = p_dictColVal[l_strColName];
                    try
                    {
                        // A column whose list is null, or whose first element is null, leaves its
                        // property unchanged.
                        if (l_arrColValue != null && l_arrColValue[0] != null)
                        {
                            switch (l_strColName)
                            {
                                case "L3fde":
                                    this.InternetCodePageID = int.Parse(l_arrColValue[0].ToString());
                                    break;
                                case "S1a":
                                    this.strType = l_arrColValue[0].ToString();
                                    break;
                                case "S42":
                                    this.strSenderDisplayName = l_arrColValue[0].ToString();
                                    break;
                                case "S4031":
                                    this.strSenderEmail = l_arrColValue[0].ToString();
                                    break;
                                case "Se1d":
                                    // Se1d is appended here and S3d is prepended below, so the
                                    // subject comes out the same whichever key the dictionary
                                    // yields first: a prefix "RE: " and a subject "Hello" give
                                    // "RE: Hello".
                                    this.strSubject = this.strSubject + l_arrColValue[0].ToString();
                                    break;
                                case "Le07":
                                    // For Le07 and S8027, a null anywhere in the list, not only at
                                    // index 0, leaves the property untouched.
                                    if (l_arrColValue.Contains(null))
                                        break;
                                    // Equals compares the stored object with the string "2". Only
                                    // a string "2" marks the message unread; any other value,
                                    // including a non-string, marks it read.
                                    if (l_arrColValue[0].Equals("2"))
                                        this.boolReadUnread = false;
                                    else
                                        this.boolReadUnread = true;
                                    break;
                                case "S8027":
                                    if (l_arrColValue.Contains(null))
                                        break;
                                    this.FlagRequest = l_arrColValue[0].ToString();
                                    break;
                                case "Q6748":
                                    this.strFolderId = l_arrColValue[0].ToString();
                                    break;
                                case "N67b0":
                                    this.strMessageIndexId = l_arrColValue[0].ToString();
                                    break;
                                case "Be1b":
                                    // The comparison is case-sensitive against "true", so "True"
                                    // or "1" yields false.
                                    if (l_arrColValue[0].ToString() == "true")
                                        this.boolHasAttachment = true;
                                    else
                                        this.boolHasAttachment = false;
                                    break;
                                case "T6709":
                                    // T6709, T39 and Te06 hold Windows file times (100-nanosecond
                                    // ticks since 1601 UTC) as decimal text, and
                                    // DateTime.FromFileTime converts them to local time. Parse or
                                    // range errors are swallowed, and the property keeps its
                                    // previous value.
                                    try
                                    {
                                        string l_strReceivedTime = l_arrColValue[0].ToString();
                                        this.ReceivedTime = DateTime.FromFileTime(long.Parse(l_strReceivedTime));
                                    }
                                    catch (Exception ex1)
                                    { }
                                    break;
                                // T39 and Te06 both write SentOn, so when both are present the one
                                // enumerated later wins.
                                case "T39":
                                    try
                                    {
                                        string l_strSentOn = l_arrColValue[0].ToString();
                                        this.SentOn = DateTime.FromFileTime(long.Parse(l_strSentOn));
                                    }
                                    catch (Exception ex2)
                                    { }
                                    break;
                                case "Te06":
                                    try
                                    {
                                        string l_strDateTime = l_arrColValue[0].ToString();
                                        this.SentOn = DateTime.FromFileTime(long.Parse(l_strDateTime));
                                    }
                                    catch (Exception ex3)
                                    { }
                                    break;
                                case "S3d":
                                    this.strSubject = l_arrColValue[0].ToString() + this.strSubject;
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.m_objLogFile.Error(ex.Message);
                        EdbEngine.m_objLogFile.Error(ex.StackTrace);
                    }
                }

                try
                {
                    // A SentOn outside 1900 to 2030, including the unset year 1, is replaced by
                    // ReceivedTime. If ReceivedTime was never set either, SentOn stays at
                    // DateTime.MinValue.
                    int l_intSentYear = this.SentOn.Year;
                    if (l_intSentYear < 1900 || l_intSentYear > 2030)
                        this.SentOn = this.ReceivedTime;
                }
                catch (Exception ex)
                { }

                f_returnBool = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }

            return f_returnBool;
        }

        /// <summary>
        /// Parses raw EML bytes into this message. CreateEml writes the bytes to a temporary file,
        /// a Chilkat Email object loads it, and attachments, recipients, sender, date, subject and
        /// bodies are copied over. The file is deleted only after a successful load. The path is
        /// returned in every case, and any exception is swallowed, returning whatever path had been
        /// built so far.
        /// </summary>
        private string ConvertEmlToEdbMsgObj(object p_objEmldata)
        {
            string l_strEmlPath = null;
            int l_intCnt = 0;
            int l_intTotalCnt = 0;

            try
            {
                l_strEmlPath = CreateEml(p_objEmldata, true);
                Chilkat.Email objChEmail = new Chilkat.Email();

                if (objChEmail.LoadEml(l_strEmlPath))
                {
                    #region Set Attachments

                    // Each attachment keeps its file name, raw data and content id, in the order
                    // the parser reports them. With no attachments, the existing array is left as
                    // it was.
                    l_intTotalCnt = objChEmail.NumAttachments;
                    if (l_intTotalCnt > 0)
                    {
                        this.Attachments = new EdbAttachment[l_intTotalCnt];
                        for (l_intCnt = 0; l_intCnt < l_intTotalCnt; l_intCnt++)
                        {
                            this.Attachments[l_intCnt] = new EdbAttachment();
                            this.Attachments[l_intCnt].m_strAttachmentFileName = objChEmail.GetAttachmentFilename(l_intCnt);
                            this.Attachments[l_intCnt].m_btAttachmentData = objChEmail.GetAttachmentData(l_intCnt);
                            this.Attachments[l_intCnt].m_strContentId = objChEmail.GetAttachmentContentID(l_intCnt);
                        }
                    }

                    #endregion Set Attachments

                    #region Set Recipients

                    #region Set BCC

                    // Recipients taken from the EML carry only the text returned by GetBcc, GetCC
                    // and GetTo; no name is split out here.
                    l_intTotalCnt = objChEmail.NumBcc;
                    if (l_intTotalCnt > 0)
                    {
                        this.BCC = new EdbRecipient[l_intTotalCnt];
                        for (l_intCnt = 0; l_intCnt < l_intTotalCnt; l_intCnt++)
                        {
                            this.BCC[l_intCnt] = new EdbRecipient();
                            this.BCC[l_intCnt].strEmail = objChEmail.GetBcc(l_intCnt);
                        }
                    }

                    #endregion Set BCC

                    #region Set CC

                    l_intTotalCnt = objChEmail.NumCC;
                    if (l_intTotalCnt > 0)
                    {
                        this.CC = new EdbRecipient[l_intTotalCnt];
                        for (l_intCnt = 0; l_intCnt < l_intTotalCnt; l_intCnt++)
                        {
                            this.CC[l_intCnt] = new EdbRecipient();
                            this.CC[l_intCnt].strEmail = objChEmail.GetCC(l_intCnt);
                        }
                    }

                    #endregion Set CC

                    #region Set To

                    l_intTotalCnt = objChEmail.NumTo;
                    if (l_intTotalCnt > 0)
                    {
                        this.To = new EdbRecipient[l_intTotalCnt];
                        for (l_intCnt = 0; l_intCnt < l_intTotalCnt; l_intCnt++)
                        {
                            this.To[l_intCnt] = new EdbRecipient();
                            this.To[l_intCnt].strEmail = objChEmail.GetTo(l_intCnt);
                        }
                    }

                    #endregion Set To

                    #endregion Set Recipients

                    #region Set From

                    // Through the chained assignment, FromAddress feeds both From.strEmail and
                    // strSenderEmail, and FromName becomes From.strName.
                    if (!string.IsNullOrEmpty(objChEmail.From))
                    {
                        this.From = new EdbRecipient();
                        strSenderEmail = this.From.strEmail = objChEmail.FromAddress;
                        this.From.strName = objChEmail.FromName;
                    }

                    #endregion Set From

                    #region Set SentOn

                    if (p_objEmldata != null)
                        this.SentOn = objChEmail.EmailDate;

                    #endregion Set SentOn

                    #region Set Subject

                    // Overwrites any subject set earlier from columns.
                    this.strSubject = objChEmail.Subject;

                    #endregion Set Subject

                    #region Set PrePlain And HTML Body

                    // The plain-text part is stored in RTFBody, not in MessageBody.
                    if (objChEmail.HasPlainTextBody())
                        this.RTFBody = objChEmail.GetPlainTextBody();
                    if (objChEmail.HasHtmlBody())
                    {
                        this.MessageBody = objChEmail.GetHtmlBody();
                        if (this.MessageBody != null)
                        {
                            // The check is literal and case-sensitive. "<p>Hi</p>" becomes
                            // "<html><p>Hi</p></html>", while a body opening with "<HTML>" or
                            // "<html lang=" still gets "<html>" prepended.
                            if (!this.MessageBody.Contains("<html>"))
                                this.MessageBody = "<html>" + this.MessageBody;
                            if (!this.MessageBody.Contains("</html>"))
                                this.MessageBody = this.MessageBody + "</html>";
                        }
                    }

                    #endregion Set PrePlain And HTML Body

                    // Reached only after a successful load; if LoadEml fails, the file stays on
                    // disk.
                    if (File.Exists(l_strEmlPath))
                        File.Delete(l_strEmlPath);
                }
            }
            catch (Exception ex)
            { }

            return l_strEmlPath;
        }

        /// <summary>
        /// Fills the message from one message table row. When column F6659 holds non-empty text,
        /// the EML is rebuilt through F6659 and Stm.ExtractEml, parsed by ConvertEmlToEdbMsgObj,
        /// and its path comes back in p_strEmlPath. Otherwise each property group is read from its
        /// own columns in a separate try block, so a failing group is skipped silently and later
        /// groups still run. Returns false only for a null dictionary or an exception outside those
        /// blocks.
        /// </summary>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref String p_strTableName, out string p_strEmlPath)
        {
            bool f_bRet = false;
            string l_strStm = "";
            p_strEmlPath = "";

            UnicodeEncoding l_objUnicodeEncoding = new UnicodeEncoding();
            ArrayList l_arrColVal = null;
            EdbEngine.m_objLogFile.Debug("New 1");

            if (p_dictColVal == null)
            {
                EdbEngine.m_objLogFile.Debug("Dictionary is null in SetMessageTableFields()");
                return false;
            }

            try
            {
                #region Checking For EDB MESSAGE CLASS FILE
                if (p_dictColVal.ContainsKey("F6659"))
                {
                    l_arrColVal = p_dictColVal["F6659"];
                    if (l_arrColVal != null && l_arrColVal[0] != null)
                    {
                        l_strStm = l_arrColVal[0].ToString();
                    }
                }
                // On the column-by-column path, p_strEmlPath stays "".
                if (l_strStm != "")
                {
                    F6659 clsF6659 = new F6659();
                    // Init takes the column's text, and ExtractEml fills l_btRawData with the EML
                    // bytes that ConvertEmlToEdbMsgObj then parses.
                    clsF6659.Init(l_strStm);
                    byte[] l_btRawData = null;
                    p_dictColVal.TryGetValue("T836e", out l_arrColVal);
                    Stm.ExtractEml(ref clsF6659, out l_btRawData);//writes eml in stream object
                    p_strEmlPath = this.ConvertEmlToEdbMsgObj(l_btRawData);
                    EdbEngine.m_objLogFile.Debug("Message In Stm!!!");
                }
                else
                {
                    #endregion Checking For EDB MESSAGE CLASS FILE

                    #region Html Body In Bytes

                    // l_value is reused as scratch text by the later groups.
                    string l_value = "";
                    try
                    {
                        // Body sources are tried in priority order: N1013 as hex bytes, S1000 as
                        // text, N827b as UTF-16 hex, then N1009 as compressed RTF. Each later
                        // source is consulted only while no earlier one produced a body.
                        if (p_dictColVal.ContainsKey("N1013"))
                        {
                            ArrayList al_arrColVal = null;
                            al_arrColVal = p_dictColVal["N1013"];
                            if (al_arrColVal[0] != null)
                            {
                                l_value = al_arrColVal[0].ToString();
                                EdbEngine.m_objLogFile.Debug("Binary Html");
                                bytArrMessageBody = EdbHelper.HexStringToByteArray(l_value);
                            }
                        }
                    }
                    catch (Exception ex)
                    {  }

                    #endregion Html Body In Bytes

                    #region Html Body In Strings

                    try
                    {
                        if (this.m_btMessageBody == null)
                        {
                            ArrayList al_arrColVal = null;
                            if (p_dictColVal.ContainsKey("S1000") == true)
                            {
                                al_arrColVal = p_dictColVal["S1000"];
                                if (al_arrColVal[0] != null)
                                {
                                    EdbEngine.m_objLogFile.Debug("Ascii Html");
                                    EdbEngine.m_objLogFile.Debug(al_arrColVal[0].ToString());
                                    this.MessageBody = al_arrColVal[0].ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {  }

                    #endregion Html Body In Strings

                    #region Body From Unicode
                    try
                    {
                        if (this.m_btMessageBody == null)
                        {
                            // An empty string counts as no body, so an empty S1000 still lets
                            // N827b supply one.
                            if (this.MessageBody == null || this.MessageBody == "")
                            {
                                ArrayList al_arrColVal = null;
                                if (p_dictColVal.ContainsKey("N827b") == true)
                                {
                                    al_arrColVal = p_dictColVal["N827b"];
                                    if (al_arrColVal[0] != null)
                                    {

                                        try
                                        {
                                            EdbEngine.m_objLogFile.Debug("MessageBody == null");
                                            byte[] l_btRawData = EdbHelper.HexStringToByteArray(al_arrColVal[0].ToString());

                                            // UnicodeEncoding's default constructor reads
                                            // little-endian UTF-16, so hex "48006900" decodes to
                                            // "Hi".
                                            this.MessageBody = l_objUnicodeEncoding.GetString(l_btRawData);
                                        }
                                        catch (Exception ex)
                                        { }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {  }

                    #endregion Body From Unicode

                    #region Read Compressed RTF Body

                    try
                    {
                        if (this.m_btMessageBody == null)
                        {
                            if (this.MessageBody == null || this.MessageBody == "")
                            {
                                ArrayList al_arrColVal = null;
                                if (p_dictColVal.ContainsKey("N1009") == true)
                                {
                                    al_arrColVal = p_dictColVal["N1009"];
                                    if (al_arrColVal[0] != null)
                                    {
                                        try
                                        {
                                            EdbEngine.m_objLogFile.Debug("RTF");
                                            byte[] l_btRawData = EdbHelper.HexStringToByteArray(al_arrColVal[0].ToString());
                                            string l_strreturnValue = "";
                                            // Decompressed RTF goes to RTFBody only, and
                                            // MessageBody stays empty in this case. A false return
                                            // from the decoder leaves RTFBody unchanged.
                                            if (LzfuDecoderVersion2(l_btRawData, out l_strreturnValue))
                                            {
                                                this.RTFBody = l_strreturnValue;
                                            }
                                        }
                                        catch (Exception ex)
                                        { }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex1)
                    { }

                    #endregion Read Compressed RTF Body

                    #region Subject

                    try
                    {
                        if (p_dictColVal.ContainsKey("S70"))
                        {
                            l_arrColVal = p_dictColVal["S70"];
                            // S70 supplies the subject only when none was set before, for example
                            // by SetFields, and the value is written to the error log.
                            if (l_arrColVal[0] != null && this.strSubject == "")
                            {
                                l_value = l_arrColVal[0].ToString();
                                this.strSubject = l_value;
                                EdbEngine.m_objLogFile.Error("subject : " + this.strSubject);
                            }
                        }
                    }
                    catch (Exception ex)
                    { }

                    #endregion Subject

                    #region Importance

                    try
                    {
                        ArrayList l_arrPropVal = null;
                        if (p_dictColVal.TryGetValue("L26", out l_arrPropVal))
                        {
                            String l_strImportance = l_arrPropVal[0].ToString();
                            // An empty value keeps the default of 1. A non-numeric value throws
                            // inside this block and also leaves the previous value.
                            if (l_strImportance != null && l_strImportance != "")
                            {
                                this.Importance = int.Parse(l_strImportance);
                                this.Importance = this.Importance + 1;
                            }
                        }
                    }
                    catch (Exception ex)
                    { }

                    #endregion Importance

                    #region Flag Status

                    // The four flag-status columns L8076, L80cb, L8120 and L8146 are read in that
                    // order, and each non-empty value overwrites the one before. When several are
                    // present, L8146 wins.
                    try
                    {
                        ArrayList l_arrPropVal = null;
                        if (p_dictColVal.TryGetValue("L8076", out l_arrPropVal) && l_arrPropVal[0] != null)
                        {
                            l_value = l_arrPropVal[0].ToString();
                            if (!string.IsNullOrEmpty(l_value))
                                this.FlagStatus = int.Parse(l_value);
                        }
                    }
                    catch (Exception ex)
                    { }

                    #endregion Flag Status

                    #region flag status2

                    try
                    {
                        ArrayList l_arrPropVal = null;
                        if (p_dictColVal.TryGetValue("L80cb", out l_arrPropVal) && l_arrPropVal[0] != null)
                        {
                            l_value = l_arrPropVal[0].ToString();
                            if (!string.IsNullOrEmpty(l_value))
                                this.FlagStatus = int.Parse(l_value);
                        }
                    }
                    catch (Exception ex)
                    { }

                    #endregion Flag Status

                    #region flag status3

                    try
                    {
                        ArrayList l_arrPropVal = null;
                        if (p_dictColVal.TryGetValue("L8120", out l_arrPropVal) && l_arrPropVal[0] != null)
                        {
                            l_value = l_arrPropVal[0].ToString();
                            if (!string.IsNullOrEmpty(l_value))
                                this.FlagStatus = int.Parse(l_value);
                        }
                    }
                    catch (Exception ex)
                    { }

                    #endregion Flag Status

                    #region flag status4

                    try
                    {
                        ArrayList l_arrPropVal = null;
                        if (p_dictColVal.TryGetValue("L8146", out l_arrPropVal) && l_arrPropVal[0] != null)
                        {
                            l_value = l_arrPropVal[0].ToString();
                            if (!string.IsNullOrEmpty(l_value))
                                this.FlagStatus = int.Parse(l_value);
                        }
                    }
                    catch (Exception ex)
                    { }
                    #endregion Flag Status

                    #region Follow Up

                    // In the same way, S802a overrides S8027 for FlagRequest, and both override
                    // what SetFields took from S8027.
                    try
                    {
                        ArrayList l_arrPropVal = null;
                        if (p_dictColVal.TryGetValue("S8027", out l_arrPropVal) && l_arrPropVal[0] != null)
                        {
                            l_value = l_arrPropVal[0].ToString();
                            if (!string.IsNullOrEmpty(l_value))
                                this.FlagRequest = l_value;
                        }
                    }
                    catch (Exception ex)
                    { }

                    #endregion Follow Up

                    #region Follow Up 2

                    try
                    {
                        ArrayList l_arrPropVal = null;
                        if (p_dictColVal.TryGetValue("S802a", out l_arrPropVal) && l_arrPropVal[0] != null)
                        {
                            l_value = l_arrPropVal[0].ToString();
                            if (!string.IsNullOrEmpty(l_value))
                                this.FlagRequest = l_value;
                        }
                    }
                    catch (Exception ex)
                    { }

                    #endregion Follow Up 2

                    #region Attachment

                    try
                    {
                        // N67b3 holds the attachment id list, and each id is resolved by
                        // EdbAttachment.GetAttachment. For table name "Msg" the lookup uses
                        // "1-23"; any other table is looked up under its own name. The array is
                        // sized from the id count, and a failed lookup leaves a null slot.
                        if (p_dictColVal.ContainsKey("N67b3"))
                        {
                            ArrayList l_arrPropVal = null;
                            l_arrPropVal = p_dictColVal["N67b3"];
                            if (l_arrPropVal[0] != null)
                            {
                                EdbEngine.m_objLogFile.Error("N67b3 attachments");
                                l_value = l_arrPropVal[0].ToString();
                                string[] l_arrAttachmentIds = null;

                                if (EdbAttachment.GetAttachmentIds(l_value, out l_arrAttachmentIds) && l_arrAttachmentIds != null)
                                {
                                    this.objAttachment = new EdbAttachment[l_arrAttachmentIds.Length];
                                    EdbEngine.m_objLogFile.Error("Attachment cnt " + l_arrAttachmentIds.Length.ToString());
                                    for (int i = 0; i < l_arrAttachmentIds.Length; i++)
                                    {
                                        EdbAttachment att = null;
                                        if (p_strTableName == "Msg")
                                            EdbAttachment.GetAttachment(l_arrAttachmentIds[i], this.IsPartial, "1-23", out att);
                                        else
                                        {
                                            EdbEngine.m_objLogFile.Error("get attachments " + p_strTableName);
                                            EdbAttachment.GetAttachment(l_arrAttachmentIds[i], this.IsPartial, p_strTableName, out att);
                                        }
                                        EdbEngine.m_objLogFile.Error("Attachment Iteration");
                                        if (att == null)
                                            EdbEngine.m_objLogFile.Error("Attachment object null");

                                        this.objAttachment[i] = att;
                                    }
                                    EdbEngine.m_objLogFile.Error("Return from attachment");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    { }

                    #endregion Attachment

                    #region SentOn Time

                    // T836e is another file-time sent date, and when present it overrides SentOn.
                    // The check for a year starting with "8" only chooses the log message; the
                    // parsed value is kept either way.
                    if (p_dictColVal.TryGetValue("T836e", out l_arrColVal))
                    {
                        try
                        {
                            String l_strSenttime = l_arrColVal[0].ToString();
                            this.SentOn = DateTime.FromFileTime(long.Parse(l_strSenttime));
                            if (this.SentOn.Year.ToString().StartsWith("8"))
                            {
                                EdbEngine.m_objLogFile.Error("wrong date");
                            }
                            else
                            {
                                EdbEngine.m_objLogFile.Error("date");

                            }
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.m_objLogFile.Error(ex.Message);
                            EdbEngine.m_objLogFile.Error("Sent on " + this.SentOn.ToString());
                        }
                    }

                    #endregion SentOn Time

                    #region Receipients

                    // The hex recipient text in N67b4 is handed to EdbRecipient.GetRecipients,
                    // which fills To, CC and BCC through their backing fields. Text starting with
                    // "0000" is skipped, as is empty text.
                    if (p_dictColVal.ContainsKey("N67b4"))
                    {
                        try
                        {
                            ArrayList al_arrColVal = null;
                            al_arrColVal = p_dictColVal["N67b4"];
                            if (al_arrColVal[0] != null)
                            {
                                l_value = al_arrColVal[0].ToString();
                                EdbEngine.m_objLogFile.Debug("Recepient");
                                EdbEngine.m_objLogFile.Debug(l_value);
                                if (!l_value.StartsWith("0000") && l_value != "")
                                    EdbRecipient.GetRecipients(l_value, ref this.m_objTo, ref this.m_objCC, ref this.m_objBCC);
                            }
                        }
                        catch (Exception ex)
                        { }
                    }

                    #endregion Receipients

                    #region From


                    try
                    {
                        // A sender name already set, for example by the EML path or an earlier
                        // call, is remembered here so it can be restored after parsing.
                        String name = "";
                        if (this.From != null)
                        {
                            name = this.From.strName;
                        }
                        if (p_dictColVal.ContainsKey("N67b6"))
                        {
                            ArrayList al_arrColVal = null;
                            al_arrColVal = p_dictColVal["N67b6"];
                            if (al_arrColVal[0] != null)
                            {
                                EdbRecipient objFrom = null;
                                EdbEngine.m_objLogFile.Debug("From");
                                ArrayList l_arrColVal_CodePage = null;
                                int l_intCodePage = -1;
                                EdbEngine.m_objLogFile.Debug(al_arrColVal[0].ToString());
                                byte[] l_btRawData = EdbHelper.HexStringToByteArray(al_arrColVal[0].ToString());
                                // The code page from L3fde, or -1 when it is absent, goes to
                                // FromParser together with the decoded N67b6 bytes.
                                p_dictColVal.TryGetValue("L3fde", out l_arrColVal_CodePage);
                                if (l_arrColVal_CodePage != null && l_arrColVal_CodePage[0] != null)
                                    l_intCodePage = Int32.Parse(l_arrColVal_CodePage[0].ToString());

                                if (FromParser.GetFromValueWithCodePage(l_btRawData, out objFrom, l_intCodePage))
                                {
                                    if (this.From == null)
                                        this.From = new EdbRecipient();
                                    // From.strName takes the parsed address when there is one,
                                    // else the parsed name, and a remembered non-empty name then
                                    // replaces it. With remembered name N and parsed address E,
                                    // strName is N and strEmail is E; with no remembered name,
                                    // both become E.
                                    if (objFrom.strEmail != "")
                                        this.From.strName = objFrom.strEmail;
                                    else
                                        this.From.strName = objFrom.strName;
                                    this.From.strEmail = objFrom.strEmail;
                                    if (name != "" && name != this.From.strName)
                                        this.From.strName = name;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    { }
                    #endregion From

                }

                f_bRet = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }

            return f_bRet;
        }

        /// <summary>
        /// Writes this message out as an EML file at a newly generated path through
        /// ChilkatManager.CreateEml. Returns the new path on success, and the path passed in
        /// otherwise, including when no path could be generated.
        /// </summary>
        private string ConvertEdbMsgToEML(string p_strEmlPath)
        {
            string strEmlFilePath = EdbHelper.GenerateEmlPath();
            if (strEmlFilePath != "" && ChilkatManager.CreateEml(strEmlFilePath, this))
                p_strEmlPath = strEmlFilePath;

            return p_strEmlPath;
        }

        /// <summary>
        /// Decompresses RTF Streams
        /// Refer:
        ///     https://msdn.microsoft.com/en-us/library/ee218381(v=exchg.10).aspx
        /// </summary>
        /// <param name="p_InBufferArr"></param>
        /// <param name="p_StrValue"></param>
        /// <returns></returns>
        internal static bool LzfuDecoderVersion2(byte[] p_InBufferArr, out string p_StrValue)
        {
            // The header is four little-endian 32-bit integers: compressed size, uncompressed
            // size, a magic value that selects a case below, and a fourth value that is read and
            // ignored. The first magic value means compressed data, the second means raw RTF after
            // the header, and any other value returns false with p_StrValue null.
            p_StrValue = null;
            // Header
            string l_strPrebuiltDictionary = @"{\rtf1\ansi\mac\deff0\deftab720{\fonttbl;}{\f0\fnil \froman \fswiss \fmodern \fscript \fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\colortbl\red0\green0\blue0" + "\r\n" + @"\par \pard\plain\f0\fs20\b\i\u\tab\tx";

            // A buffer shorter than 16 bytes makes the header reads throw, and the exception
            // reaches the caller.
            MemoryStream l_objInputStream = new MemoryStream(p_InBufferArr);
            BinaryReader l_objReader = new BinaryReader(l_objInputStream);

            int l_intCompressedSize = l_objReader.ReadInt32();
            int l_intUncompressedSize = l_objReader.ReadInt32();
            int l_intCompressionMagic = l_objReader.ReadInt32();
            l_objReader.ReadInt32();

            // Check that this is a valid LZFu buffer
            if (l_intCompressionMagic == 1967544908)
            {
                if (l_intUncompressedSize < 0)
                    return false;
                // The output cannot be longer than what the input is able to produce
                int l_intBufferSize = (int)Math.Min(l_intUncompressedSize, MaxLzfuOutputLength(p_InBufferArr.Length));
                byte[] l_btUnCompressed = new byte[l_intBufferSize];
                int l_intWriteOffset = 0;
                // The 4096-byte ring dictionary starts with the fixed RTF prefix string. New
                // output is written into the ring right after that prefix and wraps at 4096.
                byte[] l_btDictionary = new byte[4096];
                try
                {
                    byte[] l_btTempBuff = System.Text.Encoding.UTF8.GetBytes(l_strPrebuiltDictionary);
                    System.Array.Copy(l_btTempBuff, 0, l_btDictionary, 0, l_strPrebuiltDictionary.Length);
                }
                catch (Exception ex)
                {
                    EdbEngine.m_objLogFile.Error(ex.Message);
                    EdbEngine.m_objLogFile.Error(ex.StackTrace);
                }
                int l_intDictionaryOffset = l_strPrebuiltDictionary.Length;

                // Compressed data starts after the 16-byte header. The loop stops when the output
                // is full or fewer than three input bytes remain.
                int inputArrayPointer = 16;
                // Loop through the input buffer, reading flags and data
                while (inputArrayPointer < p_InBufferArr.Length - 2 && l_intWriteOffset < l_btUnCompressed.Length)
                {
                    // Read a new flag byte from the stream
                    int cControl = p_InBufferArr[inputArrayPointer++] & 0xff;

                    // Process each bit in the flag byte (from LSB to MSB), exit while loop in case it has reached the end of it's limit
                    for (int i = 0; i < 8 && l_intWriteOffset < l_btUnCompressed.Length; i++)
                        if ((cControl & (1 << i)) == 0)
                        {
                            // data (uncompressed) - bit value was 0, so copy this byte from the input stream to output/dictionary
                            l_btDictionary[l_intDictionaryOffset] = p_InBufferArr[inputArrayPointer];
                            // A literal byte goes into both the output and the ring, so later
                            // references can point at it.
                            l_intDictionaryOffset = (l_intDictionaryOffset + 1) % 0x1000;
                            l_btUnCompressed[l_intWriteOffset++] = p_InBufferArr[inputArrayPointer++];
                        }
                        else
                        {
                            // reference (compressed) - bit value was 1, so read 2 bytes from stream and lookup phrase in dictionary and insert
                            // Read the dictionary lookup
                            int hb = p_InBufferArr[inputArrayPointer++] & 0xff;
                            int lw = p_InBufferArr[inputArrayPointer++] & 0xff;

                            // Get a word
                            int iWord = ((hb << 4) | (lw >> 4));
                            // A reference of bytes 0x12 0x34 gives offset 0x123 (291) from 0x12<<4
                            // | 0x34>>4, and length 0x4 + 2 = 6. Lengths therefore range from 2 to
                            // 17, and offsets cover the whole 4096-byte ring.
                            int iLength = ((lw & 0xf) + 2);

                            // is the word in the stream at the end of the dictionary or in the read ahead dictionary.
                            try
                            {
                                int iIdx = iWord;
                                for (int j = 0; j < iLength && l_intWriteOffset < l_btUnCompressed.Length; j++)
                                {
                                    l_btUnCompressed[l_intWriteOffset++] = l_btDictionary[iIdx]; //top data

                                    // Each byte is copied singly and appended to the ring, so a
                                    // reference can overlap the bytes it is producing and repeat a
                                    // short run.
                                    l_btDictionary[l_intDictionaryOffset] = l_btDictionary[iIdx]; // add copy to end of the buffer
                                    l_intDictionaryOffset++;
                                    l_intDictionaryOffset %= 4096;

                                    iIdx++;
                                    iIdx %= 0x1000; // adjust the offset
                                }
                            }
                            catch (Exception ex)
                            {
                                EdbEngine.m_objLogFile.Error(ex.Message);
                                EdbEngine.m_objLogFile.Error(ex.StackTrace);
                            }
                        }
                }

                // A size mismatch is only logged; whatever was produced is still returned, with
                // true.
                if (l_intWriteOffset != l_intUncompressedSize)
                    EdbEngine.m_objLogFile.Error("Error decompressing RTF! Expected " + l_intUncompressedSize + " bytes, got " + l_intWriteOffset + "bytes");

                // The whole buffer is decoded, so any unfilled trailing bytes remain as NUL
                // characters in the string.
                p_StrValue = System.Text.Encoding.UTF8.GetString(l_btUnCompressed);

                return true;
            }
            else if (l_intCompressionMagic == 1095517517)
            {
                //the data is not compressed but in this case has a leading header.
                byte[] l_btRTFValue = new byte[p_InBufferArr.Length - 16];

                // In the raw case, everything after the 16-byte header is decoded as UTF-8 without
                // checking the size fields.
                Array.Copy(p_InBufferArr, 16, l_btRTFValue, 0, p_InBufferArr.Length - 16);
                p_StrValue = Encoding.UTF8.GetString(l_btRTFValue);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Older LZFu decoder for the same format. It reads the header with BitConverter, fills the
        /// dictionary by casting each char to a byte, and writes into the ring starting at position
        /// 207. It appends two closing braces and a NUL, decodes the bytes as ISO-8859-1 and trims
        /// trailing NULs. It returns true whenever the header reads succeed; a caught exception
        /// leaves p_StrValue null, and input under 16 bytes throws to the caller.
        /// </summary>
        internal static bool lzfuDecoder(byte[] p_InBufferArr, out string p_StrValue)
        {
            p_StrValue = null;
            byte[] m_waDict = new byte[4096];
            uint m_dwWritePos = 0;
            lzfuheader l_objLzfuheader;
            l_objLzfuheader = new lzfuheader();
            byte l_btF;
            byte l_btTemp, l_btData;
            uint i, iRaw = 0;
            int j = 0;
            string l_strPrebuiltDictionary = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}";
            l_strPrebuiltDictionary = l_strPrebuiltDictionary + @"{\f0\fnil \froman \fswiss \fmodern \fscrip";
            l_strPrebuiltDictionary = l_strPrebuiltDictionary + @"t \fdecor MS Sans SerifSymbolArialTimes New Rom";
            l_strPrebuiltDictionary = l_strPrebuiltDictionary + @"anCourier{\colortbl\red0\green0\blue0" + "\r\n" + @"\p";
            l_strPrebuiltDictionary = l_strPrebuiltDictionary + @"ar \pard\plain\f0\fs20\b\i\u\tab\tx";
            for (j = 0; j < l_strPrebuiltDictionary.Length; j++)
                m_waDict[j] = (byte)l_strPrebuiltDictionary[j];

            l_objLzfuheader.cbSize = BitConverter.ToUInt32(p_InBufferArr, 0);
            l_objLzfuheader.cbRawSize = BitConverter.ToUInt32(p_InBufferArr, 4);
            l_objLzfuheader.dwMagic = BitConverter.ToUInt32(p_InBufferArr, 8);
            l_objLzfuheader.dwCRC = BitConverter.ToUInt32(p_InBufferArr, 12);

            uint curlength = 207;

            try
            {
                UInt16 ofst, len, count;
                byte tempbyte;

                m_dwWritePos = curlength;
                long l_lngRawSize = Math.Min(l_objLzfuheader.cbRawSize, MaxLzfuOutputLength(p_InBufferArr.Length));
                // Twenty spare bytes leave room for the three trailer bytes after a full output.
                byte[] l_btReturnData = new byte[l_lngRawSize + 20];
                uint g = 0;
                // g counts the bytes consumed after the 16-byte header. Input is read at g + 16,
                // bounded by the cbSize header field rather than by the array length.
                while (g + 17 < l_objLzfuheader.cbSize)
                {
                    l_btF = p_InBufferArr[g + 16];
                    g++;

                    for (l_btTemp = 1; l_btTemp != 0 && g + 17 < l_objLzfuheader.cbSize; l_btTemp <<= 1)
                    {
                        if ((l_btTemp & l_btF) == l_btTemp)
                        {
                            // compressed
                            ofst = BitConverter.ToUInt16(p_InBufferArr, (int)g + 16);
                            g += 2;
                            // Bytes 0x12 0x34, read little-endian as 0x3412, are swapped to
                            // 0x1234. That gives len (the ring offset) 0x123 and count 4 + 2 = 6,
                            // the same split LzfuDecoderVersion2 makes.
                            ofst = (UInt16)(((ofst & 0xff00) >> 8) | ((ofst & 0xff) << 8));
                            len = (UInt16)((ofst & 0xfff0) >> 4);
                            count = (UInt16)((ofst & 0x0f) + 2);
                            for (i = 0; i < count; i++)
                            {
                                l_btData = m_waDict[(len + i) % 4096];
                                m_waDict[m_dwWritePos] = l_btData;
                                m_dwWritePos = (m_dwWritePos + 1) % 4096;
                                l_btReturnData[iRaw++] = l_btData;
                            }
                        }
                        else
                        {
                            // uncompressed
                            tempbyte = p_InBufferArr[g + 16];
                            g++;
                            m_waDict[m_dwWritePos] = tempbyte;
                            m_dwWritePos = (m_dwWritePos + 1) % 4096;
                            l_btReturnData[iRaw++] = tempbyte;
                        }
                    }
                }
                l_btReturnData[iRaw++] = (byte)'}';
                l_btReturnData[iRaw++] = (byte)'}';
                l_btReturnData[iRaw++] = (byte)'\0';
                // Converting from ISO-8859-1 maps each byte to one character. The zeroed tail of
                // the oversized buffer becomes NULs, which the next line trims.
                p_StrValue = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding("iso-8859-1"), System.Text.Encoding.UTF8, l_btReturnData));
                p_StrValue = p_StrValue.TrimEnd(new char[] { '\0' });
            }
            catch (Exception ex)
            {
            }
            return true;
        }

        /// <summary>
        /// Largest number of bytes a compressed RTF buffer of the given length can expand to:
        /// every 2-byte dictionary reference yields at most 17 bytes after the 16-byte header.
        /// </summary>
        private static long MaxLzfuOutputLength(int p_intInputLength)
        {
            // A 116-byte input gives (116 - 16) * 17 / 2 + 17 = 867. Inputs of 16 bytes or fewer
            // give 17.
            return (long)Math.Max(p_intInputLength - 16, 0) * 17 / 2 + 17;
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Adds this message's summary row to the DataTable kept for its folder in
        /// EdbFolder.hshFidDatatableMap, keyed by strFolderId. An existing table is reused. For an
        /// unseen folder, a table with the standard columns is created and stored only if the row
        /// was accepted, so a folder whose first messages are rejected gets no entry until one is
        /// accepted. Returns the SetValues result, or false on an exception.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            bool f_bRet = false;
            try
            {
                DataTable l_objDataTable = null;

                if (EdbFolder.hshFidDatatableMap.Contains(this.strFolderId))
                {
                    l_objDataTable = (DataTable)EdbFolder.hshFidDatatableMap[this.strFolderId];
                    f_bRet = this.SetValues(ref l_objDataTable);
                    if (f_bRet)
                        EdbFolder.hshFidDatatableMap[this.strFolderId] = l_objDataTable;
                }
                else
                {
                    l_objDataTable = new DataTable();
                    f_bRet = this.InitializeDatatable(ref l_objDataTable);
                    if (f_bRet)
                        f_bRet = this.SetValues(ref l_objDataTable);
                    if (f_bRet)
                        EdbFolder.hshFidDatatableMap[this.strFolderId] = l_objDataTable;
                }

            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }

            return f_bRet;
        }

        /// <summary>
        /// Appends one row describing this message. A message lacking both a sender display name
        /// and a subject (null or "") is rejected with false, and no row is added. The read and
        /// attachment flags are written as "True"/"False" text and importance as text; follow-up
        /// and sensitivity are written only when set.
        /// </summary>
        private bool SetValues(ref DataTable p_objDataTable)
        {
            bool f_bRet = false;
            try
            {
                if (this.strSenderDisplayName != null)
                {
                    if ("" == this.strSenderDisplayName)
                    {
                        if (this.strSubject != null)
                        {
                            if ("" == this.strSubject)
                                return false;
                        }
                        else
                            return false;
                    }
                }
                else
                {
                    if (this.strSubject == null)
                        return false;
                    else if ("" == this.strSubject)
                        return false;

                }

                // With a null table nothing is added, but true is still returned.
                if (p_objDataTable != null)
                {
                    DataRow l_objDataRow = p_objDataTable.NewRow();
                    l_objDataRow[("Id")] = this.strMessageIndexId;
                    l_objDataRow[("From")] = this.strSenderDisplayName;
                    l_objDataRow[("Subject")] = this.strSubject;
                    if (this.strType != null)
                        l_objDataRow[("Type")] = this.strType;
                    // SetPropertiesFromViewTable later parses this "Date" column back as text.
                    l_objDataRow[("Date")] = this.SentOn;
                    l_objDataRow[("FolderID")] = this.strFolderId;
                    l_objDataRow[("Has Attachment")] = this.boolHasAttachment.ToString();
                    l_objDataRow[("Read")] = this.boolReadUnread.ToString();
                    if (this.FlagRequest != null)
                        l_objDataRow[("FollowUp")] = this.FlagRequest;
                    l_objDataRow[("Importance")] = this.Importance.ToString();
                    if (this.strSensitivity != null)
                        l_objDataRow[("Sensitivity")] = this.strSensitivity.ToString();

                    // Only the listed classes, matched exactly, plus any class containing
                    // "IPM.Document", are kept as they are. Every other class is rewritten to
                    // "IPM.Note" both in the row and in strType, so "IPM.Note.SMIME" becomes
                    // "IPM.Note"; a null class is handled the same way below.
                    if (this.strType != null)
                    {
                        if (this.strType == "IPM.Note" || this.strType == "IPM.Appointment" || this.strType == "IPM.Post" || this.strType == "IPM.Activity" || this.strType == "IPM.Contact" || this.strType == "IPM.Task" || this.strType == "IPM.Journal" || this.strType == "IPM.Sharing" || this.strType.Contains("IPM.Document"))
                        {
                            p_objDataTable.Rows.Add(l_objDataRow);
                        }
                        else
                        {
                            EdbEngine.m_objLogFile.Error("Type different : " + this.strType);
                            this.strType = "IPM.Note";
                            l_objDataRow[("Type")] = this.strType;
                            p_objDataTable.Rows.Add(l_objDataRow);
                        }
                    }
                    else
                    {
                        EdbEngine.m_objLogFile.Error("Type null : " + this.strType);
                        this.strType = "IPM.Note";
                        l_objDataRow[("Type")] = this.strType;
                        p_objDataTable.Rows.Add(l_objDataRow);
                    }

                }

                f_bRet = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }

            return f_bRet;
        }

        /// <summary>
        /// Adds the eleven column names that SetValues writes. Columns.Add with a name alone
        /// creates string-typed columns. Calling this twice on one table throws on the duplicate
        /// name, which is logged and returned as false.
        /// </summary>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool f_bRet = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("Read");
                p_dtabFolderItems.Columns.Add("Importance");
                p_dtabFolderItems.Columns.Add("FollowUp");
                p_dtabFolderItems.Columns.Add("Sensitivity");
                f_bRet = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }

            return f_bRet;
        }

        #endregion Private Methods

        /// <summary>
        /// Looks up the EML path for a message index. Only when the index is not yet in
        /// m_hshMessageMap does it search the "Msg" table with EdbTable.FindRecord. If that
        /// succeeds and the map then holds the index, the stored path is returned and the entry
        /// removed, so each path is handed out once. An index already present before the call
        /// returns false with an empty path.
        /// </summary>
        public static bool GetMessage(string p_strMessageIndex, out string p_strEmlPath)
        {
            bool f_bRet = false;
            string l_strClassName = "IPM.Note";
            p_strEmlPath = "";
            try
            {
                if (!m_hshMessageMap.Contains(p_strMessageIndex))
                {
                    f_bRet = EdbTable.FindRecord("Msg", p_strMessageIndex, ref l_strClassName);
                    if (f_bRet && m_hshMessageMap.Contains(p_strMessageIndex))
                    {
                        // Map values are cast to string, so anything stored under a message index
                        // must be a path string.
                        p_strEmlPath = (string)m_hshMessageMap[p_strMessageIndex];
                        m_hshMessageMap.Remove(p_strMessageIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message + " MessageIndex : " + p_strMessageIndex);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }

            return f_bRet;
        }

        /// <summary>
        /// Only raw mode writes anything: the byte array goes to a new file at a generated path,
        /// and that path is returned. A null array still creates an empty file. Non-raw calls
        /// return "", and any exception is logged and also returns "".
        /// </summary>
        private string CreateEml(object p_objEmlData, bool p_boolIsRaw)
        {
            string eml = "";
            try
            {
                if (p_boolIsRaw)
                {
                    // A non-byte-array object makes this cast throw; the catch below logs it and
                    // returns "".
                    byte[] l_btData = (byte[])p_objEmlData;
                    eml = EdbHelper.GenerateEmlPath();
                    FileStream fs = new FileStream(eml, FileMode.Create);
                    BinaryWriter bwv = new BinaryWriter(fs);
                    if (l_btData != null)
                        bwv.Write(l_btData);
                    // Closing the BinaryWriter also closes the FileStream beneath it, releasing
                    // the file before ConvertEmlToEdbMsgObj loads it.
                    bwv.Close();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
                eml = "";
            }
            return eml;
        }

    }
}
