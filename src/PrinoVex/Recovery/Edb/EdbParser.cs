/*
 * Parses a recipient blob taken from an EDB record into To, CC and BCC lists of EdbRecipient
 * objects. ExtractRecipients reads a row count and positions its reader past a header, either by
 * searching for the value 1252 or by a length field. It then reads each row's recipient type,
 * length and property type, and cuts out that row's payload by property type. Each payload goes to
 * TraverseRecord, which decodes a display name and an email from zero-terminated runs of single
 * bytes or 16-bit units, and retries other layouts when no '@' turns up. Both methods catch
 * exceptions, log them through EdbEngine.m_objLogFile and return a flag, so outputs can be partly
 * filled.
 */
#region Using

using System;
using System.IO;
using System.Collections;
using System.Text;

#endregion //Using

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Only static methods and no stored state: each call builds its own MemoryStream and
    /// BinaryReader over the array it is given.
    /// </summary>
    class EdbParser
    {
        #region Methods

        /// <summary>
        /// Function to extract Recipients Details
        /// </summary>
        /// <param name="p_btData"></param>
        /// <param name="p_alstTo"></param>
        /// <param name="p_alstCC"></param>
        /// <param name="p_alstBCC"></param>
        /// <returns></returns>
        internal static bool ExtractRecipients(ref byte[] p_btData, 
            out ArrayList p_alstTo, out ArrayList p_alstCC, out ArrayList p_alstBCC)
        {
            // Turns true once any row decodes through TraverseRecord, even when that row's
            // recipient type matches none of To, CC or BCC.
            bool bResult = false;
            // The out lists are assigned null before the try, so an exception raised before the
            // lists are created leaves the caller with null lists.
            p_alstTo = null;
            p_alstCC = null;
            p_alstBCC = null;
            try
            {
                // Reads start at offset 0 of the whole array.
                Stream objInStream = new MemoryStream(p_btData);
                BinaryReader objBinRdr = new BinaryReader(objInStream);
                p_alstTo = new ArrayList();
                p_alstCC = new ArrayList();
                p_alstBCC = new ArrayList();
                //Reading Headers UpTo 12 Bytes
                short i16RowSetCount = objBinRdr.ReadInt16();
                // This value is discarded; the read only advances the stream to offset 4, which
                // the fallback below relies on.
                objBinRdr.ReadInt16(); //Column Total Count
                // Looks for 1252 as a single 16-bit unit, searching forward; the result comes back
                // in lPosfound, where -1 is tested below as "not found".
                SearchCriteria objSrhCrit = new SearchCriteria();
                objSrhCrit.i16charsTosearch = new short[1] { 1252 };
                objSrhCrit.bIsUnicodeChar = new bool[1] { true };
                objSrhCrit.bsearchDir = new bool[1] { true };
                objSrhCrit.bResetPos = new bool[1] { false };
                objSrhCrit.lPosfound = null;
                
                //Searching  First Occurrence Of Code Page in Reload Data.
                EdbHelper.searchSpecifiedChars(ref objInStream, ref objBinRdr, ref objSrhCrit);

                int i32MarkerLength = 0;
                if ((objSrhCrit.lPosfound != null) && (objSrhCrit.lPosfound[0] != (-1)))
                {
                    // The reader is placed one byte before the reported position, e.g. a match at
                    // offset 20 seeks to offset 19.
                    i32MarkerLength = (int)(objSrhCrit.lPosfound[0] - 1);
                    objBinRdr.BaseStream.Seek(i32MarkerLength, SeekOrigin.Begin);
                }
                else if ((objSrhCrit.lPosfound != null) && (objSrhCrit.lPosfound[0] == (-1)))
                {
                    // With no match, the header size comes from the Int16 at offset 4 times 4. A
                    // value of 3 gives 12 bytes, skipped from offset 6 after that read, so the
                    // first row is read at offset 18. If lPosfound is null, neither branch runs
                    // and reading continues wherever the search left the stream.
                    objInStream.Position = 4;
                    i32MarkerLength = objBinRdr.ReadInt16() * 4;
                    objBinRdr.BaseStream.Seek(i32MarkerLength, SeekOrigin.Current);
                }
                // Each row is read as 1 byte recipient type, 2 skipped bytes, an Int16 length and
                // 1 byte property type, then its payload.
                for (int i32 = 0; i32 < i16RowSetCount; i32++)
                {
                    //Reading Headers For Each Row Set
                    byte i8RecipientType = objBinRdr.ReadByte();
                    // These two bytes between the recipient type and the length are never used.
                    objBinRdr.BaseStream.Seek(2, SeekOrigin.Current);
                    //Reding Actual Length Of Binary
                    short i16DataLen = objBinRdr.ReadInt16();
                    //Reading PropertyType
                    byte byteDataType = objBinRdr.ReadByte();
                    // Stays null for any property type the switch does not list, and that ends the
                    // row loop below.
                    byte[] btDataBytes = null;
                    switch (byteDataType)
                    { 
                        // These types have 3 bytes after the type byte that are skipped, and the
                        // payload is the length minus 4. With i16DataLen 40, the reader skips 3
                        // bytes and keeps the next 36.
                        case 0xD1:
                        case 0xB1:
                        case 0x91:
                            {
                                //Setting For Unicode just to increase the speed,As recent versions always have Unicode 
                                //Only few properties i,.e LegacyDN instead of Unicode
                                objBinRdr.BaseStream.Seek(3, SeekOrigin.Current);
                                btDataBytes = objBinRdr.ReadBytes(i16DataLen - 3 - 1);
                                break;
                            }
                        // These types carry one marker byte, and the payload is the length minus
                        // 2, so a length of 30 keeps 28 bytes. When the marker relabels the row as
                        // 0xD1, TraverseRecord takes its 0xD1 branch. Otherwise the row keeps its
                        // own type and is read by the ANSI branch.
                        case 0xBB:   //PT_MV_Unicode  In MultiValue String, Only First Value is required
                        case 0xDB: //PR_Unicode_s
                        case 0x10: //PR_MV_Unicode_i
                        case 0x9B: //PT_MV_Unicode
                        case 0x30: //DT_MV_Unicode
                            {
                                //Marker 1 (for 0xDB) or 5 means the data is Unicode
                                byte btMarker = objBinRdr.ReadByte();
                                if ((byteDataType == 0xDB && btMarker == 1) || btMarker == 5)
                                {
                                    byteDataType = 0xD1;
                                }
                                btDataBytes = objBinRdr.ReadBytes(i16DataLen - 1 - 1);
                                break;
                            }
                        // A zero-terminated byte run comes before the payload and is consumed but
                        // not kept. shstrlen counts every byte read, the terminator included: "ab"
                        // plus 0 gives 3, and the payload is the length minus 3 minus 1.
                        case 0x18: //PT_String_8
                            {
                                //Ansi String
                                short shstrlen = 1;
                                byte tempb = objBinRdr.ReadByte();
                                while (tempb != 0)
                                {
                                    tempb = objBinRdr.ReadByte();
                                    shstrlen++;
                                }

                                btDataBytes = objBinRdr.ReadBytes(i16DataLen - shstrlen - 1);
                                break;
                            }
                    }
                    //Unknown property type, stop reading rows
                    if (btDataBytes == null)
                        break;
                    // The recipient is built only when TraverseRecord reports success; otherwise
                    // the row is passed over and the loop moves on.
                    EdbRecipient objRecipient = null;
                    string strRecpName = "";
                    string strRecpEmail = "";
                    //Reading Actual Data
                    if (TraverseRecord(ref btDataBytes, ref byteDataType, out strRecpName, out strRecpEmail))
                    {
                        objRecipient = new EdbRecipient();
                        objRecipient.strName = strRecpName;
                        objRecipient.strEmail = strRecpEmail;
                        // Recipient types other than 1, 2 and 3 are decoded but added to no list.
                        switch (i8RecipientType)
                        {
                            case 0x01:
                                {
                                    p_alstTo.Add(objRecipient);
                                    break;
                                }
                            case 0x02:
                                {
                                    p_alstCC.Add(objRecipient);
                                    break;
                                }
                            case 0x03:
                                {
                                    p_alstBCC.Add(objRecipient);
                                    break;
                                }
                        }
                        bResult = true;
                    } //if TraverseRecord
                }//for
            }
            catch (Exception Ex)
            {
                // Rows added before the exception stay in the lists, and bResult keeps whatever
                // value it had reached.
                EdbEngine.m_objLogFile.Error(Ex.Message);
                EdbEngine.m_objLogFile.Error(Ex.StackTrace);
            }
            return bResult;
        }//ExtractRecipients

        /// <summary>
        /// UTF-8 writes chars below 0x80 as one byte and all others as two or more, so the counts
        /// match only for pure ASCII. "abc" gives 3 against 3, while "é" gives 2 against 1. An
        /// empty string gives 0 against 0 and so counts as ASCII.
        /// </summary>
        private static bool IsASCII(string value)
        {
            // ASCII encoding replaces non-ascii with question marks, so we use UTF8 to see if multi-byte sequences are there
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        } 

        /// <summary>
        /// Function to process Record
        /// </summary>
        /// <param name="p_btRec"></param>
        /// <param name="p_btDataType"></param>
        /// <param name="p_strName"></param>
        /// <param name="p_strEmail"></param>
        /// <returns></returns>
        private static bool TraverseRecord(ref byte[] p_btRec, ref byte p_btDataType,
            out string p_strName, out string p_strEmail)
        {
            // True once a listed type is decoded up to the point where each branch sets it; the
            // email can still be empty. For an unlisted type, both outputs stay empty and the
            // method returns false.
            bool bResult = false;
            p_strName = "";
            p_strEmail = "";
            try
            {
                // The reader works only inside this row's payload, so every Length test below is
                // relative to the payload, not the whole blob.
                Stream objInStream = new MemoryStream(p_btRec);
                BinaryReader objBinRdrAnalyze = new BinaryReader(objInStream);
                switch (p_btDataType)
                {
                    case 0xD1: // Reading Unicode
                    case 0xB1:
                    case 0x91:
                        {
                            StringBuilder strName = new StringBuilder();
                            // The first name is read one byte per char until a 0 byte or the end
                            // of the payload. ConvertFromUtf32 maps each byte to the code point of
                            // the same value. An empty payload throws here, and the outer catch
                            // returns false.
                            byte btNameByte = objBinRdrAnalyze.ReadByte();
                            while ((btNameByte != 0) && (objInStream.Position < objInStream.Length))
                            {
                                strName.Append(char.ConvertFromUtf32(btNameByte));
                                btNameByte = objBinRdrAnalyze.ReadByte();
                            }
                            p_strName = strName.ToString();
                            // Read Email Name Now:
                            strName.Length = 0;
                            // A second name follows as 16-bit little-endian units up to a zero
                            // unit. Testing Position < Length - 1 keeps at least two bytes for
                            // each ReadInt16.
                            short shEmailName = objBinRdrAnalyze.ReadInt16();
                            while ((shEmailName != 0) && (objInStream.Position < objInStream.Length - 1))
                            {
                                strName.Append((char)shEmailName);
                                shEmailName = objBinRdrAnalyze.ReadInt16();
                            }
                            //Setting Name now
                            string strUnicodeName = strName.ToString();
                            // The UTF-16 name replaces the byte name only if it is all ASCII.
                            // Because an empty string counts as ASCII, an empty second name also
                            // blanks the first.
                            if (IsASCII(strUnicodeName))
                                p_strName = strUnicodeName;
                            // Set before the email search, so a failure inside the inner try is
                            // logged at debug level and the name is still returned with true.
                            bResult = true;
                            {
                                try
                                {
                                    // lPos marks the spot right after the names, where the last
                                    // fallback restarts.
                                    long lPos = objBinRdrAnalyze.BaseStream.Position;
                                    // If the next unit is not 0xC, a zero-terminated run of units
                                    // is skipped and the unit after it is read. A 0xC found either
                                    // way leads to the email read below.
                                    if (objInStream.Position < objInStream.Length - 1)
                                        shEmailName = objBinRdrAnalyze.ReadInt16();
                                    if (shEmailName != 0xC)
                                    {
                                        while ((shEmailName != 0) && (objInStream.Position < objInStream.Length - 1))
                                        {
                                            shEmailName = objBinRdrAnalyze.ReadInt16();
                                        }
                                        if (objInStream.Position < objInStream.Length - 1)
                                            shEmailName = objBinRdrAnalyze.ReadInt16();
                                    }
                                    if (shEmailName == 0xC)
                                    {
                                        // The 9-byte skip happens only when at least 9 bytes
                                        // remain; otherwise the email is read from where the
                                        // reader stands.
                                        if (objInStream.Position < objInStream.Length - 8)
                                            objBinRdrAnalyze.BaseStream.Seek(9, SeekOrigin.Current);
                                        strName.Length = 0;
                                        if (objInStream.Position < objInStream.Length - 1)
                                            shEmailName = objBinRdrAnalyze.ReadInt16();
                                        while ((shEmailName != 0) && (objInStream.Position < objInStream.Length - 1))
                                        {
                                            strName.Append((char)shEmailName);
                                            shEmailName = objBinRdrAnalyze.ReadInt16();
                                        }
                                        // The email is read as UTF-16 units up to a zero unit.
                                        p_strEmail = strName.ToString();
                                        //Test for Murphy's law [Things go wrong whenever we predict they will]
                                        //As I assume Short as 2 bytes but i just found one case where size is 2bytes + duplicated email
                                        if (!p_strEmail.Contains("@"))
                                        {
                                            // When the first run has no '@', the run directly
                                            // after it is read as the email instead.
                                            strName.Length = 0;
                                            shEmailName = objBinRdrAnalyze.ReadInt16();
                                            while ((shEmailName != 0) && (objInStream.Position < objInStream.Length - 1))
                                            {
                                                strName.Append((char)shEmailName);
                                                shEmailName = objBinRdrAnalyze.ReadInt16();
                                            }
                                            p_strEmail = strName.ToString();
                                        }
                                        // The email is lowercased, and clearing it when it still
                                        // lacks '@' sends control into the fallback below.
                                        p_strEmail = p_strEmail.ToLower();
                                        //Murphy's law worked
                                        if (!p_strEmail.Contains("@"))
                                            p_strEmail = "";
                                    }
                                    if (p_strEmail == "")
                                    {
                                        // Restarts 7 bytes after lPos and reads an Int16 skip
                                        // count, then skips that many bytes before reading the
                                        // email run. With lPos 50, the count is read at 57 and 58,
                                        // so a count of 10 starts the email at 69.
                                        objBinRdrAnalyze.BaseStream.Position = lPos;
                                        objBinRdrAnalyze.BaseStream.Position += 7;
                                        int intSkipLength = 0;
                                        if (objInStream.Position < objInStream.Length - 1)
                                            intSkipLength = objBinRdrAnalyze.ReadInt16();
                                        objBinRdrAnalyze.BaseStream.Position += intSkipLength;

                                        if (objInStream.Position < objInStream.Length - 1)
                                            shEmailName = objBinRdrAnalyze.ReadInt16();
                                        strName.Length = 0;
                                        while ((shEmailName != 0) && (objInStream.Position < objInStream.Length - 1))
                                        {
                                            strName.Append((char)shEmailName);
                                            shEmailName = objBinRdrAnalyze.ReadInt16();
                                        }
                                        p_strEmail = strName.ToString();
                                        if (!p_strEmail.Contains("@"))
                                            p_strEmail = "";
                                    }
                                }
                                catch (Exception es)
                                {
                                    // Logged at Debug rather than Error, and bResult stays true
                                    // with the name already set.
                                    EdbEngine.m_objLogFile.Debug(es.Message);
                                    EdbEngine.m_objLogFile.Debug(es.StackTrace);
                                }
                            }
                            break;
                        }
                    // Reached by 0x18 rows and by marker types whose marker did not relabel them
                    // as 0xD1.
                    case 0x18:
                    case 0xBB:
                    case 0xDB:
                    case 0x10:
                    case 0x9B:
                    case 0x30:
                        {
                            //Reading ANSI Data
                            StringBuilder strMail = new StringBuilder();
                            // Nothing has been read yet, so lPos is 0, the start of the payload.
                            long lPos = objBinRdrAnalyze.BaseStream.Position;
                            // Starting at -1 lets the loop begin; with fewer than two bytes the
                            // position test stops it and the email stays empty.
                            short shEmailName = -1;
                            if (objInStream.Position < objInStream.Length - 1)
                                shEmailName = objBinRdrAnalyze.ReadInt16();
                            while ((shEmailName != 0) && (objInStream.Position < objInStream.Length - 1))
                            {
                                strMail.Append((char)shEmailName);
                                shEmailName = objBinRdrAnalyze.ReadInt16();
                            }
                            p_strEmail = strMail.ToString();
                            // Lowercasing here applies only to a result containing '@'.
                            if (p_strEmail.Contains("@"))
                            {
                                p_strEmail = p_strEmail.ToLower();
                            }
                            {
                                //Craziest of the Brains are Required to tackle this
                                //ANSI Data, returns both the columns adJacen to each others,usually this is columns is
                                //Like Prefered Name or Attachment Name etc and Allways Unicode value
                                SearchCriteria objsrch;
                                // 0x40 is the character code of '@'. It is looked for first as a
                                // 16-bit unit, then, with the same reader, as a single byte.
                                objsrch = new SearchCriteria();
                                objsrch.i16charsTosearch = new short[1] { 0x40 };
                                objsrch.bIsUnicodeChar = new bool[1] { true };
                                objsrch.bsearchDir = new bool[1] { true };
                                objsrch.bResetPos = new bool[1] { false };
                                objsrch.lPosfound = null;
                                
                                //Searching  First Occurrence Of 0x40 in Record Data.
                                EdbHelper.searchSpecifiedChars(ref objInStream, ref objBinRdrAnalyze, ref objsrch);
                                
                                //Searching Next Occurrence Of 0x40 as ANSI Char
                                SearchCriteria objsrch3 = new SearchCriteria();
                                objsrch3.i16charsTosearch = new short[1] { 0x40 };
                                objsrch3.bIsUnicodeChar = new bool[1] { false };
                                objsrch3.bsearchDir = new bool[1] { true };
                                objsrch3.bResetPos = new bool[1] { false };
                                objsrch3.lPosfound = null;
                                EdbHelper.searchSpecifiedChars(ref objInStream, ref objBinRdrAnalyze, ref objsrch3);
                                
                                // Only when the UTF-16 read lacks '@' and both searches report a
                                // position other than -1 is the payload reread from offset 0. This
                                // time it is read one byte per char up to a 0 byte, and the result
                                // is kept without an '@' check.
                                if (!p_strEmail.Contains("@") && (objsrch.lPosfound[0] != (-1)) && (objsrch3.lPosfound[0] != (-1)))
                                {
                                    objBinRdrAnalyze.BaseStream.Position = lPos;
                                    strMail.Length = 0;
                                    byte btMailByte = 0;
                                    if (objInStream.Position < objInStream.Length)
                                        btMailByte = objBinRdrAnalyze.ReadByte();
                                    while ((btMailByte != 0) && (objInStream.Position < objInStream.Length))
                                    {
                                        strMail.Append(char.ConvertFromUtf32(btMailByte));
                                        btMailByte = objBinRdrAnalyze.ReadByte();
                                    }
                                    p_strEmail = strMail.ToString();
                                    p_strEmail = p_strEmail.ToLower();
                                }
                                // Set even when the email is empty, so a true result guarantees
                                // nothing about the email's content.
                                bResult = true;
                            }
                            break;
                        }
                }
            }
            catch (Exception Ex)
            {
                // An exception in this branch, including one in either search, is caught here and
                // the method returns false.
                EdbEngine.m_objLogFile.Error(Ex.Message);
                EdbEngine.m_objLogFile.Error(Ex.StackTrace);
            }
            return bResult;
        }//TraverseRecord

        #endregion //Methods
    } //EdbParser
}//PrinoVex.Recovery.Edb
