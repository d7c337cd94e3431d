/*
 * Builds attachment objects from column dictionaries whose keys are tag strings such as "S3707"
 * and whose ArrayList holds the value as its first element. GetAttachment is the static entry
 * point: it runs EdbTable.FindRecord on a table chosen by page size or by which table names exist,
 * then takes the resulting object out of one of two static maps. SetFields and SetFields_2010 copy
 * the known tags into fields; for embedded attachments they fetch the inner message through
 * GetEmbeddedAttachment and EdbMessage.m_hshMessageMap and register themselves in
 * m_hshEmbeddedAttachment, otherwise they decode hex content. Both static maps are shared by every
 * instance and are emptied at the end of each GetAttachment call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrinoVex.Recovery.Edb
{
    public class EdbAttachment
    {
        #region Members

        /// <summary>
        /// Static map from attachment id to EdbAttachment; GetAttachment removes the entry it
        /// returns and clears the whole map in its finally block.
        /// </summary>
        internal static Hashtable m_hshAttachmentMap = new Hashtable();
        /// <summary>
        /// Static map of embedded attachments keyed by m_strAttachmentId; SetFields and
        /// SetFields_2010 add an entry only when the inner message was found, and GetAttachment
        /// consumes and clears it.
        /// </summary>
        internal static Hashtable m_hshEmbeddedAttachment = new Hashtable();
        public string m_strAttachmentFileName;
        /// <summary>
        /// Filled from tag Q3f88 in SetFields or Q674a in SetFields_2010, and used as the key in
        /// m_hshEmbeddedAttachment.
        /// </summary>
        internal string m_strAttachmentId;
        public string m_strExtension;
        public string m_strContentId;
        /// <summary>
        /// True whenever a non-empty content id (tag S3712) was read.
        /// </summary>
        public bool IsHidden;
        public bool AttachmentContactPhoto;
        /// <summary>
        /// Message class text; SetFields_2010 reads it from S1a, and GetEmbeddedAttachment passes
        /// it by ref to FindRecord, so FindRecord may change it.
        /// </summary>
        public string strType;
        /// <summary>
        /// Inner message of an embedded attachment; stays null for normal attachments or when the
        /// inner lookup fails.
        /// </summary>
        public EdbMessage Message;
        private bool m_IsEmbedded;
        /// <summary>
        /// Content bytes, taken from the F3701 stream in SetFields or decoded from the N3701 hex
        /// string when nothing else filled them.
        /// </summary>
        public byte[] m_btAttachmentData;
        /// <summary>
        /// When true, SetFields skips the F3701 stream read, leaving content to the N3701 fallback.
        /// </summary>
        internal bool m_IsPartial;
        #endregion

        #region Properties
        /// <summary>
        /// Property is false for normal attachment
        /// </summary>
        public bool IsEmbedded
        {
            get { return m_IsEmbedded; }
            internal set { m_IsEmbedded = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Starts as a visible, non-embedded attachment with no inner message and an empty type;
        /// m_IsPartial false means SetFields will read F3701 content.
        /// </summary>
        internal EdbAttachment()
        {
            m_IsPartial = false;
            this.IsHidden = false;
            AttachmentContactPhoto = false;
            this.IsEmbedded = false;
            this.Message = null;
            this.strType = "";
        }
        #endregion


        /// <summary>
        /// Parses attachment object.
        /// </summary>
        /// <param name="p_dictColVal"></param>
        /// <returns>true if successful</returns>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool blnReturn = false;
            F3701 objF3701 = null;
            string strDeliveryTime = "";
            try
            {
                ArrayList lstTemp;
                foreach (string strKey in p_dictColVal.Keys)
                {
                    lstTemp = p_dictColVal[strKey];
                    try
                    {
                        if (lstTemp != null && lstTemp[0] != null)
                        {
                            switch (strKey)
                            {
                                case "L3705":
                                    {
                                        string strAttachMethod = lstTemp[0].ToString();
                                        // Only the exact string "5" sets IsEmbedded; any other
                                        // value leaves the flag as it was.
                                        if (strAttachMethod == "5")
                                        {
                                            IsEmbedded = true;
                                        }
                                        break;
                                    }
                                case "B7fff":
                                    try
                                    {
                                        string strIsContactPhoto = lstTemp[0].ToString();
                                        // Exact, case-sensitive comparison with "true"; no other
                                        // text sets the flag.
                                        if (strIsContactPhoto == "true")
                                            AttachmentContactPhoto = true;
                                    }
                                    catch (Exception e) { }
                                    break;
                                case "S3707":
                                    {
                                        m_strAttachmentFileName = lstTemp[0].ToString();
                                        break;
                                    }
                                case "Q3f88":
                                    {
                                        m_strAttachmentId = lstTemp[0].ToString();
                                    }
                                    break;
                                case "S3703":
                                    {
                                        m_strExtension = lstTemp[0].ToString();
                                    }
                                    break;
                                case "S3712":
                                    {
                                        m_strContentId = lstTemp[0].ToString();
                                        // A content id such as "img1" marks the attachment hidden;
                                        // an empty one marks it visible again.
                                        if (m_strContentId != null && m_strContentId != "")
                                        {
                                            IsHidden = true;
                                        }
                                        else
                                            IsHidden = false;
                                    }
                                    break;
                                case "F3701":
                                    {
                                        // The F3701 object is created even in partial mode, but
                                        // nothing is read from it then.
                                        objF3701 = new F3701();

                                        if (m_IsPartial) break;
                                        lstTemp = p_dictColVal["F3701"];
                                        if (lstTemp != null && lstTemp[0] != null)
                                        {
                                            // The first value goes to F3701.Init as a string, and
                                            // Stm.ExtractAttachment returns the content bytes
                                            // through its out parameter.
                                            string strPgNo = lstTemp[0].ToString();
                                            objF3701.Init(strPgNo);
                                            byte[] bytContent;
                                            Stm.ExtractAttachment(ref objF3701, out bytContent);
                                            m_btAttachmentData = bytContent;
                                        }
                                    }
                                    break;
                                case "Te06":
                                    {
                                        // Kept as text until after the loop, where it is parsed as
                                        // the embedded message's time.
                                        strDeliveryTime = lstTemp[0].ToString();
                                        break;
                                    }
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
                // Embedded attachments take the inner message id from N67b0 and search the "Msg"
                // table for it.
                if (IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList alstTemp = p_dictColVal["N67b0"];
                        if (alstTemp != null && alstTemp[0] != null)
                        {
                            string strEmbeddedAttachmentId = alstTemp[0].ToString();
                            EdbMessage objMsg;
                            // The bool result is not checked; objMsg is null when the lookup
                            // failed, and later steps test for that.
                            GetEmbeddedAttachment(strEmbeddedAttachmentId, "Msg", out objMsg);
                            this.Message = objMsg;
                            // File name fallback order: S3707, then S3704, then the inner message
                            // subject. When a name exists, it is copied onto the subject instead,
                            // so name and subject end up equal either way.
                            if (m_strAttachmentFileName == null || m_strAttachmentFileName == "")
                            {
                                if (p_dictColVal.ContainsKey("S3704"))
                                {
                                    alstTemp = p_dictColVal["S3704"];
                                    if (alstTemp != null && alstTemp[0] != null)
                                    {
                                        m_strAttachmentFileName = alstTemp[0].ToString();
                                    }
                                }
                            }
                            if ((m_strAttachmentFileName == null || m_strAttachmentFileName == "") && this.Message != null)
                            {
                                m_strAttachmentFileName = this.Message.strSubject;
                            }
                            else if (this.Message != null)
                            {
                                this.Message.strSubject = m_strAttachmentFileName;
                            }
                            try
                            {
                                // The value is read as Windows FILETIME ticks and converted to
                                // local time. If Te06 was missing, strDeliveryTime is "",
                                // long.Parse throws, and the empty catch leaves both times
                                // untouched; the same catch absorbs a null Message.
                                Message.SentOn = DateTime.FromFileTime(long.Parse(strDeliveryTime));
                                Message.ReceivedTime = DateTime.FromFileTime(long.Parse(strDeliveryTime));
                            }
                            catch { }
                            if (objMsg != null)
                            {
                                // A null attachment id makes the Hashtable indexer throw, which
                                // the outer catch turns into a false return.
                                m_hshEmbeddedAttachment[m_strAttachmentId] = this;
                            }
                        }
                    }
                }
                else
                {
                    // Normal attachments fall back to the N3701 hex text only when the F3701
                    // stream produced no bytes, for example in partial mode.
                    if (m_btAttachmentData == null && p_dictColVal.ContainsKey("N3701"))
                    {
                        ArrayList lstAttachData = p_dictColVal["N3701"];
                        if (lstAttachData != null && lstAttachData[0] != null)
                        {
                            string strAttachData = lstAttachData[0].ToString();
                            m_btAttachmentData = EdbHelper.HexStringToByteArray(strAttachData);
                        }
                    }
                }
                // True means the method got this far; column errors logged inside the loop do not
                // make it false.
                blnReturn = true;
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }
            return blnReturn;
        }

        /// <summary>
        /// Returns embedded attachment objects.
        /// </summary>
        /// <param name="p_strId"></param>
        /// <param name="p_strAttachmentTable"></param>
        /// <returns></returns>
        private bool GetEmbeddedAttachment(string p_strId, string p_strAttachmentTable, out EdbMessage p_objMsg)
        {
            bool blnReturn = false;
            p_objMsg = null;
            try
            {
                if (!EdbMessage.m_hshMessageMap.Contains(p_strId))
                {
                    MsgParam objParam = new MsgParam();
                    objParam.boolIsPartial = false;
                    try
                    {
                        // The marker goes in before the search, and the code after the search
                        // reads the same key, so this Add has to come before FindRecord.
                        EdbMessage.m_hshMessageMap.Add(p_strId, enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ);
                        EdbEngine.m_objLogFile.Error("Find Record for Embedded Attachments");
                        // An empty type is replaced with "IPM.Note" on this attachment itself,
                        // because strType is a field passed by ref.
                        if (strType == null || strType == "")
                            strType = "IPM.Note";
                        blnReturn = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref objParam, ref strType);
                        if (blnReturn && EdbMessage.m_hshMessageMap.Contains(p_strId))
                        {
                            p_objMsg = (EdbMessage)EdbMessage.m_hshMessageMap[p_strId];
                            EdbMessage.m_hshMessageMap.Remove(p_strId);
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.m_objLogFile.Error(ex.Message);
                        EdbEngine.m_objLogFile.Error(ex.StackTrace);
                    }
                    EdbMessage.m_hshMessageMap.Remove(p_strId);
                }
                else
                {
                    p_objMsg = (EdbMessage)EdbMessage.m_hshMessageMap[p_strId];
                    blnReturn = true;
                    EdbMessage.m_hshMessageMap.Remove(p_strId);
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return blnReturn;
        }

        /// <summary>
        /// Parses attachment objects for Exchange 2010.
        /// </summary>
        /// <param name="p_dictColVal"></param>
        /// <param name="p_objTable"></param>
        /// <returns>true if successful</returns>
        internal bool SetFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, EdbTable p_objTable)
        {
            bool blnReturn = false;
            EdbEngine.m_objLogFile.Error("In Set attachment fields");
            string strStartDate = "";
            string strTempValue = "";
            try
            {
                ArrayList lstTemp;
                foreach (string strKey in p_dictColVal.Keys)
                {
                    lstTemp = p_dictColVal[strKey];
                    try
                    {
                        if (lstTemp != null && lstTemp[0] != null)
                        {
                            strTempValue = lstTemp[0].ToString();
                            EdbEngine.m_objLogFile.Error("Attachment Key " + strKey);
                            EdbEngine.m_objLogFile.Error("Attachment Value " + strTempValue);
                            switch (strKey)
                            {
                                case "B7fff":
                                    try
                                    {
                                        if (strTempValue == "true")
                                            AttachmentContactPhoto = true;
                                    }
                                    catch (Exception e) { }
                                    break;
                                case "S3001":
                                    {
                                        m_strAttachmentFileName = strTempValue;
                                        break;
                                    }
                                case "Q674a":
                                    {
                                        m_strAttachmentId = strTempValue;
                                    }
                                    break;
                                case "S3703":
                                    {
                                        m_strExtension = strTempValue;
                                    }
                                    break;
                                case "S3712":
                                    {
                                        m_strContentId = strTempValue;
                                        if (m_strContentId != null && m_strContentId != "")
                                        {
                                            IsHidden = true;
                                        }
                                        else
                                            IsHidden = false;
                                    }
                                    break;
                                case "S1a":
                                    {
                                        strType = strTempValue;
                                        break;
                                    }
                                case "T39":
                                    {
                                        strStartDate = strTempValue;
                                        break;
                                    }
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
                if (IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList alstTemp = p_dictColVal["N67b0"];
                        if (alstTemp != null && alstTemp[0] != null)
                        {
                            strTempValue = alstTemp[0].ToString();
                            string strEmbeddedAttachmentId = strTempValue;
                            EdbMessage objMsg;
                            // The inner message is searched in the caller's table, and the strType
                            // read from S1a during the loop is passed along.
                            GetEmbeddedAttachment(strEmbeddedAttachmentId, p_objTable.m_strTableName, out objMsg);
                            this.Message = objMsg;
                            // Unlike SetFields there is no fallback: the subject is always
                            // replaced by the file name, even a null or empty one.
                            if (this.Message != null)
                                this.Message.strSubject = m_strAttachmentFileName;
                            try
                            {
                                // An absent T39 leaves strStartDate empty; the parse then throws
                                // and the empty catch keeps the message times unchanged.
                                Message.SentOn = DateTime.FromFileTime(long.Parse(strStartDate));
                                Message.ReceivedTime = DateTime.FromFileTime(long.Parse(strStartDate));
                            }
                            catch { }
                            if (objMsg != null)
                            {
                                m_hshEmbeddedAttachment[m_strAttachmentId] = this;
                            }
                        }
                    }
                }
                else
                {
                    if (m_btAttachmentData == null && p_dictColVal.ContainsKey("N3701"))
                    {
                        ArrayList lstAttachData = p_dictColVal["N3701"];
                        if (lstAttachData != null && lstAttachData[0] != null)
                        {
                            strTempValue = lstAttachData[0].ToString();
                            EdbEngine.m_objLogFile.Debug("attachment size : " + strTempValue.Length);
                            m_btAttachmentData = EdbHelper.HexStringToByteArray(strTempValue);
                        }
                    }
                }
                blnReturn = true;
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }
            // Logged whether or not parsing succeeded, so a null name shows up as an empty suffix.
            EdbEngine.m_objLogFile.Error("Attachment name " + m_strAttachmentFileName);
            return blnReturn;
        }

        /// <summary>
        /// Returns attachment object based on given id.
        /// </summary>
        /// <param name="p_strAttachmentId">string - attachment id</param>
        /// <param name="p_blIsPartial">bool - whether the attachment data is skipped</param>
        /// <param name="p_strAttachmentTable">table to search for the attachment</param>
        /// <param name="p_objAttachment">object populated after the process completion</param>
        /// <returns>returns true if success else false</returns>
        internal static bool GetAttachment(string p_strAttachmentId, bool p_blIsPartial, string p_strAttachmentTable, out EdbAttachment p_objAttachment)
        {
            bool blnReturn = false;
            p_objAttachment = null;
            string strType = null;
            try
            {
                if (!m_hshAttachmentMap.Contains(p_strAttachmentId))
                {
                    MsgParam objParam = new MsgParam();
                    objParam.boolIsPartial = p_blIsPartial;
                    try
                    {
                        // Exchange 2010 page sizes search the caller's table. Other layouts use
                        // "1-23" if that name is registered, else "1-24". If neither exists, only
                        // the "1-A" attempt below can find anything.
                        if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K)
                        {
                            EdbEngine.m_objLogFile.Error("Find Record for Attachments");
                            blnReturn = EdbTable.FindRecord(p_strAttachmentTable, p_strAttachmentId, ref objParam, ref strType);
                        }
                        else if (EdbTable.m_hshTabNameMap.Contains("1-23"))
                            blnReturn = EdbTable.FindRecord("1-23", p_strAttachmentId, ref objParam, ref strType);
                        else if (EdbTable.m_hshTabNameMap.Contains("1-24"))
                            blnReturn = EdbTable.FindRecord("1-24", p_strAttachmentId, ref objParam, ref strType);
                        else
                            EdbEngine.m_objLogFile.Debug("Niether 1-23 nor 1-24 present");
                        // A successful search is looked up first among normal attachments, then
                        // among embedded ones, and the entry is removed when it is taken.
                        if (blnReturn)
                        {
                            if (m_hshAttachmentMap.Contains(p_strAttachmentId))
                            {
                                p_objAttachment = (EdbAttachment)m_hshAttachmentMap[p_strAttachmentId];
                                m_hshAttachmentMap.Remove(p_strAttachmentId);
                                return true;
                            }
                            else if (m_hshEmbeddedAttachment.Contains(p_strAttachmentId))
                            {
                                p_objAttachment = (EdbAttachment)m_hshEmbeddedAttachment[p_strAttachmentId];
                                m_hshEmbeddedAttachment.Remove(p_strAttachmentId);
                                return true;
                            }
                            else
                            {
                                // Found but in neither map: the search is repeated in "1-24"
                                // whichever table was searched first.
                                blnReturn = EdbTable.FindRecord("1-24", p_strAttachmentId, ref objParam, ref strType);
                                if (blnReturn)
                                {
                                    if (m_hshAttachmentMap.Contains(p_strAttachmentId))
                                    {
                                        p_objAttachment = (EdbAttachment)m_hshAttachmentMap[p_strAttachmentId];
                                        m_hshAttachmentMap.Remove(p_strAttachmentId);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e) { }
                    try
                    {
                        // The "1-A" table is tried only while blnReturn is still false.
                        if (!blnReturn)
                        {
                            blnReturn = EdbTable.FindRecord("1-A", p_strAttachmentId, ref objParam, ref strType);
                            if (blnReturn)
                            {
                                if (m_hshAttachmentMap.Contains(p_strAttachmentId))
                                {
                                    p_objAttachment = (EdbAttachment)m_hshAttachmentMap[p_strAttachmentId];
                                    m_hshAttachmentMap.Remove(p_strAttachmentId);
                                    return true;
                                }
                            }
                        }
                    }
                    catch (Exception e) { }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Runs on every exit, including the early returns, so both shared maps are empty
                // when the call ends.
                try
                {
                    if (m_hshAttachmentMap.Count > 0)
                        m_hshAttachmentMap.Clear();
                    if (m_hshEmbeddedAttachment.Count > 0)
                        m_hshEmbeddedAttachment.Clear();
                }
                catch { }
            }
            return blnReturn;
        }

        /// <summary>
        /// Extracts attachment ids from the given string.
        /// </summary>
        /// <param name="p_strAttachmentIdList"></param>
        /// <param name="p_strAttachmentIds">string[] - filled and returned to the calling function with extracted attachment IDs</param>
        /// <returns>true if processed successfully else false</returns>
        internal static bool GetAttachmentIds(string p_strAttachmentIdList, out string[] p_strAttachmentIds)
        {
            p_strAttachmentIds = null;
            int intArrIndex = 0;
            bool blnReturn = false;
            try
            {
                if (p_strAttachmentIdList.Length % 24 == 0 && p_strAttachmentIdList.Length != 0)
                {
                    int intPs = 0;
                    p_strAttachmentIds = new string[p_strAttachmentIdList.Length / 24];
                    intArrIndex = p_strAttachmentIdList.Length / 24;
                    for (int i = 0; i < intArrIndex; i++)
                    {
                        p_strAttachmentIds[i] = p_strAttachmentIdList.Substring(intPs, 24);
                        p_strAttachmentIds[i] = p_strAttachmentIds[i].Substring(0, 16);
                        intPs += 24;
                    }
                    blnReturn = true;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return blnReturn;
        }

        /// <summary>
        /// Creates attachment file
        /// </summary>
        /// <returns>returns the path of created attachment</returns>
        internal string CreateAttachmentFile()
        {
            string strFilePath = "";
            string strTempFilePath = "";
            try
            {
                strTempFilePath = System.Environment.CurrentDirectory + "\\temp2";
                if (this.m_strAttachmentFileName != "")
                {
                    // The base path ends in a backslash, so a sibling folder such as "temp2x"
                    // cannot pass the prefix test.
                    string strBaseDir = System.IO.Path.GetFullPath(strTempFilePath).TrimEnd('\\') + "\\";
                    // GetFileName drops any folder part, so "a\\b.txt" becomes "b.txt"; a name of
                    // ".." survives it, resolves to the current directory and fails the check
                    // below.
                    strTempFilePath = strTempFilePath + "\\" + System.IO.Path.GetFileName(this.m_strAttachmentFileName);
                    if (!System.IO.Path.GetFullPath(strTempFilePath).StartsWith(strBaseDir, StringComparison.OrdinalIgnoreCase))
                        throw new ArgumentException("Invalid attachment file name: " + this.m_strAttachmentFileName);
                    System.IO.FileStream fstAttachment = new System.IO.FileStream(strTempFilePath, System.IO.FileMode.Create);
                    System.IO.BinaryWriter bwAttachment = new System.IO.BinaryWriter(fstAttachment);
                    try
                    {
                        bwAttachment.Write(this.m_btAttachmentData);
                    }
                    catch (Exception e)
                    {
                        EdbEngine.m_objLogFile.Error(e.Message);
                        EdbEngine.m_objLogFile.Error(e.StackTrace);
                    }
                    finally
                    {
                        // Closing the BinaryWriter also closes the FileStream underneath it.
                        bwAttachment.Close();
                        strFilePath = strTempFilePath;
                    }
                }
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }
            return strFilePath;
        }
    }
}
