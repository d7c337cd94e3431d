namespace PrinoVex.Recovery.Edb
{
    #region Directives

    using System;
    using System.Collections.Concurrent;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Data.OleDb;
    using System.Security.Principal;

    #endregion Directives
    /// <summary>
    /// Instances can only be created inside the assembly, since the constructor is internal. They
    /// get their values from the SetMessageTableFields_* methods and from
    /// SetPropertiesFromViewTable. Most property setters are internal too, so outside code can read
    /// everything but can change only Subject, StartDate, EndDate, StartTime, EndTime and
    /// Importance.
    /// </summary>
    public class EdbCalendar
    {
        #region Declarations

        /// <summary>
        /// Static, so one table is shared by every instance. The static constructor creates it
        /// empty once, before the type is first used.
        /// </summary>
        internal static Hashtable m_hshCalendarMap;
        /// <summary>
        /// Public field that also backs the Attachments property, so the array can be read or
        /// replaced without the property. It stays null until an N67b3 column yields attachment
        /// IDs. After that it has one slot per ID, in the order GetAttachmentIds returned them.
        /// </summary>
        public EdbAttachment[] objCalendarAttachments;
        private string m_strAppointmentId;
        private string m_strFolderId;
        private string m_strSubject;
        private string m_strLocation;
        private string m_strAllAttendees;
        private string m_strFrom;
        /// <summary>
        /// Stays at DateTime's default, year 1, until a start-date column parses.
        /// SetPropertiesFromViewTable treats any year below 1970 as unset and replaces it from the
        /// view row.
        /// </summary>
        private DateTime m_StartDate;
        private DateTime m_EndDate;
        private string m_strType;
        private string m_strBody;
        private string m_strRtfBody;
        /// <summary>
        /// Holds the item time as display text rather than as a DateTime. The T6709 and T39 columns
        /// are converted from FILETIME and formatted with DateTime.ToString, so the text follows
        /// the current culture.
        /// </summary>
        private string m_strDate;
        private EdbRecipient[] m_objTo;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;
        private string m_strCategories;
        private int m_iImportance;
        /// <summary>
        /// Set before the column loop of each setter from one of two recurrence-type columns. An
        /// unparsable value, a value outside DAILY..YEARLY or a missing column gives ONEPARTONLY. A
        /// present column with a null or empty list leaves it at 0 or its earlier value.
        /// </summary>
        private int m_iRecurrType;
        private string m_strRecurrPattern;
        private string m_strRecurrState;
        private string m_strTimeZone;
        private DateTime m_patternStartDate;
        private DateTime m_patternEndDate;
        private DateTime m_StartTime;
        private DateTime m_EndTime;
        /// <summary>
        /// Holds Attendee objects built by GetAttendees or, in the 2010 setter, by the fallback
        /// from the S8058 column. It is null when no attendee column produced a list. It is empty
        /// when a blob announced attendees but none of their records decoded.
        /// </summary>
        private ArrayList m_arrAttendees;

        #endregion Declarations

        #region Properties
        /// <summary>
        /// Returns the objCalendarAttachments array itself, so changes made through either the
        /// field or the property show up in both.
        /// </summary>
        public EdbAttachment[] Attachments
        {
            get { return objCalendarAttachments; }
            internal set { objCalendarAttachments = value; }
        }

        public string strAppointmentId
        {
            get { return m_strAppointmentId; }
            internal set { m_strAppointmentId = value; }
        }

        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }

        public string Subject
        {
            get { return m_strSubject; }
            set { m_strSubject = value; }
        }

        public string Location
        {
            get { return m_strLocation; }
            internal set { m_strLocation = value; }
        }

        public string AllAttendees
        {
            get { return m_strAllAttendees; }
            internal set { m_strAllAttendees = value; }
        }

        public string From
        {
            get { return m_strFrom; }
            internal set { m_strFrom = value; }
        }

        /// <summary>
        /// Depending on the setter, several columns can fill this. When more than one is present,
        /// the column visited last in the dictionary's enumeration decides the value.
        /// </summary>
        public DateTime StartDate
        {
            get { return m_StartDate; }
            set { m_StartDate = value; }
        }

        public DateTime EndDate
        {
            get { return m_EndDate; }
            set { m_EndDate = value; }
        }

        public string strType
        {
            get { return m_strType; }
            internal set { m_strType = value; }
        }

        /// <summary>
        /// Written both by the S1000 text column and by the N1013 hex column decoded with the
        /// record's code page. Whichever of the two the loop reaches later is what remains.
        /// </summary>
        public string Body
        {
            get { return m_strBody; }
            internal set { m_strBody = value; }
        }

        /// <summary>
        /// Holds the text produced by EdbHelper.LzfuDecoderVersion2 from the N1009 column. The
        /// setters null it before decoding, so a failed decode leaves null rather than an older
        /// value.
        /// </summary>
        public string RTFBody
        {
            get { return m_strRtfBody; }
            internal set { m_strRtfBody = value; }
        }

        public string strDate
        {
            get { return m_strDate; }
            internal set { m_strDate = value; }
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

        public string Categories
        {
            get { return m_strCategories; }
            internal set { m_strCategories = value; }
        }

        /// <summary>
        /// Stored as the raw L26 value plus the IMPORTANCE_NORMAL constant: a stored 0 yields
        /// IMPORTANCE_NORMAL and a stored 2 yields two above it. Without an L26 column it keeps the
        /// value the constructor set.
        /// </summary>
        public int Importance
        {
            get { return m_iImportance; }
            set { m_iImportance = value; }
        }

        public int RecurrenceType
        {
            get { return m_iRecurrType; }
            internal set { m_iRecurrType = value; }
        }

        public string RecurrencePattern
        {
            get { return m_strRecurrPattern; }
            internal set { m_strRecurrPattern = value; }
        }

        public string RecurrenceState
        {
            get { return m_strRecurrState; }
            internal set { m_strRecurrState = value; }
        }

        public string TimeZone
        {
            get { return m_strTimeZone; }
            internal set { m_strTimeZone = value; }
        }

        /// <summary>
        /// The pattern start and end dates come from their own columns and are independent of
        /// StartDate and EndDate. Nothing here checks that the start falls before the end.
        /// </summary>
        public DateTime PatternStartDate
        {
            get { return m_patternStartDate; }
            internal set { m_patternStartDate = value; }
        }

        public DateTime PatternEndDate
        {
            get { return m_patternEndDate; }
            internal set { m_patternEndDate = value; }
        }

        public DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }

        public DateTime EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }

        /// <summary>
        /// There is no setter. Callers get the live list, or null, so adding to the returned list
        /// changes this item's attendees.
        /// </summary>
        public ArrayList Attendees
        {
            get { return m_arrAttendees; }
        }

        #endregion Properties
        #region Constrctor - Destructor

        /// <summary>
        /// Importance is the only value set explicitly. Strings and arrays start null, DateTimes
        /// start at year 1 and RecurrenceType starts at 0 until a setter runs.
        /// </summary>
        internal EdbCalendar()
        {
            Importance = (int)EnumMsgImportance.IMPORTANCE_NORMAL;
        }

        #endregion Constrctor - Destructor

        #region Private Methods
        /// <summary>
        /// Encodes the text as UTF-16 little-endian and reports true when the high bytes of the
        /// first one or two characters are zero, that is, when those characters are below U+0100.
        /// "Hi" encodes to 48 00 69 00; bytes 1 and 3 are zero, so the result is true. A string
        /// starting with U+6948 has 0x69 at byte 1 and gives false. An empty string yields no bytes
        /// and false. A null string makes GetBytes throw, which is logged and also returns false.
        /// </summary>
        private bool IsUnicodeEncodingAlternate(string p_strText)
        {
            bool bIsUnicodeEncoded = false;

            UnicodeEncoding objUniEncoding = new UnicodeEncoding();
            try
            {
                byte[] bUnicodeBytes = objUniEncoding.GetBytes(p_strText);

                // Only the first two characters are sampled; characters after them never affect
                // the result.
                if (bUnicodeBytes.Length >= 4)
                {
                    if (bUnicodeBytes[1] == 0 && bUnicodeBytes[3] == 0)
                    {
                        bIsUnicodeEncoded = true;
                    }
                    else
                    {
                        bIsUnicodeEncoded = false;
                    }
                }
                else if (bUnicodeBytes.Length < 4 && bUnicodeBytes.Length >= 1)
                {
                    // A one-character string encodes to exactly two bytes, so index 1 is its only
                    // high byte.
                    if (bUnicodeBytes[1] == 0)
                    {
                        bIsUnicodeEncoded = true;
                    }
                    else
                    {
                        bIsUnicodeEncoded = false;
                    }
                }
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }


            return bIsUnicodeEncoded;
        }

        /// <summary>
        /// Takes the UTF-16 little-endian bytes of the string. If every byte is printable, it reads
        /// those bytes back one per character, doubling the length: a character U+6948 gives bytes
        /// 48 69 and becomes "Hi". Ordinary ASCII text has zero high bytes, fails the check and
        /// comes back unchanged.
        /// </summary>
        private string ConvertAsciiStringFromUnicode(string strUnicode)
        {
            // Returned if encoding throws, for example on a null argument, so callers then get an
            // empty string rather than null.
            string strANSIExtText = "";

            UnicodeEncoding objUniEncoding = new UnicodeEncoding();
            ASCIIEncoding objAnsiEncoding = new ASCIIEncoding();

            try
            {
                byte[] bUnicodeBytes = objUniEncoding.GetBytes(strUnicode);

                // Only ASCII text read as UTF-16 gives printable ASCII bytes; other text (e.g. in another script) is kept
                strANSIExtText = Array.Exists(bUnicodeBytes, b => b < 0x20 || b > 0x7E) ? strUnicode : objAnsiEncoding.GetString(bUnicodeBytes);
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }



            return strANSIExtText;
        }

        /// <summary>
        /// Turns hex text, with or without a leading 0x in either case, into bytes, two digits per
        /// byte. "0x1A2B3" is cut to 1A2B3 and yields the two bytes 0x1A and 0x2B; the odd final
        /// digit is dropped. A pair that is not hex makes Byte.Parse throw a FormatException to the
        /// caller. A null string throws at StartsWith.
        /// </summary>
        private static void ParseHexString(String text, out Byte[] byteArray)
        {
            // An out parameter must be assigned on every path, and callers test the result for
            // null.
            byteArray = null;
            if (text.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                text = text.Substring(2);

            // Integer division. Text that is empty after the prefix gives a zero-length array, not
            // null, and the callers' Length > 0 checks then skip it.
            int arrayLength = text.Length / 2;
            byteArray = new Byte[arrayLength];

            for (int loop = 0; loop < arrayLength; loop++)
                byteArray[loop] = Byte.Parse(text.Substring(loop * 2, 2), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// UTF-8 uses one byte per character only for U+0000 to U+007F, so equal counts mean every
        /// character is in that range. A surrogate pair takes four bytes for two characters and
        /// fails. An empty string counts as ASCII, and a null one makes GetByteCount throw.
        /// </summary>
        private static bool IsASCII(string value)
        {
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        }

        /// <summary>
        /// This method searches for specified sequence of bytes in specified direction
        /// </summary>
        /// <param name="p_memStrm"></param>
        /// <param name="p_binRead"></param>
        /// <param name="p_searchParam"></param>
        /// <returns>returns true if sequence is found, false otherwise</returns>
        internal static bool searchSpecifiedChars(ref Stream p_memStrm, ref BinaryReader p_binRead, ref SearchCriteria p_searchParam)
        {
            // The SearchCriteria arrays are parallel. Entry i gives the value to match, whether it
            // is read as two bytes or one, whether the scan moves forward or backward, and whether
            // the stream is repositioned first. Values are matched in order, each scan continuing
            // from where the previous match ended. lPosfound gets the start offset of each match,
            // or -1 after a miss. Positions are set on p_memStrm and reads go through p_binRead,
            // so the reader must wrap that same stream.
            bool isFound = false;

            if (p_memStrm == null
                && p_binRead == null
                && p_searchParam.bResetPos == null
                && p_searchParam.i16charsTosearch == null
                && p_searchParam.bsearchDir == null
                && p_searchParam.bIsUnicodeChar == null
                && p_searchParam.i16charsTosearch.Length != p_searchParam.bsearchDir.Length
                && p_searchParam.bsearchDir.Length != p_searchParam.bIsUnicodeChar.Length
                && p_searchParam.bIsUnicodeChar.Length != p_searchParam.bResetPos.Length)
            {
                return isFound;
            }

            // Starting the index at zero also sets the stream to offset 0 below, whatever its
            // position was on entry. Callers that need their old position back must save it
            // themselves, as TraverseRecord does with readerPos.
            int searchCharIndex = 0;
            int bytesRead = 0;
            short byteRead;

            bool done = false;

            // A new zero-filled array on every call. An entry is written only when its value is
            // reached, so entries for values never reached stay 0.
            p_searchParam.lPosfound = new long[p_searchParam.i16charsTosearch.Length];

            p_memStrm.Position = searchCharIndex;

            while (searchCharIndex < p_searchParam.i16charsTosearch.Length)
            {
                // if indent to move in forward direction
                if (p_searchParam.bResetPos[searchCharIndex] && p_searchParam.bsearchDir[searchCharIndex] == true)
                {
                    // A forward search of this value restarts from offset 0.
                    p_memStrm.Position = 0;
                }
                else if (p_searchParam.bResetPos[searchCharIndex] && p_searchParam.bsearchDir[searchCharIndex] == false && !done)
                {
                    // A backward search starts at the last two bytes. done keeps this seek from
                    // repeating on every loop pass; only a match clears it.
                    p_memStrm.Seek(-2, SeekOrigin.End);
                    done = true;
                }

                // A two-byte read needs two bytes left. A one-byte read needs more than one byte
                // left, so in one-byte mode the last byte of the stream is never read. When
                // neither read fits, the loop ends with isFound false.
                if (p_searchParam.bIsUnicodeChar[searchCharIndex] && p_memStrm.Position + 2 <= p_memStrm.Length)
                {
                    // ReadUInt16 is little-endian, so the bytes E4 04 match the value 0x04E4.
                    byteRead = (short)p_binRead.ReadUInt16();
                    bytesRead += 2;
                }
                else if (!p_searchParam.bIsUnicodeChar[searchCharIndex] && p_memStrm.Position + 1 < p_memStrm.Length)
                {
                    // The byte is widened to short, so one-byte mode can only match search values
                    // from 0x00 to 0xFF.
                    byteRead = p_binRead.ReadByte();
                    bytesRead += 1;
                }
                else
                {
                    isFound = false;
                    break;
                }

                if (byteRead == p_searchParam.i16charsTosearch[searchCharIndex])
                {
                    if (p_searchParam.bIsUnicodeChar[searchCharIndex])
                    {
                        // The recorded offset is where the matched unit began: two bytes before
                        // the current position for a 16-bit read, one for a byte read.
                        p_searchParam.lPosfound[searchCharIndex] = p_memStrm.Position - 2;
                    }
                    else
                    {
                        p_searchParam.lPosfound[searchCharIndex] = p_memStrm.Position - 1;
                    }

                    // Clearing done lets the next backward value seek to the end again.
                    done = false;

                    // check if it is last char to search -> search is complete
                    if (searchCharIndex + 1 == p_searchParam.i16charsTosearch.Length)
                    {
                        // Success needs every value in the array matched in order; matching only
                        // some of them returns false.
                        isFound = true;
                        break;
                    }
                    else
                    {
                        searchCharIndex++;
                    }
                }
                else
                {
                    // Overwritten on each miss, so after a failed scan the entry for the current
                    // value usually reads -1.
                    p_searchParam.lPosfound[searchCharIndex] = -1;
                }

                // A backward scan stops once it is within three bytes of the start instead of
                // stepping before offset 0.
                if ((p_searchParam.bsearchDir[searchCharIndex] == false) && (p_memStrm.Position <= 3))
                {
                    //not found
                    break;
                }

                // if indent to move in forward direction
                if (p_searchParam.bIsUnicodeChar[searchCharIndex] && p_searchParam.bsearchDir[searchCharIndex] == true)
                {
                    // A two-byte read moved two bytes ahead, and stepping back one makes the next
                    // read start one byte later. 16-bit values are therefore tried at every byte
                    // offset, odd ones included. For the stream 05 00 00 00 E4 04, reads start at
                    // 0, 1, 2 and 3, and the value 0x04E4 matches at offset 4.
                    p_memStrm.Position -= 1;
                }
                else if (p_searchParam.bIsUnicodeChar[searchCharIndex] && p_searchParam.bsearchDir[searchCharIndex] == false && (p_memStrm.Position - 3) > 0)
                {
                    // Backward: undo the two-byte read and step one byte further back, so the next
                    // read starts one byte earlier. One-byte reads get no adjustment in either
                    // direction and so move forward one byte per pass. After a match has advanced
                    // the index, these checks use the new value's flags.
                    p_memStrm.Position -= 3;
                }
            }

            return isFound;
        }

        private static bool TraverseRecord(ref byte[] p_btRec, ref byte p_btFlag, out string p_strName, out string p_strEmail)
        {
            // Decodes one attendee record into a name and an email, choosing the layout by flag.
            // 0xD1, 0xB1 and 0x91 start with a name; 0x18, 0xBB, 0xDB, 0x10 and 0x9B start with an
            // email. Any other flag returns false with both outputs empty. Reads that run past the
            // end throw and are swallowed, so the outputs hold whatever had been parsed when the
            // exception hit.
            bool bRetVal = false;
            p_strName = "";
            p_strEmail = "";

            try
            {
                // The stream covers only this record's bytes, so every offset below is relative to
                // the start of the record.
                Stream memStrm = new MemoryStream(p_btRec);
                BinaryReader binRead = new BinaryReader(memStrm);

                // extract name and email info
                if (p_btFlag == 0xD1 || p_btFlag == 0xB1 || p_btFlag == 0x91)
                {
                    StringBuilder strEmail = new StringBuilder();
                    // First comes a single-byte, null-terminated string taken as the name. The
                    // loop also stops at the end of the array, and a record whose first byte is 0
                    // gives an empty name.
                    byte byteRead = binRead.ReadByte();
                    while (byteRead != 0 && memStrm.Position < memStrm.Length)
                    {
                        strEmail.Append(Char.ConvertFromUtf32(byteRead));
                        byteRead = binRead.ReadByte();
                    }

                    p_strName = strEmail.ToString();
                    strEmail.Length = 0;

                    // Next comes a null-terminated run of 16-bit units. ConvertFromUtf32 throws on
                    // a negative short (units 0x8000 and up) or on a surrogate value. Such an
                    // exception here reaches the outer catch before bRetVal is set, so the record
                    // is rejected.
                    short shRead = binRead.ReadInt16();
                    while (shRead != 0 && (memStrm.Position + 2 <= memStrm.Length))
                    {
                        strEmail.Append(Char.ConvertFromUtf32(shRead));
                        shRead = binRead.ReadInt16();
                    }

                    string strTemp = strEmail.ToString();

                    // name in unicode
                    if (IsASCII(strTemp))
                    {
                        // The 16-bit run replaces the single-byte name only when all its
                        // characters are below U+0080. An empty run also passes that test, so an
                        // empty second string blanks the name.
                        p_strName = strTemp;
                    }

                    // From here on the record counts as decoded even if no email turns up, because
                    // the inner try catches later failures.
                    bRetVal = true;

                    try
                    {
                        // Saved so the fallback below can measure its offsets from the point just
                        // after the name strings.
                        long readerPos = binRead.BaseStream.Position;

                        shRead = binRead.ReadInt16();
                        // A unit of 12 right here leads straight to the email. Otherwise the next
                        // null-terminated run is skipped and the unit after it is checked for 12
                        // instead.
                        if (shRead != 12)
                        {
                            while (shRead != 0 && (memStrm.Position + 2 <= memStrm.Length))
                            {
                                shRead = binRead.ReadInt16();
                            }

                            shRead = binRead.ReadInt16();
                        }

                        if (shRead == 12 && (memStrm.Position + 2 <= memStrm.Length))
                        {
                            // Skips nine bytes after the unit of 12, then reads the next 16-bit
                            // string as the email candidate.
                            binRead.BaseStream.Seek(9, SeekOrigin.Current);

                            strEmail.Length = 0;
                            shRead = binRead.ReadInt16();
                            while (shRead != 0 && (memStrm.Position + 2 <= memStrm.Length))
                            {
                                strEmail.Append(Char.ConvertFromUtf32(shRead));
                                shRead = binRead.ReadInt16();
                            }

                            p_strEmail = strEmail.ToString();

                            // A candidate without @ is replaced by the following 16-bit string. If
                            // that one also lacks @, the email is cleared after lower-casing.
                            if (!p_strEmail.Contains("@"))
                            {
                                strEmail.Length = 0;

                                shRead = binRead.ReadInt16();
                                while (shRead != 0 && (memStrm.Position + 2 <= memStrm.Length))
                                {
                                    strEmail.Append(Char.ConvertFromUtf32(shRead));
                                    shRead = binRead.ReadInt16();
                                }

                                p_strEmail = strEmail.ToString();
                            }

                            p_strEmail = p_strEmail.ToLower();

                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }


                        // Fallback when no email was found. Reading moves seven bytes past
                        // readerPos, takes a 16-bit length, skips that many bytes and reads a
                        // string. With readerPos 20, the length is read at offsets 27 and 28,
                        // leaving the position at 29; a length of 10 then moves reading to 39. The
                        // bounds test allows the skip only while position + length - 2 stays
                        // within the array.
                        if (p_strEmail == "" && (memStrm.Position + 2 <= memStrm.Length))
                        {
                            binRead.BaseStream.Position = readerPos;
                            binRead.BaseStream.Position += 7;

                            int counter = binRead.ReadInt16();

                            if (memStrm.Position + counter - 2 <= memStrm.Length)
                            {
                                binRead.BaseStream.Position += counter;

                                shRead = binRead.ReadInt16();
                                strEmail.Length = 0;
                                while (shRead != 0 && (memStrm.Position + 2 <= memStrm.Length))
                                {
                                    strEmail.Append(Char.ConvertFromUtf32(shRead));
                                    shRead = binRead.ReadInt16();
                                }

                                p_strEmail = strEmail.ToString();

                                if (!p_strEmail.Contains("@"))
                                {
                                    // Text found this way is kept only if it contains @; anything
                                    // else leaves the email empty.
                                    p_strEmail = "";
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                }

                // extract email and name
                if (p_btFlag == 0x18 || p_btFlag == 0xBB || p_btFlag == 0xDB || p_btFlag == 0x10 || p_btFlag == 0x9B)
                {
                    // In the email-first layout the record is read first as 16-bit units and
                    // lower-cased.
                    StringBuilder strTemp = new StringBuilder();
                    long readerPos = binRead.BaseStream.Position;
                    short byteRead = binRead.ReadInt16();
                    while (byteRead != 0 && (memStrm.Position + 2 <= memStrm.Length))
                    {
                        strTemp.Append(Char.ConvertFromUtf32(byteRead));
                        byteRead = binRead.ReadInt16();
                    }

                    p_strEmail = strTemp.ToString();

                    p_strEmail = p_strEmail.ToLower();

                    // Two scans of the whole record for the value 0x0040: first as a 16-bit unit,
                    // then as a single byte. Each scan starts from offset 0, not from where the
                    // string read stopped.
                    SearchCriteria sc = new SearchCriteria();
                    sc.i16charsTosearch = new Int16[] { 0x0040 };
                    sc.bIsUnicodeChar = new bool[] { true };
                    sc.bsearchDir = new bool[] { true };
                    sc.bResetPos = new bool[] { false };
                    sc.lPosfound = null;

                    searchSpecifiedChars(ref memStrm, ref binRead, ref sc);

                    SearchCriteria sc2 = new SearchCriteria();
                    sc2.i16charsTosearch = new Int16[] { 0x0040 };
                    sc2.bIsUnicodeChar = new bool[] { false };
                    sc2.bsearchDir = new bool[] { true };
                    sc2.bResetPos = new bool[] { false };
                    sc2.lPosfound = null;

                    searchSpecifiedChars(ref memStrm, ref binRead, ref sc2);

                    // If the 16-bit read gave no @ but both scans recorded a position other than
                    // -1, the record is read again from the same start as single bytes. A scan
                    // whose last read was a miss leaves -1 and keeps the 16-bit result.
                    if ((p_strEmail.Contains("@") == false) && (sc.lPosfound[0] != -1) && (sc2.lPosfound[0] != -1))
                    {
                        binRead.BaseStream.Position = readerPos;

                        strTemp.Length = 0;

                        byte byteIndividualRead = binRead.ReadByte();
                        while (byteIndividualRead != 0 && memStrm.Position < memStrm.Length)
                        {
                            strTemp.Append(Char.ConvertFromUtf32(byteIndividualRead));
                            byteIndividualRead = binRead.ReadByte();
                        }

                        p_strEmail = strTemp.ToString();

                        p_strEmail = p_strEmail.ToLower();
                    }

                    // Set whenever this branch completes, even when the email is empty or lacks @,
                    // so the caller still gets an attendee.
                    bRetVal = true;
                }
            }
            catch (Exception)
            {
                // do nothing
            }

            return bRetVal;
        }

        //b. read attendeess 
        private bool GetAttendees(ref byte[] p_btData)
        {
            // Parses an attendee blob. It starts with a 16-bit count and a 16-bit value that is
            // skipped. Each attendee record then has a type byte, two skipped bytes, a 16-bit
            // length and an extension-type byte, followed by a body that goes to TraverseRecord.
            // Decoded attendees are appended to m_arrAttendees, and the method returns true once
            // at least one is added. A read past the end, or a negative length given to ReadBytes,
            // throws and is swallowed, keeping the attendees already added.
            bool bRetVal = false;
            Attendee[] arrRecipient = null;

            try
            {
                Stream memstrm = new MemoryStream(p_btData);
                BinaryReader binRead = new BinaryReader(memstrm);

                // Read little-endian. The callers skip hex text that begins with 0000, which would
                // give exactly a count of 0 here.
                Int16 shAttendees = binRead.ReadInt16();
                binRead.ReadInt16();

                SearchCriteria objSearchCriteria = new SearchCriteria();
                objSearchCriteria.i16charsTosearch = new Int16[] { 0x04E4 };
                objSearchCriteria.bIsUnicodeChar = new bool[] { true };
                objSearchCriteria.bsearchDir = new bool[] { true };
                objSearchCriteria.bResetPos = new bool[] { false };
                objSearchCriteria.lPosfound = null;

                // The first record is found by scanning the whole blob for the 16-bit value 0x04E4
                // at any byte offset. A hit at offset P puts the reader at P - 1, one byte before
                // the value.
                searchSpecifiedChars(ref memstrm, ref binRead, ref objSearchCriteria);

                int i32RecordStartPos = 0;
                if ((objSearchCriteria.lPosfound != null) && (objSearchCriteria.lPosfound[0] != -1))
                {
                    i32RecordStartPos = (int)objSearchCriteria.lPosfound[0] - 1;
                    binRead.BaseStream.Seek(i32RecordStartPos, SeekOrigin.Begin);
                }
                else if ((objSearchCriteria.lPosfound != null) && (objSearchCriteria.lPosfound[0] == -1))
                {
                    // Without a hit, the start is derived instead: the 16-bit value at offset 4 is
                    // multiplied by 4 and skipped from offset 6. A value of 3 puts the first
                    // record at offset 18.
                    memstrm.Position = 4;
                    i32RecordStartPos = binRead.ReadInt16() * 4;
                    binRead.BaseStream.Seek(i32RecordStartPos, SeekOrigin.Current);
                }

                // The list is created only for a positive count, so a zero or negative count
                // leaves m_arrAttendees as the caller left it. A positive count whose records all
                // fail leaves an empty list rather than null.
                if (shAttendees > 0)
                {
                    m_arrAttendees = new ArrayList();
                    arrRecipient = new Attendee[shAttendees];
                }

                for (int i = 0; i < shAttendees; i++)
                {
                    // Stored unchanged in AttendeeType.
                    byte attendeetype = binRead.ReadByte();

                    binRead.BaseStream.Seek(2, SeekOrigin.Current);

                    // The record length as stored. The branches below subtract the bytes they
                    // consume after it, the extension byte and any prefix, to get the body size.
                    // For 0xD1 with length 40, three bytes are skipped and 40 - 3 - 1 = 36 bytes
                    // are read.
                    Int16 i16Header = binRead.ReadInt16();
                    byte extensionType = binRead.ReadByte();
                    byte[] btRecord = null;
                    if (extensionType == 0xD1 || extensionType == 0xB1)
                    {
                        binRead.BaseStream.Seek(3, SeekOrigin.Current);
                        btRecord = binRead.ReadBytes(i16Header - 3 - 1);
                    }
                    else if (extensionType == 0xDB || extensionType == 0xBB || extensionType == 0x10 || extensionType == 0x9B)
                    {
                        binRead.BaseStream.Seek(1, SeekOrigin.Current);
                        btRecord = binRead.ReadBytes(i16Header - 1 - 1);
                    }
                    else if (extensionType == 0x18)
                    {
                        // For 0x18 the prefix is a null-terminated byte string, and untilNull
                        // counts it including its terminator. "AB" plus the zero gives 3, so the
                        // body is length - 4 bytes.
                        byte bRead = binRead.ReadByte();
                        int untilNull = 1;
                        while (bRead != 0)
                        {
                            bRead = binRead.ReadByte();
                            untilNull += 1;
                        }

                        btRecord = binRead.ReadBytes(i16Header - untilNull - 1);
                    }
                    else if (extensionType == 0x91)
                    {
                        // For 0x91, two bytes are skipped and length - 3 bytes are read.
                        memstrm.Position = memstrm.Position + 2;
                        btRecord = binRead.ReadBytes(i16Header - 3);
                    }
                    else
                    {
                        // An unknown extension type ends the loop, so attendees after it in the
                        // blob are not read.
                        break;
                    }

                    string strName = "";
                    string strEmail = "";

                    // Only decoded records are kept. A failed one leaves a null slot in the local
                    // array and adds nothing to m_arrAttendees.
                    if (TraverseRecord(ref btRecord, ref extensionType, out strName, out strEmail))
                    {
                        arrRecipient[i] = new Attendee();
                        arrRecipient[i].Name = strName;
                        arrRecipient[i].EmailID = strEmail;
                        arrRecipient[i].AttendeeType = attendeetype;

                        m_arrAttendees.Add(arrRecipient[i]);

                        bRetVal = true;
                    }
                }
            }
            catch (Exception)
            {
                //do nothing
            }

            return bRetVal;
        }

        //a. fills properties to use in idividual record parsing
        internal bool SetMessageTableFields_2003(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Maps one record's columns onto this item using the key names this variant knows; the
            // value is the first element of each list. The return value only means the loop
            // finished. A failure inside one column is logged and skipped, and the property keeps
            // what it held. p_strTableName is used only for attachment lookups.
            bool bReturnValue = false;

            ArrayList arrTemp = null;

            // The recurrence type is read first, from one column only: L81eb if present, else
            // L81e8. A non-numeric value, a value outside DAILY..YEARLY, or the absence of both
            // keys gives ONEPARTONLY. A present key with a null or empty list leaves
            // RecurrenceType unchanged.
            if (p_dictColVal.TryGetValue("L81eb", out arrTemp) || p_dictColVal.TryGetValue("L81e8", out arrTemp))
            {
                if (arrTemp != null)
                {
                    if (arrTemp.Count > 0)
                    {
                        try
                        {
                            int rectype = int.Parse(arrTemp[0].ToString());
                            if ((rectype >= (int)EnumRecurrences.DAILY) && (rectype <= (int)EnumRecurrences.YEARLY))
                            {
                                this.RecurrenceType = rectype;
                            }
                            else
                            {
                                this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
                            }
                        }
                        catch (Exception)
                        {
                            this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
                        }
                    }
                }
            }
            else
            {
                this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
            }

            try
            {
                // Keys are handled one at a time in the dictionary's enumeration order. When two
                // keys feed the same property, such as Se1d and S70 for Subject or T10c3 and T814e
                // for StartDate, the one visited later wins.
                foreach (String key in p_dictColVal.Keys)
                {
                    ArrayList arrColVal = p_dictColVal[key];

                    try
                    {
                        // Columns whose list or first value is null are skipped. An empty list
                        // throws on arrColVal[0]; the per-key catch logs that as an error and the
                        // loop moves to the next key.
                        if (arrColVal != null && arrColVal[0] != null)
                        {
                            switch (key)
                            {
                                case "L26":
                                    try
                                    {
                                        this.Importance = Int32.Parse(arrColVal[0].ToString());
                                        // Shifts the stored value by the IMPORTANCE_NORMAL
                                        // constant. If the parse fails, Importance keeps its
                                        // earlier value.
                                        this.Importance += (int)EnumMsgImportance.IMPORTANCE_NORMAL;
                                    }
                                    catch (System.Exception eiErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eiErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eiErr.StackTrace);
                                    }
                                    break;

                                case "MS80db"://Categories
                                    try
                                    {
                                        this.Categories = arrColVal[0].ToString();
                                    }
                                    catch (System.Exception eCatErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eCatErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eCatErr.StackTrace);
                                    }
                                    break;

                                case "N1009"://rtfbody
                                    // The compressed RTF arrives as hex text. This case has no try
                                    // of its own, so a bad hex digit or a decoder exception is
                                    // logged at error level by the per-key catch, and RTFBody
                                    // stays null.
                                    string myStr = arrColVal[0].ToString();
                                    string RtfBody = null;
                                    byte[] RtfData = null;

                                    this.RTFBody = null;
                                    EdbCalendar.ParseHexString(myStr, out RtfData);
                                    EdbHelper.LzfuDecoderVersion2(RtfData, out RtfBody);

                                    this.RTFBody = RtfBody;
                                    break;

                                case "N1013":
                                    try
                                    {
                                        String strHexBody = arrColVal[0].ToString();
                                        // The bytes are decoded with the encoding that
                                        // EdbHelper.GetCodePageEncoding picks from the whole
                                        // column dictionary. The record's code-page column
                                        // therefore applies here no matter where it falls in the
                                        // enumeration.
                                        byte[] byteArrFromHexStr = EdbHelper.HexStringToByteArray(strHexBody);
                                        Encoding objEncoding = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                        this.Body = objEncoding.GetString(byteArrFromHexStr);
                                    }
                                    catch (System.Exception eBodyErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eBodyErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eBodyErr.StackTrace);
                                    }
                                    break;

                                case "N67b0":
                                    this.strAppointmentId = arrColVal[0].ToString();
                                    break;

                                case "N67b3":
                                    try
                                    {
                                        ArrayList arrTemp1 = null;
                                        // Looks up the same list that arrColVal already holds.
                                        arrTemp1 = p_dictColVal["N67b3"];

                                        if (arrTemp1[0] != null)
                                        {
                                            String strHexBody = arrTemp1[0].ToString();
                                            string[] sArrAttachmentId = null;

                                            // Attachments are loaded only when GetAttachmentIds
                                            // reports success with a non-null array. Each ID is
                                            // looked up against p_strTableName and stored at the
                                            // same index. Exceptions here are dropped without
                                            // logging, which can leave the array partly filled.
                                            if (EdbAttachment.GetAttachmentIds(strHexBody, out sArrAttachmentId)
                                                && sArrAttachmentId != null)
                                            {
                                                this.objCalendarAttachments = new EdbAttachment[sArrAttachmentId.Length];

                                                for (int i = 0; i < sArrAttachmentId.Length; i++)
                                                {
                                                    EdbAttachment objEdbAttachment = null;

                                                    EdbAttachment.GetAttachment(sArrAttachmentId[i], false, p_strTableName, out objEdbAttachment);

                                                    this.objCalendarAttachments[i] = objEdbAttachment;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;

                                case "N67b4":
                                    try
                                    {
                                        string hexText = arrColVal[0].ToString();
                                        // Cleared before parsing, so a skipped or undecodable blob
                                        // leaves no attendees rather than an earlier list.
                                        m_arrAttendees = null;
                                        // Text starting with 0000 means the blob's leading count
                                        // is zero, and parsing is skipped.
                                        if (!(hexText.StartsWith("0000")))
                                        {
                                            byte[] BYTE_ARRAY = null;
                                            EdbCalendar.ParseHexString(hexText, out BYTE_ARRAY);

                                            if (BYTE_ARRAY != null && BYTE_ARRAY.Length > 0)
                                            {
                                                this.GetAttendees(ref BYTE_ARRAY);
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exc.Message);
                                        EdbEngine.m_objLogFile.Debug(exc.StackTrace);
                                    }

                                    break;

                                case "N8136":
                                    try
                                    {
                                        // N8136, N818d and N818b all write the raw text to
                                        // RecurrenceState; the one enumerated last decides the
                                        // value.
                                        string strRecurrenceState = arrColVal[0].ToString();

                                        if (strRecurrenceState != null)
                                        {
                                            this.RecurrenceState = strRecurrenceState;
                                        }
                                    }
                                    catch (Exception imgExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(imgExp.Message);
                                        EdbEngine.m_objLogFile.Debug(imgExp.StackTrace);
                                    }

                                    break;

                                case "N818d":
                                    try
                                    {
                                        string strRecurrenceState = arrColVal[0].ToString();

                                        if (strRecurrenceState != null)
                                        {
                                            this.RecurrenceState = strRecurrenceState;
                                        }
                                    }
                                    catch (Exception imgExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(imgExp.Message);
                                        EdbEngine.m_objLogFile.Debug(imgExp.StackTrace);
                                    }

                                    break;

                                case "N818b":
                                    try
                                    {
                                        string strRecurrenceState = arrColVal[0].ToString();

                                        if (strRecurrenceState != null)
                                        {
                                            this.RecurrenceState = strRecurrenceState;
                                        }
                                    }
                                    catch (Exception imgExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(imgExp.Message);
                                        EdbEngine.m_objLogFile.Debug(imgExp.StackTrace);
                                    }

                                    break;

                                case "Q6748":
                                    // AddItemToGlobalHash uses this text to pick the folder's
                                    // table and does nothing while it is null.
                                    this.strFolderId = arrColVal[0].ToString();
                                    break;

                                case "S1a":
                                    // SetDatatableValues later strips NUL characters from this
                                    // text and adds a row only for IPM.Calendar and
                                    // IPM.Appointment.
                                    this.strType = arrColVal[0].ToString();
                                    break;

                                case "S1000":
                                    this.Body = arrColVal[0].ToString();
                                    break;

                                case "Se1d":
                                    this.Subject = arrColVal[0].ToString();
                                    break;

                                case "S70":
                                    // The subject is first taken as is. When its first characters
                                    // are not all below U+0100, it is re-read through
                                    // ConvertAsciiStringFromUnicode, which splits 16-bit units
                                    // made of two printable bytes back into two characters.
                                    this.Subject = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Subject) == false)
                                    {
                                        // convrt to ansi string
                                        this.Subject = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8068":
                                    this.From = arrColVal[0].ToString();
                                    break;

                                case "S810c":
                                    // S810c and S8208 both fill Location, with the same check and
                                    // conversion as the S70 subject.
                                    this.Location = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Location) == false)
                                    {
                                        // convrt to ansi string
                                        this.Location = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8208":
                                    this.Location = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Location) == false)
                                    {
                                        // convrt to ansi string
                                        this.Location = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8186":
                                    // Kept as one raw string, separate from the parsed list in
                                    // m_arrAttendees.
                                    this.AllAttendees = arrColVal[0].ToString();
                                    break;

                                case "S81e6":
                                    try
                                    {
                                        // The pattern and the time zone (S8201 below) are stored
                                        // as text and not parsed further.
                                        this.RecurrencePattern = arrColVal[0].ToString();
                                    }
                                    catch (Exception eCDErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eCDErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eCDErr.StackTrace);
                                    }
                                    break;

                                case "S8201":
                                    try
                                    {
                                        this.TimeZone = arrColVal[0].ToString();
                                    }
                                    catch (Exception tzErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(tzErr.Message);
                                        EdbEngine.m_objLogFile.Debug(tzErr.StackTrace);
                                    }
                                    break;

                                case "T10c3":
                                    try
                                    {
                                        // Date columns hold FILETIME counts of 100-nanosecond
                                        // intervals as text. DateTime.FromFileTime returns local
                                        // time and throws on negative or out-of-range counts; that
                                        // exception is logged at debug level and the date keeps
                                        // its earlier value.
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        this.StartDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception sdErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(sdErr.Message);
                                        EdbEngine.m_objLogFile.Debug(sdErr.StackTrace);
                                    }
                                    break;

                                case "T814e":
                                    try
                                    {
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        this.StartDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception sdErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(sdErr.Message);
                                        EdbEngine.m_objLogFile.Debug(sdErr.StackTrace);
                                    }
                                    break;

                                case "T10c4":
                                    try
                                    {
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        // T10c4 and T814d both fill EndDate, so with both present
                                        // the one enumerated later wins.
                                        this.EndDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception edErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(edErr.Message);
                                        EdbEngine.m_objLogFile.Debug(edErr.StackTrace);
                                    }
                                    break;

                                case "T814d":
                                    try
                                    {
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        this.EndDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception edErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(edErr.Message);
                                        EdbEngine.m_objLogFile.Debug(edErr.StackTrace);
                                    }
                                    break;

                                case "T6709":
                                    try
                                    {
                                        long nLong = System.Convert.ToInt64(arrColVal[0].ToString());
                                        System.DateTime nDate = System.DateTime.FromFileTime(nLong);
                                        // T6709 and T39 both write strDate, formatted with the
                                        // current culture's default pattern.
                                        strDate = nDate.ToString();
                                    }
                                    catch (Exception tErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(tErr.Message);
                                        EdbEngine.m_objLogFile.Debug(tErr.StackTrace);
                                    }
                                    break;

                                case "T39":
                                    try
                                    {
                                        long nLong = System.Convert.ToInt64(arrColVal[0].ToString());
                                        System.DateTime nDate = System.DateTime.FromFileTime(nLong);
                                        strDate = nDate.ToString();
                                    }
                                    catch (Exception eDate)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eDate.Message);
                                        EdbEngine.m_objLogFile.Debug(eDate.StackTrace);
                                    }
                                    break;

                                case "T818a":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        // T818a fills StartTime and T818f fills EndTime. These are
                                        // separate from StartDate and EndDate, and the table row
                                        // does not use them.
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.StartTime = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T818f":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.EndTime = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T8197":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        // T8197 and T8196 fill the pattern start and end dates,
                                        // using the same FILETIME conversion.
                                        this.PatternStartDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T8196":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.PatternEndDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;


                                // Columns not listed above are ignored.
                                default:
                                    break;
                            }
                        }


                    }
                    catch (Exception e2)
                    {
                        EdbEngine.m_objLogFile.Error(e2.Message);
                        EdbEngine.m_objLogFile.Error(e2.StackTrace);
                    }
                }

                // Reached after every key, even if each column failed.
                bReturnValue = true;
            }
            catch (Exception e)
            {
                // Only failures outside the per-key try reach here, and then the method returns
                // false.
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }

            return bReturnValue;
        }
        internal bool SetMessageTableFields_2007(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same flow as the 2003 variant with a different key set. L8200 or L8208 gives the
            // recurrence type, MS8003 the categories, N81ae/N8017/N8172 the recurrence state and
            // S8009/S8019 the location. S81fe gives the pattern, S8215 the time zone, T81b4/T81ad
            // the start and end time, and T81bd/T81bb the pattern start and end.
            bool bReturnValue = false;

            ArrayList arrTemp = null;

            // L8200 is preferred. L8208 is read only when L8200 is absent, not when it is present
            // but unusable.
            if (p_dictColVal.TryGetValue("L8200", out arrTemp) || p_dictColVal.TryGetValue("L8208", out arrTemp))
            {
                if (arrTemp != null)
                {
                    if (arrTemp.Count > 0)
                    {
                        try
                        {
                            int rectype = int.Parse(arrTemp[0].ToString());
                            if ((rectype >= (int)EnumRecurrences.DAILY) && (rectype <= (int)EnumRecurrences.YEARLY))
                            {
                                this.RecurrenceType = rectype;
                            }
                            else
                            {
                                this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
                            }

                        }
                        catch (Exception)
                        {
                            this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
                        }
                    }
                }
            }
            else
            {
                this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
            }

            try
            {
                // Enumeration order again decides ties between keys that share a property, for
                // example Se1d and S70, or S8009 and S8019.
                foreach (String key in p_dictColVal.Keys)
                {
                    ArrayList arrColVal = p_dictColVal[key];

                    try
                    {
                        // A null list or null first value skips the key. An empty list throws and
                        // is logged at error level by the per-key catch.
                        if (arrColVal != null && arrColVal[0] != null)
                        {
                            switch (key)
                            {
                                case "L26":
                                    try
                                    {
                                        // The stored value is offset by IMPORTANCE_NORMAL, as in
                                        // the other variants.
                                        this.Importance = Int32.Parse(arrColVal[0].ToString());
                                        this.Importance += (int)EnumMsgImportance.IMPORTANCE_NORMAL;
                                    }
                                    catch (System.Exception eiErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eiErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eiErr.StackTrace);
                                    }
                                    break;

                                case "MS8003"://Categories
                                    try
                                    {
                                        // The category text is stored raw; only the 2010 variant
                                        // re-decodes a prefixed form.
                                        this.Categories = arrColVal[0].ToString();
                                    }
                                    catch (System.Exception eCatErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eCatErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eCatErr.StackTrace);
                                    }
                                    break;


                                case "N1009":
                                    // Hex text is turned into bytes and then decompressed. Errors
                                    // fall to the per-key catch and leave RTFBody null.
                                    string myStr = arrColVal[0].ToString();
                                    string RtfBody = null;
                                    byte[] RtfData = null;
                                    this.RTFBody = null;
                                    EdbCalendar.ParseHexString(myStr, out RtfData);
                                    EdbHelper.LzfuDecoderVersion2(RtfData, out RtfBody);

                                    this.RTFBody = RtfBody;

                                    break;

                                case "N1013":
                                    try
                                    {
                                        String strHexBody = arrColVal[0].ToString();
                                        // The code page comes from the same dictionary, so this
                                        // text can differ from an S1000 body in the same record;
                                        // whichever is enumerated later is kept.
                                        byte[] byteArrFromHexStr = EdbHelper.HexStringToByteArray(strHexBody);
                                        Encoding objEncoding = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                        this.Body = objEncoding.GetString(byteArrFromHexStr);
                                    }
                                    catch (System.Exception eBodyErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eBodyErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eBodyErr.StackTrace);
                                    }
                                    break;

                                case "N67b0":
                                    this.strAppointmentId = arrColVal[0].ToString();
                                    break;

                                case "N67b3":
                                    try
                                    {
                                        ArrayList arrTemp1 = null;
                                        arrTemp1 = p_dictColVal["N67b3"];

                                        if (arrTemp1[0] != null)
                                        {
                                            String strHexBody = arrTemp1[0].ToString();
                                            string[] sArrAttachmentId = null;

                                            // Same attachment lookup as the 2003 variant: one
                                            // EdbAttachment per ID, in ID order, with exceptions
                                            // dropped silently.
                                            if (EdbAttachment.GetAttachmentIds(strHexBody, out sArrAttachmentId)
                                                && sArrAttachmentId != null)
                                            {
                                                this.objCalendarAttachments = new EdbAttachment[sArrAttachmentId.Length];

                                                for (int i = 0; i < sArrAttachmentId.Length; i++)
                                                {
                                                    EdbAttachment objEdbAttachment = null;

                                                    EdbAttachment.GetAttachment(sArrAttachmentId[i], false, p_strTableName, out objEdbAttachment);

                                                    this.objCalendarAttachments[i] = objEdbAttachment;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;
                                case "N67b4":
                                    try
                                    {
                                        string hexText = arrColVal[0].ToString();
                                        // Reset first so this column alone decides the attendee
                                        // list. A blob with a zero count leaves null here.
                                        m_arrAttendees = null;
                                        if (!(hexText.StartsWith("0000")))
                                        {
                                            byte[] BYTE_ARRAY = null;
                                            EdbCalendar.ParseHexString(hexText, out BYTE_ARRAY);

                                            if (BYTE_ARRAY != null && BYTE_ARRAY.Length > 0)
                                            {
                                                GetAttendees(ref BYTE_ARRAY);
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exc.Message);
                                        EdbEngine.m_objLogFile.Debug(exc.StackTrace);
                                    }

                                    break;

                                case "N81ae":
                                    try
                                    {
                                        // N81ae, N8017 and N8172 all write RecurrenceState; the
                                        // last one enumerated decides.
                                        this.RecurrenceState = arrColVal[0].ToString();
                                    }
                                    catch (Exception imgExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(imgExp.Message);
                                        EdbEngine.m_objLogFile.Debug(imgExp.StackTrace);
                                    }

                                    break;

                                case "N8017":
                                    try
                                    {
                                        this.RecurrenceState = arrColVal[0].ToString();
                                    }
                                    catch (Exception imgExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(imgExp.Message);
                                        EdbEngine.m_objLogFile.Debug(imgExp.StackTrace);
                                    }
                                    break;

                                case "N8172":
                                    try
                                    {
                                        this.RecurrenceState = arrColVal[0].ToString();
                                    }
                                    catch (Exception imgExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(imgExp.Message);
                                        EdbEngine.m_objLogFile.Debug(imgExp.StackTrace);
                                    }
                                    break;

                                case "Q6748":
                                    this.strFolderId = arrColVal[0].ToString();
                                    break;

                                case "S1a":
                                    this.strType = arrColVal[0].ToString();
                                    break;

                                case "S1000":
                                    this.Body = arrColVal[0].ToString();
                                    break;

                                case "Se1d":
                                    this.Subject = arrColVal[0].ToString();
                                    break;

                                case "S70":
                                    // Same subject handling as the 2003 variant: the text is
                                    // replaced only when its first characters are not all below
                                    // U+0100.
                                    this.Subject = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Subject) == false)
                                    {
                                        // convrt to ansi string
                                        this.Subject = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8009":
                                    // S8009 and S8019 both fill Location with the same conversion
                                    // test.
                                    this.Location = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Location) == false)
                                    {
                                        // convrt to ansi string
                                        this.Location = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8019":

                                    this.Location = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Location) == false)
                                    {
                                        // convrt to ansi string
                                        this.Location = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8068":
                                    this.From = arrColVal[0].ToString();
                                    break;

                                case "S8186":
                                    this.AllAttendees = arrColVal[0].ToString();
                                    break;

                                case "S81fe":
                                    try
                                    {
                                        // Stored as raw text for later use; nothing here checks it
                                        // against RecurrenceType.
                                        this.RecurrencePattern = arrColVal[0].ToString();

                                    }
                                    catch (Exception eCDErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eCDErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eCDErr.StackTrace);
                                    }
                                    break;

                                case "S8215":
                                    try
                                    {
                                        // The time zone is kept as text with no conversion applied
                                        // to any stored date.
                                        this.TimeZone = arrColVal[0].ToString();
                                    }
                                    catch (Exception tzErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(tzErr.Message);
                                        EdbEngine.m_objLogFile.Debug(tzErr.StackTrace);
                                    }
                                    break;

                                case "T10c3":
                                    try
                                    {
                                        // T10c3 and T814e both feed StartDate. A count
                                        // FromFileTime cannot represent is logged and the earlier
                                        // date kept.
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        this.StartDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception sdErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(sdErr.Message);
                                        EdbEngine.m_objLogFile.Debug(sdErr.StackTrace);
                                    }
                                    break;

                                case "T814e":
                                    try
                                    {
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        this.StartDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception sdErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(sdErr.Message);
                                        EdbEngine.m_objLogFile.Debug(sdErr.StackTrace);
                                    }
                                    break;

                                case "T10c4":
                                    try
                                    {
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        this.EndDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception edErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(edErr.Message);
                                        EdbEngine.m_objLogFile.Debug(edErr.StackTrace);
                                    }
                                    break;

                                case "T814d":
                                    try
                                    {
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        this.EndDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception edErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(edErr.Message);
                                        EdbEngine.m_objLogFile.Debug(edErr.StackTrace);
                                    }
                                    break;

                                case "T6709":
                                    try
                                    {
                                        long nLong = System.Convert.ToInt64(arrColVal[0].ToString());
                                        System.DateTime nDate = System.DateTime.FromFileTime(nLong);
                                        // Formats with DateTime.ToString, so the text depends on
                                        // the current culture.
                                        strDate = nDate.ToString();
                                    }
                                    catch (Exception tErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(tErr.Message);
                                        EdbEngine.m_objLogFile.Debug(tErr.StackTrace);
                                    }
                                    break;

                                case "T39":
                                    try
                                    {
                                        long nLong = System.Convert.ToInt64(arrColVal[0].ToString());
                                        System.DateTime nDate = System.DateTime.FromFileTime(nLong);
                                        strDate = nDate.ToString();
                                    }
                                    catch (Exception eDate)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eDate.Message);
                                        EdbEngine.m_objLogFile.Debug(eDate.StackTrace);
                                    }
                                    break;

                                case "T81b4":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        // long.Parse rejects text with a fraction or other
                                        // non-digits. The exception is logged and StartTime stays
                                        // at its earlier value.
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.StartTime = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T81ad":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.EndTime = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;


                                case "T81bd":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        // T81bd fills PatternStartDate and T81bb fills
                                        // PatternEndDate.
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.PatternStartDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T81bb":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.PatternEndDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;


                                default:
                                    break;
                            }
                        }


                    }
                    catch (Exception e2)
                    {
                        EdbEngine.m_objLogFile.Error(e2.Message);
                        EdbEngine.m_objLogFile.Error(e2.StackTrace);
                    }
                }

                bReturnValue = true;
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }

            return bReturnValue;
        }
        /// <summary>
        /// Writes one column's value to a per-column CSV file in a fixed directory. The file is
        /// created empty if missing, then a blank line and the value are appended; the value is
        /// read as a FILETIME count and written as a local DateTime. The directory must already
        /// exist, and a key missing from the dictionary writes nothing. A non-numeric value throws
        /// out of the method, since nothing here catches it.
        /// </summary>
        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            ArrayList arrTemp = null;
            StreamWriter sw = null;

            if (!File.Exists(@"D:\Column  Information\" + colName + ".csv"))
            {
                sw = File.CreateText(@"D:\Column  Information\" + colName + ".csv");
                // Closed at once so that AppendText below can open the file.
                sw.Close();
            }
            using (sw = File.AppendText(@"D:\Column  Information\" + colName + ".csv"))
            {
                if (p_dictColVal.TryGetValue(colName, out arrTemp))
                {
                    if (arrTemp[0] != null)
                    {
                        sw.WriteLine("");
                        string l = arrTemp[0].ToString();
                        DateTime t1 = DateTime.FromFileTime(long.Parse(l));
                        sw.WriteLine(t1.ToString());
                    }
                }
                sw.Close();
            }
        }
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same flow as the other variants with the 2010 key set, plus two extra steps.
            // Category text with a particular prefix is re-decoded as UTF-16. An attendee column
            // that yields no list falls back to a single attendee named from S8058. StartDate can
            // come from T803d, T3007 or T800b, and EndDate from T803e, T3008 or T803c.
            bool bReturnValue = false;

            ArrayList arrTemp = null;

            // The recurrence type comes from L8043, or from L8042 when L8043 is absent, with the
            // same range check and ONEPARTONLY fallback.
            if (p_dictColVal.TryGetValue("L8043", out arrTemp) || p_dictColVal.TryGetValue("L8042", out arrTemp))
            {
                if (arrTemp != null)
                {
                    if (arrTemp.Count > 0)
                    {
                        try
                        {
                            int rectype = int.Parse(arrTemp[0].ToString());
                            if ((rectype >= (int)EnumRecurrences.DAILY) && (rectype <= (int)EnumRecurrences.YEARLY))
                            {
                                this.RecurrenceType = rectype;
                            }
                            else
                            {
                                this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
                            }

                        }
                        catch (Exception)
                        {
                            this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
                        }
                    }
                }
            }
            else
            {
                this.RecurrenceType = (int)EnumRecurrences.ONEPARTONLY;
            }

            try
            {
                foreach (String key in p_dictColVal.Keys)
                {
                    ArrayList arrColVal = p_dictColVal[key];

                    try
                    {
                        if (arrColVal != null && arrColVal[0] != null)
                        {
                            switch (key)
                            {
                                case "L26":
                                    try
                                    {
                                        this.Importance = Int32.Parse(arrColVal[0].ToString());
                                        this.Importance += (int)EnumMsgImportance.IMPORTANCE_NORMAL;
                                    }
                                    catch (System.Exception eiErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eiErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eiErr.StackTrace);
                                    }
                                    break;

                                case "MS8003":
                                    try
                                    {
                                        this.Categories = arrColVal[0].ToString();

                                        // The category text is re-encoded as UTF-8 and written out
                                        // as hex to test its first two bytes. It passes the 0400
                                        // test only when its first two characters are U+0004 and
                                        // U+0000.
                                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Categories);
                                        string strCategoriesHex = BitConverter.ToString(bytes);
                                        strCategoriesHex = strCategoriesHex.Replace("-", "");
                                        if (strCategoriesHex.StartsWith("0400"))
                                        {
                                            try
                                            {
                                                Stream memstrm = new MemoryStream(bytes);
                                                BinaryReader binRead = new BinaryReader(memstrm);
                                                // Reads the byte at offset 2 as an offset and
                                                // decodes everything from that offset to the end as
                                                // UTF-16 little-endian. With the bytes 04 00 06 ...,
                                                // decoding starts at offset 6. The assignment = +val
                                                // sets the position to val itself. An error is
                                                // logged and the plain text from the line above is
                                                // kept.
                                                binRead.BaseStream.Position = binRead.BaseStream.Position + 2;
                                                Int16 val = binRead.ReadByte();
                                                binRead.BaseStream.Position = 0;
                                                binRead.BaseStream.Position = +val;
                                                byte[] BYTE_ARRAY = null;
                                                BYTE_ARRAY = binRead.ReadBytes(bytes.Length - val);
                                                this.Categories = System.Text.Encoding.Unicode.GetString(BYTE_ARRAY);
                                            }
                                            catch (Exception e)
                                            {
                                                EdbEngine.m_objLogFile.Error("Error while reading categories with 0400 entry");
                                                EdbEngine.m_objLogFile.Error(e.Message);
                                                EdbEngine.m_objLogFile.Error(e.StackTrace);
                                            }
                                        }
                                    }
                                    catch (System.Exception eCatErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eCatErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eCatErr.StackTrace);
                                    }
                                    break;


                                case "N1009":
                                    // Same RTF handling as the other variants; a failure leaves
                                    // RTFBody null.
                                    string myStr = arrColVal[0].ToString();
                                    string RtfBody = null;
                                    byte[] RtfData = null;
                                    this.RTFBody = null;
                                    EdbCalendar.ParseHexString(myStr, out RtfData);
                                    EdbHelper.LzfuDecoderVersion2(RtfData, out RtfBody);

                                    this.RTFBody = RtfBody;
                                    break;

                                case "N1013":
                                    try
                                    {
                                        String strHexBody = arrColVal[0].ToString();
                                        byte[] byteArrFromHexStr = EdbHelper.HexStringToByteArray(strHexBody);
                                        // The code page comes from the same dictionary as the body
                                        // hex.
                                        Encoding objEncoding = EdbHelper.GetCodePageEncoding(p_dictColVal);
                                        this.Body = objEncoding.GetString(byteArrFromHexStr);
                                    }
                                    catch (System.Exception eBodyErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eBodyErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eBodyErr.StackTrace);
                                    }
                                    break;

                                case "N67b0":
                                    this.strAppointmentId = arrColVal[0].ToString();
                                    break;

                                case "N67b3":
                                    try
                                    {
                                        ArrayList arrTemp1 = null;
                                        arrTemp1 = p_dictColVal["N67b3"];

                                        if (arrTemp1[0] != null)
                                        {
                                            String strHexBody = arrTemp1[0].ToString();
                                            string[] sArrAttachmentId = null;

                                            // Attachments load only when GetAttachmentIds succeeds
                                            // with a non-null array; each slot gets whatever
                                            // GetAttachment returns for that ID.
                                            if (EdbAttachment.GetAttachmentIds(strHexBody, out sArrAttachmentId)
                                                && sArrAttachmentId != null)
                                            {
                                                this.objCalendarAttachments = new EdbAttachment[sArrAttachmentId.Length];

                                                for (int i = 0; i < sArrAttachmentId.Length; i++)
                                                {
                                                    EdbAttachment objEdbAttachment = null;

                                                    EdbAttachment.GetAttachment(sArrAttachmentId[i], false, p_strTableName, out objEdbAttachment);

                                                    this.objCalendarAttachments[i] = objEdbAttachment;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;

                                case "N67b4":
                                    try
                                    {
                                        string hexText = arrColVal[0].ToString();
                                        // Cleared first so that the fallback below can tell
                                        // whether GetAttendees produced a list.
                                        m_arrAttendees = null;
                                        if (!(hexText.StartsWith("0000")))
                                        {
                                            byte[] BYTE_ARRAY = null;
                                            EdbCalendar.ParseHexString(hexText, out BYTE_ARRAY);

                                            if (BYTE_ARRAY != null && BYTE_ARRAY.Length > 0)
                                            {
                                                GetAttendees(ref BYTE_ARRAY);
                                            }
                                        }

                                        // The fallback runs when the blob was skipped or
                                        // GetAttendees left the list null. An empty list from
                                        // GetAttendees does not trigger it. S8058 is fetched with
                                        // TryGetValue, so its place in the enumeration does not
                                        // matter.
                                        if (m_arrAttendees == null)
                                        {
                                            ArrayList arrTemp2 = null;
                                            if (p_dictColVal.TryGetValue("S8058", out arrTemp2) && arrTemp2[0] != null)
                                            {
                                                // eg "X500: /O=Org/OU=First Administrative Group/CN=Recipients/CN=user"
                                                String CNStr = null;
                                                string fullCN = arrTemp2[0].ToString();
                                                int searchIndex = -1;

                                                // The attendee name is the text after the last '='.
                                                // With no '=' nothing is added and the list stays
                                                // null. Only Name is set; EmailID and AttendeeType
                                                // keep the Attendee defaults.
                                                searchIndex = fullCN.LastIndexOf("=");

                                                if (searchIndex != -1)
                                                {
                                                    CNStr = fullCN.Substring(searchIndex + 1);
                                                    this.m_arrAttendees = new ArrayList();

                                                    Attendee rec = new Attendee();
                                                    rec.Name = CNStr;

                                                    this.m_arrAttendees.Add(rec);

                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        EdbEngine.m_objLogFile.Debug(exc.Message);
                                        EdbEngine.m_objLogFile.Debug(exc.StackTrace);
                                    }

                                    break;

                                case "N8048":
                                    try
                                    {
                                        // N8048 and N8047 both write RecurrenceState; the later
                                        // one enumerated decides.
                                        this.RecurrenceState = arrColVal[0].ToString();
                                    }
                                    catch (Exception imgExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(imgExp.Message);
                                        EdbEngine.m_objLogFile.Debug(imgExp.StackTrace);
                                    }
                                    break;

                                case "N8047":
                                    try
                                    {
                                        this.RecurrenceState = arrColVal[0].ToString();
                                    }
                                    catch (Exception imgExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(imgExp.Message);
                                        EdbEngine.m_objLogFile.Debug(imgExp.StackTrace);
                                    }
                                    break;

                                case "Q6748":
                                    this.strFolderId = arrColVal[0].ToString();
                                    break;

                                case "S1a":
                                    this.strType = arrColVal[0].ToString();
                                    break;

                                case "S1000":
                                    this.Body = arrColVal[0].ToString();
                                    break;

                                case "Se1d":
                                    this.Subject = arrColVal[0].ToString();
                                    break;

                                case "S70":
                                    // The subject is converted only when its first characters are
                                    // not all below U+0100.
                                    this.Subject = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Subject) == false)
                                    {
                                        // convrt to ansi string
                                        this.Subject = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8004":
                                    // S8004 and S8048 both fill Location, using the same
                                    // conversion test as the subject.
                                    this.Location = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Location) == false)
                                    {
                                        // convrt to ansi string
                                        this.Location = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8048":
                                    this.Location = arrColVal[0].ToString();
                                    if (IsUnicodeEncodingAlternate(this.Location) == false)
                                    {
                                        // convrt to ansi string
                                        this.Location = ConvertAsciiStringFromUnicode(arrColVal[0].ToString());
                                    }
                                    break;

                                case "S8042":
                                    try
                                    {
                                        // The recurrence pattern (S8042) and the time zone (S8051
                                        // below) are stored as raw text.
                                        this.RecurrencePattern = arrColVal[0].ToString();
                                    }
                                    catch (Exception eCDErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eCDErr.Message);
                                        EdbEngine.m_objLogFile.Debug(eCDErr.StackTrace);
                                    }
                                    break;

                                case "S8051":
                                    try
                                    {
                                        this.TimeZone = arrColVal[0].ToString();
                                    }
                                    catch (Exception tzErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(tzErr.Message);
                                        EdbEngine.m_objLogFile.Debug(tzErr.StackTrace);
                                    }
                                    break;

                                case "S8068":
                                    this.From = arrColVal[0].ToString();
                                    break;

                                case "S8186":
                                    this.AllAttendees = arrColVal[0].ToString();
                                    break;

                                case "T803d":
                                    try
                                    {
                                        // T803d is one of three StartDate sources in this variant;
                                        // when several are present, the one enumerated last wins.
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        this.StartDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception sdErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(sdErr.Message);
                                        EdbEngine.m_objLogFile.Debug(sdErr.StackTrace);
                                    }
                                    break;

                                case "T803e":
                                    try
                                    {
                                        long l = Convert.ToInt64(arrColVal[0].ToString());
                                        // T803e is one of three EndDate sources in this variant,
                                        // alongside T3008 and T803c.
                                        this.EndDate = DateTime.FromFileTime(l);
                                    }
                                    catch (Exception edErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(edErr.Message);
                                        EdbEngine.m_objLogFile.Debug(edErr.StackTrace);
                                    }
                                    break;

                                case "T6709":
                                    try
                                    {
                                        long nLong = System.Convert.ToInt64(arrColVal[0].ToString());
                                        System.DateTime nDate = System.DateTime.FromFileTime(nLong);
                                        strDate = nDate.ToString();
                                    }
                                    catch (Exception tErr)
                                    {
                                        EdbEngine.m_objLogFile.Debug(tErr.Message);
                                        EdbEngine.m_objLogFile.Debug(tErr.StackTrace);
                                    }
                                    break;

                                case "T39":
                                    try
                                    {
                                        long nLong = System.Convert.ToInt64(arrColVal[0].ToString());
                                        System.DateTime nDate = System.DateTime.FromFileTime(nLong);
                                        strDate = nDate.ToString();
                                    }
                                    catch (Exception eDate)
                                    {
                                        EdbEngine.m_objLogFile.Debug(eDate.Message);
                                        EdbEngine.m_objLogFile.Debug(eDate.StackTrace);
                                    }
                                    break;

                                case "T8032":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        // T8032 fills StartTime and T808a fills EndTime, and T8040
                                        // and T8041 fill the pattern dates, all through
                                        // FromFileTime.
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.StartTime = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T808a":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.EndTime = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T8040":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.PatternStartDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T8041":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.PatternEndDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;


                                case "T3007":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        // T3007 and T800b also write StartDate, and T3008 and
                                        // T803c write EndDate, each converted from FILETIME.
                                        this.StartDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T3008":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.EndDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T800b":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.StartDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                case "T803c":
                                    try
                                    {
                                        string strFileTime = arrColVal[0].ToString();
                                        DateTime dtTemp = DateTime.FromFileTime(long.Parse(strFileTime));
                                        this.EndDate = dtTemp;
                                    }
                                    catch (Exception dateExp)
                                    {
                                        EdbEngine.m_objLogFile.Debug(dateExp.Message);
                                        EdbEngine.m_objLogFile.Debug(dateExp.StackTrace);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }


                    }
                    catch (Exception e2)
                    {
                        EdbEngine.m_objLogFile.Error(e2.Message);
                        EdbEngine.m_objLogFile.Error(e2.StackTrace);
                    }
                }
                // Set after the loop whatever happened to single columns.
                bReturnValue = true;
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }
            return bReturnValue;
        }
        #endregion Private Methods
        #region Public Methods
        //this method adds all parsed msg from message table to a single structure
        internal bool AddItemToGlobalHash()
        {
            // Returns false without touching the shared map while strFolderId is null, so a setter
            // must have filled the Q6748 column before this is called.
            bool bRetVal = false;

            DataTable dtFolderItems = null;
            try
            {
                if (this.strFolderId != null)
                {
                    // EdbFolder.hshFidDatatableMap is keyed by folder ID text and holds one
                    // DataTable per folder. An existing table gets the new row in place, and the
                    // store-back assigns the same object again.
                    if (EdbFolder.hshFidDatatableMap.Contains(this.strFolderId))
                    {
                        dtFolderItems = (DataTable)EdbFolder.hshFidDatatableMap[this.strFolderId];

                        //add item to it
                        bRetVal = SetDatatableValues(ref dtFolderItems);

                        if (bRetVal == true)
                        {
                            // set the hash again
                            EdbFolder.hshFidDatatableMap[this.strFolderId] = dtFolderItems;
                        }
                    }
                    else
                    {
                        // if key not found new datatable
                        dtFolderItems = new DataTable();

                        //initialize the datatable
                        bRetVal = InitializeDatatable(ref dtFolderItems);

                        // A new table is stored only when both the column setup and the row step
                        // succeed. A failure leaves the folder out of the map, and a later item
                        // for it will start a fresh table.
                        if (bRetVal == true)
                        {
                            // add item to it
                            bRetVal = SetDatatableValues(ref dtFolderItems);
                        }


                        if (bRetVal == true)
                        {
                            // create new hash with filled datatable
                            EdbFolder.hshFidDatatableMap[this.strFolderId] = dtFolderItems;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from the shared map or the table are logged, and the method then returns
                // whatever bRetVal held when the exception occurred.
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace.ToString());
            }
            return bRetVal;
        }

        internal bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            // Adds seven columns whose names SetDatatableValues writes to; Columns.Add with only a
            // name creates string-typed columns. On a table that already has these columns, Add
            // throws a DuplicateNameException, which is logged, and the method returns false.
            bool bRetVal = false;
            try
            {

                //desgin datatable
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Folder Id");
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Start Time");
                p_dtabFolderItems.Columns.Add("End Time");

                bRetVal = true;
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }
            return bRetVal;
        }
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            // Adds a row only for items whose type, after removing NUL characters and trimming, is
            // IPM.Calendar or IPM.Appointment. Other types return true without a row, so the
            // caller still stores a newly created table. A null strType throws at Replace and the
            // method returns false.
            bool bRetVal = false;
            try
            {
                // Replace writes the cleaned text back into strType, so the Type column gets
                // NUL-free text. Trim applies only to the comparison, so surrounding spaces stay
                // in the stored value.
                this.strType = this.strType.Replace("\0", "");
                switch (this.strType.Trim())
                {
                    case "IPM.Calendar":
                    case "IPM.Appointment":
                        {
                            DataRow ItemRow = p_dtabFolderItems.NewRow();

                            ItemRow["Subject"] = this.Subject;
                            // The Date cell stays empty when no T6709 or T39 column was parsed.
                            if (strDate != null)
                            {
                                ItemRow["Date"] = strDate;
                            }

                            ItemRow["Type"] = this.strType;
                            ItemRow["Folder Id"] = this.m_strFolderId;
                            ItemRow["Id"] = this.strAppointmentId;

                            // StartDate and EndDate fill the time columns, not StartTime and
                            // EndTime. Unset dates go in as DateTime's year-1 default.
                            ItemRow["Start Time"] = this.StartDate;

                            ItemRow["End Time"] = this.EndDate;

                            p_dtabFolderItems.Rows.Add(ItemRow);
                        }
                        break;

                    default:
                        //do nothing
                        break;
                }

                bRetVal = true;
            }
            catch (Exception e)
            {
                EdbEngine.m_objLogFile.Error(e.Message);
                EdbEngine.m_objLogFile.Error(e.StackTrace);
            }
            return bRetVal;
        }

        //this method is to fill these fields which are required to sort in our datatable and are available
        //in views only, not in message table
        internal void SetPropertiesFromViewTable(DataRow p_dtRow)
        {
            // Fills StartDate and EndDate from a view row only where the current value is before
            // 1970, which includes the year-1 default left when no date column parsed. Each
            // conversion has its own try, so a missing or unparsable Start Time does not block End
            // Time. Errors are ignored without logging. Convert.ToDateTime reads the text using
            // the current culture.
            DateTime dtTemp;
            try
            {
                dtTemp = Convert.ToDateTime(p_dtRow["Start Time"].ToString());

                // A parsed date from 1970 onward is kept even if the view row holds a different
                // one.
                if (this.StartDate.Year < 1970)
                {
                    this.StartDate = dtTemp;
                }

            }
            catch { }
            try
            {
                dtTemp = Convert.ToDateTime(p_dtRow["End Time"].ToString());

                if (this.EndDate.Year < 1970)
                {
                    this.EndDate = dtTemp;
                }

            }
            catch { }
        }
        #endregion

        #region static
        static EdbCalendar()
        {
            // Runs once, before the first instance is created or any static member is used.
            m_hshCalendarMap = new Hashtable();
        }
        #endregion
    }
}
