/*
 * Fills one note record's fields from a dictionary that maps column keys to value lists, then
 * files the note as a row in a per-folder DataTable. One of the two SetMessageTableFields methods
 * reads the columns. It switches on each key and takes only the first element of its list,
 * decoding hex bodies, file-time dates, recipient lists and attachment ids through the EdbHelper,
 * EdbRecipient and EdbAttachment helpers. AddItemToGlobalHash reads the fields those methods set,
 * so it must run after them. It looks up the folder id in the static EdbFolder.hshFidDatatableMap,
 * which all notes share, and creates and fills a table on first use. Each step logs and swallows
 * its exceptions and reports failure only through its bool result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

using System.Data;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds one note's header, body, recipient and attachment data as strings and arrays. Every
    /// setter except strSubject's is internal, so code outside the assembly can only read these
    /// values after the parsing methods have filled them.
    /// </summary>
    public class EdbNote
    {
        /// <summary>
        /// Static, so a single Hashtable is shared by all EdbNote instances rather than one per
        /// note.
        /// </summary>
        internal static Hashtable f_hshNoteMap = new Hashtable();
        /// <summary>
        /// Filled by the N67b3 column case with one entry per attachment id, in id order. It stays
        /// null when the note has no such column or no ids were parsed.
        /// </summary>
        public EdbAttachment[] objNoteAttachment;
        private string m_strFolderId;

        private Int32 m_iColor;
        private string m_strCategories;
        private string m_strNoteId;
        private string m_strFrom;
        private string m_strSubject;
        private bool m_boolHasAttachment;
        /// <summary>
        /// Holds the text form of the T39 file time, formatted with the current culture, not a
        /// DateTime value.
        /// </summary>
        private string m_strDate;
        private string m_strBody;
        private string m_strType;
        /// <summary>
        /// The three recipient arrays are passed by ref to EdbRecipient.GetRecipients, which fills
        /// these backing fields directly instead of going through the internal setters.
        /// </summary>
        private EdbRecipient[] m_objTo;
        /// <summary>
        /// Gets the rtf body
        /// </summary>
        private string m_strRTFBody;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;

        /// <summary>
        /// Also serves as the key into EdbFolder.hshFidDatatableMap in AddItemToGlobalHash, so it
        /// decides which folder table the note's row is added to.
        /// </summary>
        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }
        /// <summary>
        /// Set only by SetMessageTableFields, from whichever of the L8213, L8223 or L8228 columns
        /// is read last in the loop. The 2010 variant never sets it, so it stays zero there.
        /// </summary>
        public Int32 Color
        {
            get { return m_iColor; }
            internal set { m_iColor = value; }
        }
        public string Categories
        {
            get { return m_strCategories; }
            internal set { m_strCategories = value; }
        }
        public string strNoteId
        {
            get { return m_strNoteId; }
            internal set { m_strNoteId = value; }
        }
        public string strFrom
        {
            get { return m_strFrom; }
            internal set { m_strFrom = value; }
        }

        /// <summary>
        /// The only public setter in the class, so callers outside the assembly can overwrite the
        /// subject after parsing.
        /// </summary>
        public string strSubject
        {
            get { return m_strSubject; }
            set { m_strSubject = value; }
        }

        public bool boolHasAttachment
        {
            get { return m_boolHasAttachment; }
            internal set { m_boolHasAttachment = value; }
        }

        public string strDate
        {
            get { return m_strDate; }
            internal set { m_strDate = value; }
        }

        public string strBody
        {
            get { return m_strBody; }
            internal set { m_strBody = value; }
        }
        public string strType
        {
            get { return m_strType; }
            internal set { m_strType = value; }
        }
        public EdbRecipient[] To
        {
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }
        /// <summary>
        /// Gets the rtf body
        /// </summary>
        public string strRTFBody
        {
            get { return m_strRTFBody; }
            internal set { m_strRTFBody = value; }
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

        /// <summary>
        /// This function is used to separate the NOTETABLE fields.
        /// </summary>
        /// <param name="p_dictColVal">Column values of the Notetable record</param>
        /// <returns>True if the function succeeds or else False.</returns>
        internal bool SetMessageTableFields(
            ref Dictionary<String, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Starts false so that any exception reaching the outer catch makes the method return
            // false. It becomes true only after the column loop and the RTF fallback have both
            // completed.
            bool bResult = false;

            try
            {
                // Each column is handled on its own, and keys not listed in the switch are
                // ignored. The inner try means one bad value is logged at Error level and the loop
                // moves on to the next key. An empty list, where index 0 throws, or a non-numeric
                // colour are examples of such values.
                foreach (string strColKey in p_dictColVal.Keys)
                {
                    ArrayList l_ColValue = p_dictColVal[strColKey];
                    try
                    {
                        // A null list or a null first element skips the column, so the matching
                        // field keeps its previous value, which is null for strings.
                        if (l_ColValue != null && l_ColValue[0] != null)
                        {
                            switch (strColKey)
                            {
                                // Int32.Parse accepts only a plain decimal integer string, so "12"
                                // gives 12 while "0x0C" throws to the per-column catch and Color
                                // is left as it was.
                                case "L8213":
                                    Color = Int32.Parse(l_ColValue[0].ToString());
                                    break;
                                case "L8223":
                                    Color = Int32.Parse(l_ColValue[0].ToString());
                                    break;
                                case "L8228":
                                    Color = Int32.Parse(l_ColValue[0].ToString());
                                    break;
                                case "S42":
                                    strFrom = l_ColValue[0].ToString();
                                    break;
                                // Se1d and S70 both write strSubject; when both are present, the
                                // one enumerated later wins.
                                case "Se1d":
                                    strSubject = l_ColValue[0].ToString();
                                    break;
                                case "S70":
                                    strSubject = l_ColValue[0].ToString();
                                    break;
                                case "Q6748":
                                    strFolderId = l_ColValue[0].ToString();
                                    break;
                                case "N67b0":
                                    strNoteId = l_ColValue[0].ToString();
                                    break;
                                case "Be1b":
                                    // The comparison is exact and case-sensitive. Only the string
                                    // "true" sets the flag, so "True" or "1" leaves it false.
                                    if (l_ColValue[0].ToString() == "true")
                                    {
                                        boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        boolHasAttachment = false;
                                    }
                                    break;
                                // The column holds hex text, which is turned into bytes and
                                // decoded with the encoding EdbHelper picks from the same column
                                // dictionary. A failure is logged at Debug level only and leaves
                                // strBody unchanged, so S1000 or the RTF fallback can still supply
                                // a body.
                                case "N1013":
                                    try
                                    {
                                        String l_strHexBody = l_ColValue[0].ToString();
                                        Byte[] l_arrByteBody = EdbHelper.HexStringToByteArray(l_strHexBody);
                                        Encoding enc = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                        strBody = enc.GetString(l_arrByteBody);
                                    }
                                    catch (Exception excep)
                                    {
                                        EdbEngine.m_objLogFile.Debug(excep.Message);
                                        EdbEngine.m_objLogFile.Debug(excep.StackTrace);

                                    }
                                    break;
                                // Three keys feed Categories as plain strings, and the last one
                                // enumerated is kept.
                                case "MS80db":
                                    Categories = l_ColValue[0].ToString();
                                    break;

                                case "MS8008":
                                    Categories = l_ColValue[0].ToString();
                                    break;

                                case "MS8025":
                                    Categories = l_ColValue[0].ToString();
                                    break;

                                // Writes strBody as plain text with no decoding. Between this key
                                // and N1013, whichever comes later in enumeration order decides
                                // the body.
                                case "S1000":
                                    strBody = l_ColValue[0].ToString();
                                    break;
                                // The value is parsed as a 64-bit Windows file time and converted
                                // to local time by DateTime.FromFileTime, then stored as text in
                                // the current culture's default format. A negative or non-numeric
                                // value throws, is logged at Debug level and leaves strDate unset.
                                case "T39":
                                    try
                                    {
                                        Int64 l_lngFileTime = Convert.ToInt64(l_ColValue[0].ToString());
                                        DateTime l_dtDate = DateTime.FromFileTime(l_lngFileTime);
                                        strDate = l_dtDate.ToString();
                                    }
                                    catch (Exception excep)
                                    {
                                        EdbEngine.m_objLogFile.Debug(excep.Message);
                                        EdbEngine.m_objLogFile.Debug(excep.StackTrace);
                                    }
                                    break;
                                case "S1a":
                                    strType = l_ColValue[0].ToString();
                                    break;

                                // GetRecipients receives the three backing fields by ref, so one
                                // call can replace the To, CC and BCC arrays together. Its
                                // exceptions are logged at Debug level and do not stop the loop.
                                case "N67b4":
                                    try
                                    {
                                        string l_ColString = l_ColValue[0].ToString();
                                        EdbRecipient.GetRecipients(l_ColString,
                                            ref m_objTo, ref m_objCC, ref m_objBCC);

                                    }
                                    catch (Exception excep)
                                    {
                                        EdbEngine.m_objLogFile.Debug(excep.Message);
                                        EdbEngine.m_objLogFile.Debug(excep.StackTrace);

                                    }
                                    break;

                                // The list is fetched again from the dictionary under the same
                                // key, so it is the same value as l_ColValue. GetAttachmentIds
                                // must return true and a non-null array before any attachment is
                                // read. One EdbAttachment is then looked up per id and stored at
                                // the same index, so two ids give a two-slot array in id order.
                                case "N67b3":
                                    try
                                    {
                                        ArrayList l_ColAttachment = null;
                                        l_ColAttachment = p_dictColVal["N67b3"];
                                        if (l_ColAttachment[0] != null)
                                        {
                                            string l_ColString = l_ColAttachment[0].ToString();
                                            string[] arrayAttachment;
                                            if (EdbAttachment.GetAttachmentIds(
                                                l_ColString, out arrayAttachment))
                                            {
                                                if (arrayAttachment != null)
                                                {
                                                    objNoteAttachment = new EdbAttachment[arrayAttachment.Length];
                                                    for (int i = 0; i < arrayAttachment.Length; i++)
                                                    {
                                                        EdbAttachment objAtt = null;
                                                        // The false flag and p_strTableName are passed
                                                        // through unchanged. Each slot holds whatever
                                                        // GetAttachment assigns to its out parameter, which
                                                        // may be null.
                                                        EdbAttachment.GetAttachment(arrayAttachment[i],
                                                            false, p_strTableName, out objAtt);
                                                        objNoteAttachment[i] = objAtt;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception excep)
                                    {
                                        EdbEngine.m_objLogFile.Debug(excep.Message);
                                        EdbEngine.m_objLogFile.Debug(excep.StackTrace);
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception excep)
                    {
                        EdbEngine.m_objLogFile.Error(excep.Message);
                        EdbEngine.m_objLogFile.Error(excep.StackTrace);
                    }

                }
                // Runs only after all columns are read, so it sees the final strBody. When neither
                // N1013 nor S1000 produced text, N1009 is hex-decoded and passed to the LZFu
                // decoder. The result goes to strRTFBody, not strBody, so readers of the note must
                // check both. If the decoder returns false, strRTFBody stays null.
                if (strBody == null || strBody == "")
                {
                    ArrayList l_ColBody = null;

                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        l_ColBody = p_dictColVal["N1009"];

                        // The index here sits outside the inner try. An empty N1009 list therefore
                        // reaches the outer catch, and the method returns false even though the
                        // fields were already set.
                        if (l_ColBody[0] != null)
                        {
                            try
                            {
                                byte[] l_arrColRTFBody = EdbHelper.HexStringToByteArray(l_ColBody[0].ToString());
                                string l_strRTFBody = null;
                                if (EdbHelper.LzfuDecoderVersion2(l_arrColRTFBody, out l_strRTFBody))
                                {
                                    strRTFBody = l_strRTFBody;
                                }

                            }
                            catch (Exception excep)
                            {
                                EdbEngine.m_objLogFile.Debug(excep.Message);
                                EdbEngine.m_objLogFile.Debug(excep.StackTrace);
                            }
                        }
                    }
                }
                bResult = true;
            }
            catch (Exception excep)
            {
                EdbEngine.m_objLogFile.Error(excep.Message);
                EdbEngine.m_objLogFile.Error(excep.StackTrace);
            }

            return bResult;
        }


        /// <summary>
        /// This function is used to separate the NOTETABLE fields.
        /// </summary>
        /// <param name="p_dictColVal">Column values of the Notetable record</param>
        /// <returns>True if the function succeeds or else False.</returns>
        internal bool SetMessageTableFields_2010(
            ref Dictionary<String, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same flow, error handling and RTF fallback as SetMessageTableFields, with a smaller
            // key set. There is no colour key, so Color keeps its default, and categories come
            // from one key only.
            bool bResult = false;

            try
            {
                foreach (string strColKey in p_dictColVal.Keys)
                {
                    ArrayList l_ColValue = p_dictColVal[strColKey];

                    try
                    {
                        if (l_ColValue != null && l_ColValue[0] != null)
                        {
                            switch (strColKey)
                            {
                                case "S42":
                                    strFrom = l_ColValue[0].ToString();
                                    break;
                                case "Se1d":
                                    strSubject = l_ColValue[0].ToString();
                                    break;
                                case "S70":
                                    strSubject = l_ColValue[0].ToString();
                                    break;
                                case "Q6748":
                                    strFolderId = l_ColValue[0].ToString();
                                    break;
                                // MS8003 is the only categories key in this variant; the three
                                // category keys used by SetMessageTableFields are ignored here.
                                case "MS8003":
                                    Categories = l_ColValue[0].ToString();
                                    break;
                                case "N67b0":
                                    strNoteId = l_ColValue[0].ToString();
                                    break;
                                case "Be1b":
                                    if (l_ColValue[0].ToString() == "true")
                                    {
                                        boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        boolHasAttachment = false;
                                    }
                                    break;
                                // Decoded exactly as in SetMessageTableFields; the two copies of
                                // the hex and code-page handling need to change together.
                                case "N1013":
                                    try
                                    {
                                        String l_strHexBody = l_ColValue[0].ToString();
                                        Byte[] l_arrByteBody = EdbHelper.HexStringToByteArray(l_strHexBody);
                                        Encoding enc = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                        strBody = enc.GetString(l_arrByteBody);
                                    }
                                    catch (Exception excep)
                                    {
                                        EdbEngine.m_objLogFile.Debug(excep.Message);
                                        EdbEngine.m_objLogFile.Debug(excep.StackTrace);

                                    }
                                    break;

                                case "S1000":
                                    strBody = l_ColValue[0].ToString();
                                    break;
                                case "T39":
                                    try
                                    {
                                        Int64 l_lngFileTime = Convert.ToInt64(l_ColValue[0].ToString());
                                        DateTime l_dtDate = DateTime.FromFileTime(l_lngFileTime);
                                        strDate = l_dtDate.ToString();
                                    }
                                    catch (Exception excep)
                                    {
                                        EdbEngine.m_objLogFile.Debug(excep.Message);
                                        EdbEngine.m_objLogFile.Debug(excep.StackTrace);
                                    }
                                    break;
                                case "S1a":
                                    strType = l_ColValue[0].ToString();
                                    break;

                                case "N67b4":
                                    try
                                    {
                                        string l_ColString = l_ColValue[0].ToString();
                                        EdbRecipient.GetRecipients(l_ColString,
                                            ref m_objTo, ref m_objCC, ref m_objBCC);

                                    }
                                    catch (Exception excep)
                                    {
                                        EdbEngine.m_objLogFile.Debug(excep.Message);
                                        EdbEngine.m_objLogFile.Debug(excep.StackTrace);

                                    }
                                    break;

                                // Attachment ids are resolved against the p_strTableName the
                                // caller passed in, one EdbAttachment per id, replacing any
                                // earlier objNoteAttachment array.
                                case "N67b3":
                                    try
                                    {
                                        ArrayList l_ColAttachment = null;
                                        l_ColAttachment = p_dictColVal["N67b3"];
                                        if (l_ColAttachment[0] != null)
                                        {
                                            string l_ColString = l_ColAttachment[0].ToString();
                                            string[] arrayAttachment;
                                            if (EdbAttachment.GetAttachmentIds(
                                                l_ColString, out arrayAttachment))
                                            {
                                                if (arrayAttachment != null)
                                                {
                                                    objNoteAttachment = new EdbAttachment[arrayAttachment.Length];
                                                    for (int i = 0; i < arrayAttachment.Length; i++)
                                                    {
                                                        EdbAttachment objAtt = null;
                                                        EdbAttachment.GetAttachment(arrayAttachment[i],
                                                            false, p_strTableName, out objAtt);
                                                        objNoteAttachment[i] = objAtt;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception excep)
                                    {
                                        EdbEngine.m_objLogFile.Debug(excep.Message);
                                        EdbEngine.m_objLogFile.Debug(excep.StackTrace);
                                    }

                                    break;
                            }
                        }
                    }
                    catch (Exception excep)
                    {
                        EdbEngine.m_objLogFile.Error(excep.Message);
                        EdbEngine.m_objLogFile.Error(excep.StackTrace);
                    }

                }
                // As in the earlier method, strRTFBody is filled only when no plain body was found
                // by the loop.
                if (strBody == null || strBody == "")
                {
                    ArrayList l_ColBody = null;

                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        l_ColBody = p_dictColVal["N1009"];

                        if (l_ColBody[0] != null)
                        {
                            try
                            {
                                byte[] l_arrColRTFBody = EdbHelper.HexStringToByteArray(l_ColBody[0].ToString());
                                string l_strRTFBody = null;
                                if (EdbHelper.LzfuDecoderVersion2(l_arrColRTFBody, out l_strRTFBody))
                                {
                                    strRTFBody = l_strRTFBody;
                                }

                            }
                            catch (Exception excep)
                            {
                                EdbEngine.m_objLogFile.Debug(excep.Message);
                                EdbEngine.m_objLogFile.Debug(excep.StackTrace);
                            }
                        }
                    }
                }
                bResult = true;
            }
            catch (Exception excep)
            {
                EdbEngine.m_objLogFile.Error(excep.Message);
                EdbEngine.m_objLogFile.Error(excep.StackTrace);
            }

            return bResult;
        }

        /// <summary>
        /// This function adds DataTable fields.
        /// </summary>
        /// <param name="p_dtabFolderItems">DataTable</param>
        /// <returns>True if the function succeeds or else it will return False.</returns>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            // DataColumnCollection.Add with only a name creates string-typed columns. This is
            // called only on a fresh table: adding these names to a table that already has them
            // throws DuplicateNameException, and the method returns false.
            bool bResult = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                // "Posted on" is created here, but SetDatatableValues never fills it, so its cells
                // hold DBNull.
                p_dtabFolderItems.Columns.Add("Posted on");
                bResult = true;
            }
            catch (Exception excep)
            {
                EdbEngine.m_objLogFile.Error(excep.Message);
                EdbEngine.m_objLogFile.Error(excep.StackTrace);
            }

            return bResult;
        }

        /// <summary>
        /// This function sets the datatable values
        /// </summary>
        /// <returns>True if the function succeeds else it will return False.</returns>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool bResult = false;
            try
            {
                // NewRow builds a row with the table's schema, so the table must already have the
                // columns InitializeDatatable adds. A missing column name throws
                // ArgumentException, and the method returns false without adding the row.
                DataRow dr = p_dtabFolderItems.NewRow();
                dr["Id"] = strNoteId;
                dr["From"] = strFrom;
                dr["Subject"] = strSubject;
                dr["Type"] = strType;
                dr["Date"] = strDate;
                dr["FolderID"] = strFolderId;
                // Stored as "True" or "False", the text form that bool.ToString produces.
                dr["Has Attachment"] = boolHasAttachment.ToString();
                p_dtabFolderItems.Rows.Add(dr);
                bResult = true;
            }
            catch (Exception excep)
            {
                EdbEngine.m_objLogFile.Error(excep.Message);
                EdbEngine.m_objLogFile.Error(excep.StackTrace);
            }
            return bResult;
        }

        /// <summary>
        /// This function adds the EdbNote objects to the global hash.
        /// </summary>
        /// <returns>True if the function succeeds else it will return False.</returns>
        internal bool AddItemToGlobalHash()
        {
            // Relies on the fields set by a SetMessageTableFields method, above all strFolderId,
            // which keys the shared folder map.
            bool bResult = false;
            DataTable dtabFolderItems = null;

            try
            {
                // Hashtable.Contains throws ArgumentNullException for a null key. A note with no
                // Q6748 column therefore lands in the catch and returns false without being
                // listed.
                if (EdbFolder.hshFidDatatableMap.Contains(strFolderId))
                {
                    // DataTable is a reference type, so the row added by SetDatatableValues is
                    // already visible through the map; the write-back below stores the same object
                    // again.
                    dtabFolderItems = (DataTable)EdbFolder.hshFidDatatableMap[strFolderId];
                    bResult = SetDatatableValues(ref dtabFolderItems);
                    if (bResult)
                    {
                        EdbFolder.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
                else
                {
                    // First note for this folder: a new table gets its columns and then the row.
                    // It is stored only when both steps succeed, so a failure leaves no half-built
                    // entry in the map.
                    dtabFolderItems = new DataTable();
                    bResult = InitializeDatatable(ref dtabFolderItems);
                    if (bResult)
                    {
                        bResult = SetDatatableValues(ref dtabFolderItems);
                    }
                    if (bResult)
                    {
                        EdbFolder.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
            }
            catch (Exception excep)
            {
                EdbEngine.m_objLogFile.Error(excep.Message);
                EdbEngine.m_objLogFile.Error(excep.StackTrace.ToString());
            }
            return bResult;
        }
    }
}
