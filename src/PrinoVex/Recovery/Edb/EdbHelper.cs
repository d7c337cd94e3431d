using System;
using System.IO;
using System.Text;
using System.Threading;
using Oyster.Math;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Helper of the EDB engine: reads the file header and the pages of the ESE database,
    /// converts and decompresses column values.
    /// </summary>
    internal class EdbHelper
    {
        #region "Public Events"
        /// <summary>
        /// Scan status of the advance scan
        /// </summary>
        internal delegate void ScanStatusUpdateHandler(string p_strMessage, int p_intPercentage);

        /// <summary>
        /// Raised with the progress of the advance scan
        /// </summary>
        internal event ScanStatusUpdateHandler updateScanStatus;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Initializes a new instance of the EdbHelper class.
        /// </summary>
        internal EdbHelper()
        {
        }
        #endregion

        #region "Public Functions"
        /// <summary>
        /// Reads the database header at the start of the EDB file into EdbFileHeader.
        /// The page header and body sizes are left as the engine factory sets them.
        /// </summary>
        /// <param name="p_strEdbPath">EDB file path</param>
        /// <returns>True when the file carries the ESE signature</returns>
        internal static bool ReadFileHeader(string p_strEdbPath)
        {
            FileStream objStream = null;
            try
            {
                objStream = new FileStream(p_strEdbPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception ex)
            {
                // Any failure to open the file becomes an EdbException carrying the original
                // message.
                throw new EdbException((uint)EdbErrorCodes.FILE_COULD_NOT_OPEN, ex.Message);
            }
            // Disposing the reader also closes objStream on every return path, including a
            // signature mismatch.
            using (BinaryReader objReader = new BinaryReader(objStream))
            {
                // The last field read ends at 0xE8 + 8 = 0xF0.
                if (objStream.Length < 0xF0)
                {
                    throw new EdbException((uint)EdbErrorCodes.ERROR_READING_FILE_HEAD, "File too short for an EDB header: " + p_strEdbPath);
                }
                EdbFileHeader.m_ui32Checksum = objReader.ReadUInt32();
                EdbFileHeader.m_ui32Signature = objReader.ReadUInt32();
                // Checksum and signature are already stored in EdbFileHeader, even when false is
                // returned.
                if (EdbFileHeader.m_ui32Signature != 0x89ABCDEF)
                {
                    return false;
                }
                EdbFileHeader.m_ui32FileFormatVer = objReader.ReadUInt32();
                EdbFileHeader.m_ui32FileType = objReader.ReadUInt32();
                EdbFileHeader.m_ui64DatabaseTime = objReader.ReadUInt64();
                objStream.Seek(0xE8, SeekOrigin.Begin);
                EdbFileHeader.m_intEdbFormat = objReader.ReadUInt32();
                EdbFileHeader.m_intPageSize = objReader.ReadInt32();
                // ESE98 files (Exchange 2000/2003) leave the page size 0: 4 KiB pages
                if (EdbFileHeader.m_intPageSize == 0)
                {
                    EdbFileHeader.m_intPageSize = (int)PageSize.EXCHANGE2003;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads page p_intPageNo (at file offset (p_intPageNo + 1) * page size): its header and its body.
        /// </summary>
        /// <param name="p_objReader">Reader on the EDB file</param>
        /// <param name="p_intPageNo">Page number</param>
        /// <returns>The page</returns>
        internal static EdbPage GetEdbPageInstance(BinaryReader p_objReader, int p_intPageNo)
        {
            EdbPage objPage = new EdbPage(0);
            // The header page and its shadow fill the first two pages, so page 1 starts at 2 *
            // page size, which is 16384 with 8 KiB pages.
            long lngOffset = (long)(p_intPageNo + 1) * EdbFileHeader.m_intPageSize;
            p_objReader.BaseStream.Seek(lngOffset, SeekOrigin.Begin);
            // These fields take 40 bytes in file order (4+4+8+4+4+4+2+2+2+2+4), so the read order
            // must match the layout.
            objPage.m_pgHead.CheckSumPriority = p_objReader.ReadInt32();
            objPage.m_pgHead.PageNumber = p_objReader.ReadInt32();
            objPage.m_pgHead.LastModified = p_objReader.ReadInt64();
            objPage.m_pgHead.PreviousPageNumber = p_objReader.ReadInt32();
            objPage.m_pgHead.NextPageNumber = p_objReader.ReadInt32();
            objPage.m_pgHead.FDPno = p_objReader.ReadInt32();
            objPage.m_pgHead.FreePageSpace = p_objReader.ReadInt16();
            objPage.m_pgHead.PageCommittedSpace = p_objReader.ReadInt16();
            objPage.m_pgHead.MicFree = p_objReader.ReadInt16();
            objPage.m_pgHead.TagMicFree = p_objReader.ReadInt16();
            objPage.m_pgHead.Flags = p_objReader.ReadInt32();
            // 32 KiB pages carry 40 more header bytes (extra checksums), not read
            p_objReader.BaseStream.Seek(lngOffset + EdbFileHeader.m_intHeaderSize, SeekOrigin.Begin);
            // At the end of the file, ReadBytes returns fewer bytes than the body size instead of
            // throwing.
            objPage.pageBody = p_objReader.ReadBytes(EdbFileHeader.m_intPgBodySize);
            return objPage;
        }

        /// <summary>
        /// Converts a string of hex digits (two a byte) into bytes.
        /// </summary>
        internal static byte[] HexStringToByteArray(string p_strHex)
        {
            // An odd trailing digit is dropped; "0A1F" gives {0x0A, 0x1F}. A non-hex digit throws
            // FormatException.
            byte[] btResult = new byte[p_strHex.Length / 2];
            for (int intIndex = 0; intIndex < btResult.Length; intIndex++)
            {
                btResult[intIndex] = Convert.ToByte(p_strHex.Substring(intIndex * 2, 2), 16);
            }
            return btResult;
        }

        /// <summary>
        /// The encoding of an item's text in the code page its row names (L3fde), else the system's default.
        /// </summary>
        internal static Encoding GetCodePageEncoding(System.Collections.Generic.Dictionary<string, System.Collections.ArrayList> p_dictColVal)
        {
            System.Collections.ArrayList arrCodePage = null;
            // Only the first value of L3fde is used. It must parse as an integer code page, and
            // GetEncoding throws for a code page it does not know.
            return p_dictColVal.TryGetValue("L3fde", out arrCodePage) && arrCodePage[0] != null ? Encoding.GetEncoding(Int32.Parse(arrCodePage[0].ToString())) : Encoding.Default;
        }

        /// <summary>
        /// Returns the path of a new, empty temporary .eml file.
        /// </summary>
        internal static string GenerateEmlPath()
        {
            // GetTempFileName creates an empty file, so the name is taken before the rename.
            string strTempFile = Path.GetTempFileName();
            string strEmlPath = Path.ChangeExtension(strTempFile, ".eml");
            // File.Move throws if a file with the .eml name already exists.
            File.Move(strTempFile, strEmlPath);
            return strEmlPath;
        }

        /// <summary>
        /// Searches the stream for the characters of the criteria; the positions found are set in lPosfound.
        /// </summary>
        internal static bool searchSpecifiedChars(ref Stream p_objStream, ref BinaryReader p_objReader, ref SearchCriteria p_objCriteria)
        {
            return EdbCalendar.searchSpecifiedChars(ref p_objStream, ref p_objReader, ref p_objCriteria);
        }

        /// <summary>
        /// Decompresses compressed RTF (LZFu, or MELA uncompressed).
        /// </summary>
        internal static bool LzfuDecoderVersion2(byte[] p_btCompressed, out string p_strRtf)
        {
            return EdbMessage.LzfuDecoderVersion2(p_btCompressed, out p_strRtf);
        }

        /// <summary>
        /// Decompresses compressed RTF (LZFu), older decoder.
        /// </summary>
        internal static bool lzfuDecoder(byte[] p_btCompressed, out string p_strRtf)
        {
            return EdbMessage.lzfuDecoder(p_btCompressed, out p_strRtf);
        }

        /// <summary>
        /// Decompresses an ESE 7-bit compressed value: after the leading byte, the bytes hold
        /// 7-bit characters packed from the lowest bit up.
        /// </summary>
        /// <param name="p_btData">Compressed value, leading byte included</param>
        /// <returns>The characters</returns>
        internal static string AsciiDeCompressionAlgorithm(ref byte[] p_btData)
        {
            // Data {lead, 0x41, 0x21} gives "AB": 0x41 yields 'A' with one bit left over, then
            // 0x21 shifted left by 1 gives 0x42, which is 'B'.
            StringBuilder sbResult = new StringBuilder((p_btData.Length - 1) * 8 / 7);
            int intBits = 0;
            int intBitCount = 0;
            for (int intIndex = 1; intIndex < p_btData.Length; intIndex++)
            {
                // At most 6 bits are left over before a new byte is added, so intBits stays under
                // 14 bits.
                intBits |= p_btData[intIndex] << intBitCount;
                intBitCount += 8;
                while (intBitCount >= 7)
                {
                    sbResult.Append((char)(intBits & 0x7F));
                    intBits >>= 7;
                    intBitCount -= 7;
                }
            }
            // the padding bits of the last byte can make a trailing 0 character
            return sbResult.ToString().TrimEnd('\0');
        }

        /// <summary>
        /// Decompresses an ESE Xpress compressed value: leading byte 0x18, u16 uncompressed size,
        /// then LZ77 data as in [MS-XCA] 2.4 (plain LZ77).
        /// </summary>
        /// <param name="p_btIn">Compressed value</param>
        /// <param name="p_btOut">Uncompressed bytes (what could be decoded)</param>
        /// <returns>True when the whole uncompressed size was decoded</returns>
        internal static bool DecompressWin2k3(ref byte[] p_btIn, out byte[] p_btOut)
        {
            p_btOut = new byte[0];
            if (p_btIn == null || p_btIn.Length < 3 || p_btIn[0] != 0x18)
            {
                return false;
            }
            // The size field caps the output at 65535 bytes; a size of 0 returns true with an
            // empty array.
            int intOutSize = BitConverter.ToUInt16(p_btIn, 1);
            byte[] btOut = new byte[intOutSize];
            int intIn = 3;
            int intOut = 0;
            uint uiFlags = 0;
            int intFlagCount = 0;
            int intHalfBytePos = 0;
            try
            {
                while (intOut < intOutSize)
                {
                    if (intFlagCount == 0)
                    {
                        uiFlags = BitConverter.ToUInt32(p_btIn, intIn);
                        intIn += 4;
                        intFlagCount = 32;
                    }
                    // Flag bits are consumed from bit 31 down; a 0 bit is a literal byte, a 1 bit
                    // a match.
                    intFlagCount--;
                    if ((uiFlags & (1u << intFlagCount)) == 0)
                    {
                        btOut[intOut++] = p_btIn[intIn++];
                        continue;
                    }
                    // The low 3 bits of the match word start the length, and the upper 13 bits
                    // hold the distance minus 1, so distances run from 1 to 8192 bytes back.
                    int intMatch = BitConverter.ToUInt16(p_btIn, intIn);
                    intIn += 2;
                    int intLength = intMatch & 7;
                    int intOffset = (intMatch >> 3) + 1;
                    if (intLength == 7)
                    {
                        // Length 7 reads a 4-bit extension. Two such matches share one byte: the
                        // first takes the low nibble and remembers where it is, and the next takes
                        // the high nibble without reading input.
                        if (intHalfBytePos == 0)
                        {
                            intHalfBytePos = intIn;
                            intLength = p_btIn[intIn++] & 0xF;
                        }
                        else
                        {
                            intLength = p_btIn[intHalfBytePos] >> 4;
                            intHalfBytePos = 0;
                        }
                        // A nibble of 15 adds the next byte; for example, a byte of 20 gives 20 +
                        // 15 + 7 + 3 = 45 bytes.
                        if (intLength == 15)
                        {
                            intLength = p_btIn[intIn++];
                            // A byte of 255 means the full length follows as a u16. Subtracting 22
                            // cancels the +15 and +7 below, so a u16 of 300 copies 300 + 3 = 303
                            // bytes.
                            if (intLength == 255)
                            {
                                intLength = BitConverter.ToUInt16(p_btIn, intIn);
                                intIn += 2;
                                intLength -= 15 + 7;
                            }
                            intLength += 15;
                        }
                        intLength += 7;
                    }
                    // Every match is at least 3 bytes, so a length field of 2 copies 5 bytes.
                    intLength += 3;
                    // Copying one byte at a time lets a match overlap its own output; distance 1
                    // with length 10 repeats the last byte ten times. Copying stops at the
                    // declared size, even inside a match.
                    for (int intCount = 0; intCount < intLength && intOut < intOutSize; intCount++, intOut++)
                    {
                        btOut[intOut] = btOut[intOut - intOffset];
                    }
                }
            }
            catch (Exception ex)
            {
                // Input that runs out, or a distance reaching before the start of the output,
                // throws here. The bytes decoded so far are kept and the method returns false.
                EdbEngine.m_objLogFile.Error("Xpress data ends early: " + ex.Message);
            }
            p_btOut = new byte[intOut];
            Array.Copy(btOut, p_btOut, intOut);
            return intOut == intOutSize;
        }

        /// <summary>
        /// Advance scan: reads every page of the EDB with EdbEngine.g_intNoOfThreads threads and sorts the
        /// leaf pages by their owning object (FDP) into EdbEngine.m_hshLeafPages, the long-value pages into
        /// EdbEngine.m_hshLongValuePages; then reads the catalog, the mailboxes and the folders from those
        /// pages, so that pages no longer reachable from a table's B-tree are read as well.
        /// </summary>
        /// <param name="p_blIsPublicFolder">Public store scan</param>
        /// <returns>True when the store was read</returns>
        internal bool ProcessAdvanceScan(bool p_blIsPublicFolder)
        {
            bool bRetVal = false;
            try
            {
                int intPageSize = EdbFileHeader.m_intPageSize;
                // page 1 follows the database header and its shadow copy
                long lngFirstPage = 2L * intPageSize;
                long lngFileLength = new FileInfo(EdbEngine.m_strEdbPath).Length;
                // The header and its shadow are not counted, and a partial trailing page is
                // dropped.
                long lngPageCount = lngFileLength / intPageSize - 2;
                // Each thread's share in bytes is the page count divided by the thread count,
                // rounded up. With 1000 pages, 3 threads and 8 KiB pages, that is 334 pages, or
                // 2,736,128 bytes.
                long lngThreadShare = (lngPageCount + EdbEngine.g_intNoOfThreads - 1) / EdbEngine.g_intNoOfThreads * intPageSize;
                ManualResetEvent[] arrDoneEvents = new ManualResetEvent[EdbEngine.g_intNoOfThreads];
                m_lngPagesScanned = 0;
                for (int intThread = 0; intThread < EdbEngine.g_intNoOfThreads; intThread++)
                {
                    // Because of rounding up, the last share is clipped to the file length and can
                    // be empty; that thread then only sets its event.
                    long lngStart = lngFirstPage + intThread * lngThreadShare;
                    arrDoneEvents[intThread] = new ManualResetEvent(false);
                    // Each thread gets its own FileStream, so its seeks do not move another
                    // thread's position.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(ScanPages), new AdvScanThreadParam(lngStart,
                        Math.Min(lngStart + lngThreadShare, lngFileLength),
                        new FileStream(EdbEngine.m_strEdbPath, FileMode.Open, FileAccess.Read, FileShare.Read),
                        arrDoneEvents[intThread]));
                }
                foreach (ManualResetEvent objDoneEvent in arrDoneEvents)
                {
                    // Waiting in 500 ms slices lets the page-scan progress, from 0 to 80 percent,
                    // be reported in the meantime.
                    while (objDoneEvent.WaitOne(500) == false)
                    {
                        UpdateScanStatus("Scanning pages", (int)(Interlocked.Read(ref m_lngPagesScanned) * 80 / lngPageCount));
                    }
                    objDoneEvent.Close();
                }
                // Sorting starts only after every thread has set its event, so no thread is still
                // adding pages.
                EdbEngine.SortAllKeysArrayLists(EdbEngine.m_hshLeafPages);
                EdbEngine.SortAllKeysArrayLists(EdbEngine.m_hshLongValuePages);
                UpdateScanStatus("Page scan complete", 80);

                EdbTable objTableCatalog = new EdbTable();
                // The catalog is registered under object id 2 and by name before it is read. The
                // Mailbox and Folders checks below run only after this read.
                EdbTable.m_hshEDBTable[CATALOG_OBJID] = objTableCatalog;
                EdbTable.m_hshTabNameMap["MSysObjects"] = CATALOG_OBJID;
                EdbEngine.ReadTableLeafPages("MSysObjects");
                UpdateScanStatus("Catalog read complete", 85);

                if (p_blIsPublicFolder == false)
                {
                    if (EdbTable.m_hshTabNameMap.ContainsKey("Mailbox") == false)
                    {
                        throw new EdbException((uint)EdbErrorCodes.MAILBOX_TABLE_NOT_FOUND, "Could find Mailbox repository");
                    }
                    // Mailbox is read before the per-mailbox Folders tables, whose names are built
                    // from the ids in EdbMailbox.hshMailbox.
                    EdbEngine.ReadTableLeafPages("Mailbox");
                    UpdateScanStatus("Mailbox repository read complete", 90);
                    foreach (EdbMailbox objEdbMailBox in EdbMailbox.hshMailbox.Values)
                    {
                        string strFoldersTable = "Folders-" + EdbMailbox.GetFormattedId(objEdbMailBox.strMailBoxId);
                        // A mailbox without its own Folders table is skipped without error.
                        if (EdbTable.m_hshTabNameMap.ContainsKey(strFoldersTable))
                        {
                            EdbEngine.ReadTableLeafPages(strFoldersTable);
                        }
                    }
                }
                else if (EdbTable.m_hshTabNameMap.ContainsKey("Folders") == false)
                {
                    throw new EdbException((uint)EdbErrorCodes.FOLDER_TABLE_NOT_FOUND, "Could find Folder repository");
                }
                //The public store and Exchange 2003/2007 private stores keep their folders in the one table "Folders"
                if (EdbTable.m_hshTabNameMap.ContainsKey("Folders"))
                {
                    EdbEngine.ReadTableLeafPages("Folders");
                }
                UpdateScanStatus("Folder repository read complete.", 100);
                bRetVal = true;
            }
            catch (EdbException)
            {
                // EdbException passes through; any other exception is logged and the method
                // returns false.
                throw;
            }
            catch (Exception genExc)
            {
                EdbEngine.m_objLogFile.Error(genExc.Message);
                EdbEngine.m_objLogFile.Error(genExc.StackTrace);
            }
            return bRetVal;
        }
        #endregion

        #region "Private Functions"
        /// <summary>
        /// Object id of the catalog (MSysObjects): the FDP number its pages carry
        /// </summary>
        private const int CATALOG_OBJID = 2;

        /// <summary>
        /// Pages read so far by the advance scan threads
        /// </summary>
        private long m_lngPagesScanned;

        /// <summary>
        /// Raises updateScanStatus
        /// </summary>
        private void UpdateScanStatus(string p_strMessage, int p_intPercentage)
        {
            if (updateScanStatus != null)
            {
                updateScanStatus(p_strMessage, p_intPercentage);
            }
        }

        /// <summary>
        /// Advance scan thread: reads the pages of its share of the file and adds each leaf page, keyed by
        /// the key of its first record, to the pages of its FDP (long-value pages apart).
        /// </summary>
        /// <param name="p_objParam">AdvScanThreadParam of the thread</param>
        private void ScanPages(object p_objParam)
        {
            AdvScanThreadParam objParam = (AdvScanThreadParam)p_objParam;
            BinaryReader objReader = new BinaryReader(objParam.FileStream);
            byte[] btTag = new byte[4];
            Int16 i16RecOffset = 0;
            Int16 i16TagFlg = 0;
            Int16 i16RecSize = 0;
            try
            {
                B_PlusTree objTree = new B_PlusTree();
                EdbTable objTable = new EdbTable();
                for (long lngOffset = objParam.StartOffset; lngOffset < objParam.EndOffset; lngOffset += EdbFileHeader.m_intPageSize)
                {
                    // This inverts the offset in GetEdbPageInstance: offset 16384 with 8 KiB pages
                    // is page 1.
                    int intPageNo = (int)(lngOffset / EdbFileHeader.m_intPageSize) - 1;
                    try
                    {
                        EdbPage objPage = GetEdbPageInstance(objReader, intPageNo);
                        // Only new-format leaf pages outside the space tree are taken. TagMicFree
                        // above 1 means both tag 0 and tag 1 exist.
                        if ((objPage.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New | (int)EdbPageFlgs.SpaceTree))
                                == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New) && objPage.m_pgHead.TagMicFree > 1)
                        {
                            //tag 0 holds the common key prefix, tag 1 the first record
                            Array.Copy(objPage.pageBody, EdbFileHeader.m_intPgBodySize - 4, btTag, 0, 4);
                            EdbTable.ScanPageTag(ref btTag, out i16RecOffset, out i16TagFlg, out i16RecSize);
                            string strCommonKey = objTree.GetCommonPageKey(ref objPage.pageBody, i16RecOffset, i16TagFlg, i16RecSize);
                            // Tags are stored backwards from the end of the body, 4 bytes each, so
                            // tag 1 sits just before tag 0.
                            Array.Copy(objPage.pageBody, EdbFileHeader.m_intPgBodySize - 8, btTag, 0, 4);
                            EdbTable.ScanPageTag(ref btTag, out i16RecOffset, out i16TagFlg, out i16RecSize);
                            // The common key is read first because the local key is built with it;
                            // the result is parsed as a hex number.
                            IntX ixPageKey = IntX.Parse(objTable.GetLocalPageKey(ref objPage, ref i16RecOffset, ref i16TagFlg, ref i16RecSize, ref strCommonKey), 16);
                            if ((objPage.m_pgHead.Flags & (int)EdbPageFlgs.LongValue) == (int)EdbPageFlgs.LongValue)
                            {
                                EdbEngine.AddToCollection(intPageNo, objPage.m_pgHead.FDPno, ixPageKey, ref EdbEngine.m_hshLongValuePages);
                            }
                            else
                            {
                                EdbEngine.AddToCollection(intPageNo, objPage.m_pgHead.FDPno, ixPageKey, ref EdbEngine.m_hshLeafPages);
                            }
                        }
                    }
                    catch (Exception genExc)
                    {
                        // A bad page is logged and skipped, and the scan goes on with the next
                        // page.
                        EdbEngine.m_objLogFile.Error("Error reading page " + intPageNo + ": " + genExc.Message);
                    }
                    // Skipped and failed pages count towards progress too, so the count reaches
                    // lngPageCount.
                    Interlocked.Increment(ref m_lngPagesScanned);
                }
            }
            catch (Exception genExc)
            {
                EdbEngine.m_objLogFile.Error(genExc.Message);
                EdbEngine.m_objLogFile.Error(genExc.StackTrace);
            }
            finally
            {
                // Closing the reader also closes this thread's FileStream.
                objReader.Close();
                // The event is set in finally, so the waiting loop is released even when the
                // thread fails.
                objParam.DoneEvent.Set();
            }
        }
        #endregion
    }
}
