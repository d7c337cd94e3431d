/*
 * Walks the page tree of an EDB database file, either collecting the numbers of its leaf pages or
 * finding the one leaf page for a key. A B_PlusTree opens its own read-only handle on the file
 * named by EdbEngine.m_strEdbPath and loads every page through EdbHelper.GetEdbPageInstance with
 * that handle. TraverseBTree descends from a root page, collecting child pages flagged both Leaf
 * and New, then TraverseLinkList widens that list by following the sibling links in the page
 * headers. SearchLeafPage follows one path down instead: it builds each entry's key as hex text
 * from a common prefix and a local suffix, and compares it to the search key as a big hex number.
 * Most errors are logged rather than thrown, so callers get a partial list or page 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using PrinoVex.Recovery.Edb;
using Oyster.Math;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds one reader on the database file for the object's lifetime. The traversal methods take
    /// page numbers, load those pages through that reader, and parse each page body with a separate
    /// in-memory reader.
    /// </summary>
    class B_PlusTree
    {

        /// <summary>
        /// Store reference to file as read bytes when required.
        /// </summary>
        BinaryReader            m_objEdbBinReader;
        string m_strEdbPath;
        public bool boolLeafFound;

        /// <summary>
        /// C'tor
        /// </summary>
        internal B_PlusTree()
        {
            // The path comes from the static EdbEngine.m_strEdbPath, so it must be set before
            // construction. FileMode.Open throws if the file is absent, and nothing here catches
            // that. FileShare.Read lets other readers keep the file open at the same time.
            m_objEdbBinReader = new BinaryReader(new FileStream(EdbEngine.m_strEdbPath,
                FileMode.Open, FileAccess.Read, FileShare.Read));

            boolLeafFound = false;
        }
    

        /// <summary>
        /// To travese the BTree and get all the leaf nodes using recursion
        /// </summary>
        /// <param name="p_intRootId"></param>
        /// <returns></returns>
        internal ArrayList TraverseBTree(int p_intRootId)
        {
            // This stays null only if an exception occurs before anything is assigned. Otherwise
            // the caller gets whatever leaf pages were gathered, even after a logged error.
            ArrayList p_objPgLst = null;
            try
            {
                // First collects the leaves reachable by descending from the root through branch
                // entries, in tag order.
                p_objPgLst = ReadBranchPageAdvance(p_intRootId);
                // Then extends that same list in place by following previous and next sibling
                // links. This can reach leaves that no branch entry pointed to.
                TraverseLinkList(ref p_objPgLst);
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so callers must be ready for a short or null
                // list.
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return p_objPgLst;
        }

         /// <summary>
        /// To Read Parent page of the leaf in the middle, to scan through all leaves
        /// </summary>
        /// <param name="p_intPage"></param>
        /// <returns></returns>
        private ArrayList ReadParentOfLeaf(int p_intPage)
        {
            ArrayList p_objPgLst = null;
            try
            {
                p_objPgLst = new ArrayList();
                EdbPage pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, p_intPage);
                int intAddr = 8;
                short i16RecOffset = 0;
                short i16RecSize = 0;
                short i16TagFlg = 0;
                byte[] btTag = new byte[4];
                int TagCount = 1;
                byte[] btTemp = pg.pageBody;
                Stream stmTemp = new MemoryStream(btTemp);
                BinaryReader brPageRec = new BinaryReader(stmTemp);
              
                while (TagCount < pg.m_pgHead.TagMicFree)
                {
                    brPageRec.BaseStream.Seek(EdbFileHeader.m_intPgBodySize - intAddr, SeekOrigin.Begin);
                    btTag = brPageRec.ReadBytes(4);
                    i16RecOffset = 0;
                    if (EdbTable.ScanPageTag(ref btTag, out i16RecOffset, out i16TagFlg, out i16RecSize) &&
                        i16RecOffset < EdbFileHeader.m_intPageSize && i16RecOffset > 0)
                    {
                        BranchRecord pgRecord = GetBranchPageRecord(ref btTemp, i16RecOffset, ref i16TagFlg, i16RecSize);
                        EdbPage lpg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, pgRecord.m_intChildPgNo);
                        if ((lpg.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                            == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                        {
                            p_objPgLst.Add(pgRecord.m_intChildPgNo);
                        }
                    }
                    intAddr += 4;
                    TagCount++;
                }
            }
            catch (Exception ex)
            {
            }
            return p_objPgLst;
        }


        /// <summary>
        /// To travese using Link list after reading all the leaf nodes using the b+ tree
        /// To traverse the linked list in the leaves and fill up the list
        /// </summary>
        /// <param name="p_objPgLst"></param>
        /// <returns></returns>
        internal bool TraverseLinkList(ref ArrayList p_objPgLst)
        {
            // Returns false only when an exception was logged. A null list counts as success, with
            // nothing done.
            bool p_boolSuccess = false;
            try
            {
                if (p_objPgLst != null)
                {
                    // Count is re-read on each pass, so pages appended inside the loop are visited
                    // later and have their own previous links followed.
                    for (int i = 0; i < p_objPgLst.Count; i++)
                    {
                        EdbPage pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader,(int)p_objPgLst[i]);
                        // Walks backward through PreviousPageNumber until it reaches a link of 0
                        // or a page already in the list; the Contains check stops cycles and
                        // repeats. Example: list [5], page 5 has previous 4, page 4 has previous
                        // 0, giving [5, 4].
                        while (!p_objPgLst.Contains(pg.m_pgHead.PreviousPageNumber) && pg.m_pgHead.PreviousPageNumber != 0)
                        {
                            p_objPgLst.Add(pg.m_pgHead.PreviousPageNumber);
                            pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, pg.m_pgHead.PreviousPageNumber);
                        }

                        // Forward links are followed only from the entry that is last in the list
                        // when the loop reaches it. Example: list [5], where page 5 has previous 0
                        // and next 6, page 6 has next 7, and page 7 has next 0. At i = 0 the entry
                        // is last, so the walk appends 6 and 7, giving [5, 6, 7].
                        if ((i + 1) == p_objPgLst.Count)
                        {
                            // Reloads page i because pg may point at an earlier page after the
                            // backward walk.
                            pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, (int)p_objPgLst[i]);
                            // Uses the same stop rules as the backward walk: a link of 0 ends the
                            // chain, and so does a page already listed.
                            while (!p_objPgLst.Contains(pg.m_pgHead.NextPageNumber) && pg.m_pgHead.NextPageNumber != 0)
                            {
                                p_objPgLst.Add(pg.m_pgHead.NextPageNumber);
                                pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, pg.m_pgHead.NextPageNumber);
                            }
                        }
                    }
                }
                p_boolSuccess = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return p_boolSuccess;
        }

        /// <summary>
        /// Read the entry in each leaf node and store it in an array list.
        /// </summary>
        /// <param name="p_intNodeId">Branch page number to read</param>
        /// <returns>List of leaf page numbers</returns>
        private ArrayList ReadBranchPageAdvance(int p_intNodeId)
        {
            // Each recursive call builds its own list, and the caller appends it. Page order
            // therefore follows tag order at every level.
            ArrayList p_objPgLst = null;
            
            // Starts at tag 1; tag 0 of a branch page is not read as a child pointer here.
            int p_intTagCount = 1;

            try
            {
                p_objPgLst = new ArrayList();
                //1.Read the passed page

                EdbPage pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, p_intNodeId);
                //2. scan each Tag and retrieve page recs.

                int intAddr = 8; 
                // Tags sit at the end of the page body, with tag n at m_intPgBodySize - 4*(n+1).
                // intAddr starts at 8 for tag 1 and grows by 4 per tag. Example: with body size B,
                // tag 1 is at B-8 and tag 2 at B-12.
                short i16RecOffset = 0;
                short i16RecSize = 0 ;
                short i16TagFlg = 0;
                byte[] btTag = new byte[4];
                byte[] btTemp = pg.pageBody;
                Stream stmTemp = new MemoryStream(btTemp);
                BinaryReader brPageRec = new BinaryReader(stmTemp);
                //If the node is a leaf
                if ((pg.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                            == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                {
                    // A page carrying both the Leaf and New flags is itself the result, and its
                    // tags are not read. A page with Leaf but not New goes to the else branch,
                    // where its tags are read as branch entries.
                    p_objPgLst.Add(p_intNodeId);
                }
                else
                {
                    // TagMicFree serves as the tag count, so tags 1 to TagMicFree-1 are read. When
                    // TagMicFree is 1 or less, no entry is read and an empty list is returned.
                    while (p_intTagCount < pg.m_pgHead.TagMicFree)
                    {
                        brPageRec.BaseStream.Seek(EdbFileHeader.m_intPgBodySize - intAddr, SeekOrigin.Begin);
                        btTag = brPageRec.ReadBytes(4);
                        i16RecOffset = 0;
                        // A tag is used only if ScanPageTag accepts it and its record offset lies
                        // strictly between 0 and the page size. Other tags are skipped but still
                        // advance the address.
                        if (EdbTable.ScanPageTag(ref btTag, out i16RecOffset, out i16TagFlg, out i16RecSize) &&
                            i16RecOffset < EdbFileHeader.m_intPageSize && i16RecOffset > 0)
                        {
                            // btTemp is the page body, so the record offset counts from the start
                            // of the body, not the whole page.
                            BranchRecord pgRecord = GetBranchPageRecord(ref btTemp, i16RecOffset, ref i16TagFlg, i16RecSize);
                            //3.For root or non-leaf child pages call this function again with 
                            //the child page number
                            EdbPage pgNode = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, pgRecord.m_intChildPgNo);
                            // Children flagged Root, or lacking the Leaf flag, are treated as
                            // further branch pages and descended into recursively.
                            if ((pgNode.m_pgHead.Flags & (int)EdbPageFlgs.Root) == ((int)EdbPageFlgs.Root) ||
                                (pgNode.m_pgHead.Flags & (int)EdbPageFlgs.Leaf) != ((int)EdbPageFlgs.Leaf))
                            {
                                ArrayList alpg = ReadBranchPageAdvance(pgRecord.m_intChildPgNo);
                                p_objPgLst.AddRange(alpg);
                            }
                            else
                            {
                                // A leaf child is kept only when New is also set; other leaf
                                // children are left out of the result.
                                if ((pgNode.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                                        == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                                {
                                    p_objPgLst.Add(pgRecord.m_intChildPgNo);
                                }
                            }
                        }
                        // Both counters advance whether or not the tag was usable, which keeps
                        // intAddr aligned with the tag index.
                        intAddr += 4;
                        p_intTagCount++;
                    }
                }


            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            // A failure on this page ends its loop and returns the entries gathered before it. A
            // failure inside a recursive call only shortens that child's sublist.
            return p_objPgLst;
        }
        
        /// <summary>
        /// MethodDefinition: Read Branch pages.
        /// </summary>
        /// <param name="p_intNodeId">c_intNodeId</param>
        /// <param name="p_boolisUnwind">set when the leaves have been read</param>
        /// <returns></returns>
        private ArrayList ReadBranchPage(int p_intNodeId, ref bool p_boolisUnwind)
        {
            ArrayList p_objPgLst = null;
            int p_intTagCount = 1;

            try
            {
                p_objPgLst = new ArrayList();
                //1.Read the passed page

                EdbPage pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, p_intNodeId);
                //2. scan each Tag and retrieve page recs.

                int intAddr = 8; //unsigned 32 - 4 / unsigned 16 - 2
                short i16RecOffset = 0;
                short i16RecSize = 0 , i16TagFlg = 0;
                byte[] btTag = new byte[4];
                byte[] btTemp = pg.pageBody;
                Stream stmTemp = new MemoryStream(btTemp);
                BinaryReader brPageRec = new BinaryReader(stmTemp);

                //Leaf
                if ((pg.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                        == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                {
                    p_objPgLst.Add(p_intNodeId);

                    pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, p_intNodeId);
                    while (pg.m_pgHead.NextPageNumber != 0)
                    {
                        if ((pg.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                        == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                        {
                            p_objPgLst.Add(pg.m_pgHead.NextPageNumber);
                        }
                        pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, pg.m_pgHead.NextPageNumber);
                    }
                    p_boolisUnwind = true;
                }

                else
                {
                    while (p_intTagCount < pg.m_pgHead.TagMicFree)
                    {
                        brPageRec.BaseStream.Seek(EdbFileHeader.m_intPgBodySize - intAddr, SeekOrigin.Begin);
                        btTag = brPageRec.ReadBytes(4);
                        i16RecOffset = 0;
                        if (EdbTable.ScanPageTag(ref btTag, out i16RecOffset, out i16TagFlg, out i16RecSize) &&
                            i16RecOffset < EdbFileHeader.m_intPageSize && i16RecOffset > 0)
                        {
                            BranchRecord pgRecord = GetBranchPageRecord(ref btTemp, i16RecOffset, ref i16TagFlg, i16RecSize);
                            //3.For root or non-leaf child pages call this function again with 
                            //the child page number
                            EdbPage pgNode = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, pgRecord.m_intChildPgNo);
                            if ((pgNode.m_pgHead.Flags & (int)EdbPageFlgs.Root) == ((int)EdbPageFlgs.Root) ||
                                (pgNode.m_pgHead.Flags & (int)EdbPageFlgs.Leaf) != ((int)EdbPageFlgs.Leaf))
                            {
                                ArrayList alpg = ReadBranchPage(pgRecord.m_intChildPgNo, ref p_boolisUnwind);
                                p_objPgLst.AddRange(alpg);
                                if (p_boolisUnwind)
                                    break;
                            }
                            else
                            {
                                //4. Traverse through branch page.
                                //set the p_boolisUnwind = true for stopping the recursion
                                if ((pgNode.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                                            == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                                {
                                    p_objPgLst.Add(pgRecord.m_intChildPgNo);

                                    pgNode = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, pgRecord.m_intChildPgNo);
                                    EdbEngine.m_objLogFile.Debug("Child " + pgRecord.m_intChildPgNo);

                                    while (pgNode.m_pgHead.NextPageNumber != 0)
                                    {
                                        if ((pgNode.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                                                    == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New) && !p_objPgLst.Contains(pgNode.m_pgHead.NextPageNumber))
                                        {
                                            p_objPgLst.Add(pgNode.m_pgHead.NextPageNumber);
                                        }
                                        pgNode = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, pgNode.m_pgHead.NextPageNumber);
                                    }
                                    p_boolisUnwind = true;
                                    break;
                                }
                            }
                        }
                        intAddr += 4;
                        p_intTagCount++;
                    }// end of while
                }// end of if  
            }
            catch (EdbException EdbEx)
            {
                EdbEngine.m_objLogFile.Error(EdbEx.Message + "at page : " + p_intNodeId);
                EdbEngine.m_objLogFile.Error(EdbEx.StackTrace);
            }
            catch (Exception Ex)
            {
                EdbEngine.m_objLogFile.Error("Error occurred while reading branch page : " + p_intNodeId);
                EdbEngine.m_objLogFile.Error(Ex.Message);
                EdbEngine.m_objLogFile.Error(Ex.StackTrace);
            }
            return p_objPgLst;
        }

        
        /// <summary>
        /// Retrieve the branch page record
        /// </summary>
        /// <param name="p_btPageBody">Page body</param>
        /// <param name="p_intRecOffset">Offset</param>
        /// <param name="p_i16TagFlg">Flag</param>
        /// <param name="p_i16Size">size</param>
        /// <returns>Branch record</returns>
        private BranchRecord GetBranchPageRecord(ref byte[] p_btPageBody, int p_intRecOffset, ref short p_i16TagFlg, short p_i16Size)
        {
            Stream memStrm = null;
            BinaryReader binRdr = null;
            // Fields are filled in as they are read. Any read failure throws an EdbException
            // instead, so callers never receive a half-filled record.
            BranchRecord objBranchRcrd = null;
            byte[] btKeySuffix;
            try
            {
                memStrm = new MemoryStream(p_btPageBody);
                binRdr = new System.IO.BinaryReader(memStrm);
                objBranchRcrd = new BranchRecord();

                // The offset indexes the page body array passed in, as given by the page tag.
                binRdr.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                // For the two larger page sizes checked here, the tag flag comes from the record's
                // first UInt16 instead of the value passed in. The ref parameter is overwritten,
                // so the caller sees that flag too.
                if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_32K || EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2010_16K)
                {
                    UInt16 ui16Size = binRdr.ReadUInt16();
                    p_i16TagFlg = (short)EdbTable.GetPageTagFlag(ref ui16Size);
                    // Steps back 2 bytes so the same UInt16 is read again below as the prefix-size
                    // or key-size field.
                    binRdr.BaseStream.Position = binRdr.BaseStream.Position - 2;

                }
                // With the CommonKeyPrefix flag, the record starts with a common-prefix length
                // before the local key size. Without it, the first UInt16 is the local key size
                // and m_ui16CommonPgKeySize keeps its default.
                if ((p_i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                {
                    // 0x1FFF keeps the low 13 bits, so the top 3 bits never count toward the
                    // length. Example: raw 0x8005 gives 5.
                    objBranchRcrd.m_ui16CommonPgKeySize = (UInt16)(binRdr.ReadUInt16() & 0x1FFF);
                }
                // Local key length in bytes, masked the same way; that many bytes of key follow
                // directly.
                objBranchRcrd.m_ui16LocalPgKeySz = (UInt16)(binRdr.ReadUInt16() & 0x1FFF);
                btKeySuffix = new byte[objBranchRcrd.m_ui16LocalPgKeySz];
                btKeySuffix = binRdr.ReadBytes(objBranchRcrd.m_ui16LocalPgKeySz);
                // BitConverter.ToString turns bytes into uppercase hex pairs joined by dashes, so
                // {0x0A, 0x1B} becomes "0A-1B". Removing the dashes gives "0A1B", two characters
                // per byte, which SearchLeafPage relies on when slicing the common prefix.
                objBranchRcrd.m_strLocalPgKey = BitConverter.ToString(btKeySuffix);
                objBranchRcrd.m_strLocalPgKey = objBranchRcrd.m_strLocalPgKey.Replace("-", "");
                // The child page number follows the key directly as a 4-byte integer.
                objBranchRcrd.m_intChildPgNo = binRdr.ReadInt32();
            }
            catch (Exception ex)
            {
                // Wraps any failure in an EdbException carrying JET_errRecordNotFound and the
                // record offset.
                throw new EdbException((uint)EdbErrorCodes.JET_errRecordNotFound, "Error occurred while reading branch record offset : " + p_intRecOffset + System.Environment.NewLine + "Error: " + ex.Message);
            }
            finally
            {
                // Closing the reader also closes its MemoryStream. The page body array is still
                // held by the caller.
                binRdr.Close();
            }
            return objBranchRcrd;
        }

        /// <summary>
        /// MethodDefinition: Read a page of the edb file.
        /// </summary>
        /// <param name="p_intPgNum">Page</param>
        /// <returns>Edb page instance</returns>
        private EdbPage GetEdbPageInstance(int p_intPgNum)
        {
            EdbPage objEdbPg = new EdbPage();
            try
            {
                long lngPgOffset = (p_intPgNum + 1) * EdbFileHeader.m_intPageSize;
                m_objEdbBinReader.BaseStream.Seek(lngPgOffset, SeekOrigin.Begin);
                byte[] btTemp = m_objEdbBinReader.ReadBytes(EdbFileHeader.m_intPageSize);
                GCHandle pdata = GCHandle.Alloc(btTemp, GCHandleType.Pinned);
                objEdbPg = (EdbPage)Marshal.PtrToStructure(pdata.AddrOfPinnedObject(), typeof(EdbPage));
                pdata.Free();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                m_objEdbBinReader.Close();
            }
            return objEdbPg;
        }

        /// <summary>
        /// To find the leaf page to the specfic property
        /// </summary>
        /// <param name="p_intBranchPgNo"></param>
        /// <param name="p_strSearchKey"></param>
        /// <returns></returns>
        internal int SearchLeafPage(int p_intBranchPgNo, ref string p_strSearchKey)
        {
            // Returns 0 when no entry leads to a leaf, including after a logged error.
            int leafpg = 0;
            // Unlike the collecting traversal, this search reads tag 0, because it supplies the
            // common key.
            int p_intTagCount = 0;

            try
            {
                //Get the leaf page
                EdbPage pg = EdbHelper.GetEdbPageInstance(m_objEdbBinReader, p_intBranchPgNo);
                // Starts at the offset of tag 0, m_intPgBodySize - 4, and steps back 4 bytes per
                // tag.
                int intAddr = 4; //unsigned 32 - 4 / unsigned 16 - 2
                short i16RecOffset =0;
                short i16RecSize = 0, i16TagFlg = 0;
                byte[] btTag = new byte[4];
                string cmnkey="";
                byte[] btTemp = pg.pageBody;
                Stream stmTemp = new MemoryStream(btTemp);
                BinaryReader brPageRec = new BinaryReader(stmTemp);

                EdbEngine.m_objLogFile.Debug("In Search Leaf " + pg.m_pgHead.TagMicFree);
            	//1. if the page is a leaf
                if ((pg.m_pgHead.Flags & ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                        == ((int)EdbPageFlgs.Leaf | (int)EdbPageFlgs.New))
                    	leafpg = p_intBranchPgNo;
                else
                {
                    // Reads tags 0 to TagMicFree-1 in order and stops at the first entry whose key
                    // exceeds the search key. The result therefore depends on keys ascending with
                    // the tag index.
                    while (p_intTagCount < pg.m_pgHead.TagMicFree)
                    {
                        brPageRec.BaseStream.Seek(EdbFileHeader.m_intPgBodySize - intAddr, SeekOrigin.Begin);
                        btTag = brPageRec.ReadBytes(4);
                        //getting the necessary details from the tag
                        if (EdbTable.ScanPageTag(ref btTag, out i16RecOffset, out i16TagFlg, out i16RecSize))
                       {
						// A record offset at or past the page size ends the scan of this whole
						// page, not just this tag.
						if (i16RecOffset >= EdbFileHeader.m_intPageSize)
						    break;
						//tag 0 contains the common key part among the leaves, hence the first tag is commonly used though present in non-leaf nodes.
                        BranchRecord pgRecord = null;
                        // Tag 0 contributes only the common key, and no child is followed from it.
                        // On a page flagged Root, cmnkey stays empty.
                        if (p_intTagCount == 0)
                        {

                            //4.2.Get the Common page key from the first tag.
                            //4.2.1.The logic to calculate common page key is the first tag is common in all pages. 
                            //**********FLAG SHOULD NOT BE 0X1.
                            if ((pg.m_pgHead.Flags & (int)EdbPageFlgs.Root) != ((int)EdbPageFlgs.Root))
                                cmnkey = GetCommonPageKey(ref btTemp, i16RecOffset, i16TagFlg, i16RecSize);
                        }
                        else
                        {
                            string finalkey = "";
                            // i16TagFlg is passed by ref and may be replaced by the flag read from
                            // the record for the larger page sizes. The CommonKeyPrefix test below
                            // sees that updated value.
                            pgRecord = GetBranchPageRecord(ref btTemp, i16RecOffset, ref i16TagFlg, i16RecSize);
                            //4.Traverse through branch page.

                            if (pgRecord.m_strLocalPgKey == "" && p_intTagCount == pg.m_pgHead.TagMicFree-1)
                            {
                                // An empty key on the last tag has no bound. It catches every
                                // search key not matched by an earlier entry and is followed
                                // unconditionally.
                                EdbEngine.m_objLogFile.Debug("**************Key Less entry**********");
                                // The recursion goes down one level per branch page until it
                                // reaches a page flagged Leaf and New. That page's number then
                                // passes back up through every level.
                                leafpg = SearchLeafPage(pgRecord.m_intChildPgNo, ref p_strSearchKey);
                                break;

                            }

                            //4.3.Get the local page key and append it with common page key
                            //4.3.1.Get the size of the local page key 
                            if ((i16TagFlg & (int)EdbTagFlags.CommonKeyPrefix) == (int)EdbTagFlags.CommonKeyPrefix)
                            {
                                // Takes the first m_ui16CommonPgKeySize bytes of the common key,
                                // at two hex characters per byte. Example: common key "0A1B2C"
                                // with prefix size 2 gives "0A1B", and a local key "3D" makes the
                                // full key "0A1B3D". If the prefix size is larger than the common
                                // key, Substring throws and the outer catch logs it.
                                finalkey = cmnkey.Substring(0,pgRecord.m_ui16CommonPgKeySize*2);
                            }

                                //4.3.2.Append the key with the common page key   
                            finalkey += pgRecord.m_strLocalPgKey;
                                                        
                            //5.Check whether key to be searched falls under the range of the branch page key.
                            //If yes call the same function with branch page number
                            try
                            {
                                // Descends into the first entry whose full key compares greater
                                // than the search key. A comparison failure is logged, and the
                                // scan moves on to the next tag.
                                if (IsSearchKeyGreaterThanLocalPageKey(p_strSearchKey, finalkey))
                                {
                                    leafpg = SearchLeafPage(pgRecord.m_intChildPgNo, ref p_strSearchKey);
                                    break;
                                }
                            }
                            catch (EdbException EX)
                            {
                                EdbEngine.m_objLogFile.Error(EX.m_strErrorMsg);
                                EdbEngine.m_objLogFile.Error(EX.StackTrace);
                            }
                        }
                    }//if ends
                        // Advanced for every tag, including tags that ScanPageTag rejects.
                        p_intTagCount++;
                        intAddr = intAddr + 4;
                    }//while ends
                }// else ends
            }//try ends
            catch (EdbException EdbEx)
            {
                // The error is logged with the page number, and the method returns whatever leafpg
                // held, normally 0.
                EdbEngine.m_objLogFile.Error(EdbEx.m_uintErrorCode + " : " + EdbEx.m_strErrorMsg + " Page No :" + p_intBranchPgNo);
                EdbEngine.m_objLogFile.Error(EdbEx.Message);
                EdbEngine.m_objLogFile.Error(EdbEx.StackTrace);
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return leafpg;
        }

        /// <summary>
        /// MethodDefinition: To compare the Branch key with key being searched
        /// </summary>
        /// <param name="p_strIndexKey">string p_strIndexKey</param>
        /// <param name="p_strLocalPgKey">string p_strLocalPgKey</param>
        /// <returns></returns>
        private bool IsSearchKeyGreaterThanLocalPageKey(string p_strIndexKey, string p_strLocalPgKey)
        {
            // Returns true only when the page key, read as a hex number, is strictly greater than
            // the search key; equal keys give false.
            bool p_boolisGreater = false;

            try
            {
                // Right-pads a shorter page key with '0' hex digits up to the search key's length,
                // so both compare as left-aligned byte strings. Example: search "0A1B" and page
                // key "0B" become "0B00" versus "0A1B", so the result is true.
                if (p_strLocalPgKey.Length < p_strIndexKey.Length)
                {
                    while (p_strLocalPgKey.Length != p_strIndexKey.Length)
                    {
                        p_strLocalPgKey = p_strLocalPgKey + "0";
                    }
                }

                // Oyster.Math.IntX parses hex of any length, so long keys compare without
                // overflow. A page key longer than the search key is compared unpadded, as a plain
                // number.
                Oyster.Math.IntX hval = Oyster.Math.IntX.Parse(p_strIndexKey, 16);
                Oyster.Math.IntX pval = Oyster.Math.IntX.Parse(p_strLocalPgKey, 16);

                // Equality is only logged and does not change the result.
                if (pval == hval)
                {
                    EdbEngine.m_objLogFile.Debug("Keys are equal!!");
                }

                if (pval > (hval))
                {
                    p_boolisGreater = true;
                }
                else
                {
                    p_boolisGreater = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a parse failure, is rethrown as an EdbException with
                // ERROR_COMPARING_KEYS and both keys. SearchLeafPage catches it for each tag.
                throw new EdbException((uint)EdbErrorCodes.ERROR_COMPARING_KEYS, "Error occurred while comparing keys : Idx key - " + p_strIndexKey + " Local Key - " + p_strLocalPgKey + System.Environment.NewLine + ex.Message);
            }
            return p_boolisGreater;
        }


        /// <summary>
        /// MethodDefinition: Retrieve the common page key
        /// </summary>
        /// <param name="p_btPageBody">Page body</param>
        /// <param name="p_intRecOffset">Offset</param>
        /// <param name="p_i16TagFlg">Flag</param>
        /// <param name="p_i16Size">size</param>
        /// <returns>common page key</returns>
        internal string GetCommonPageKey(ref byte[] p_btPageBody, int p_intRecOffset, short p_i16TagFlg, short p_i16Size)
        {
            Stream memStrm = null;
            BinaryReader binRdr = null;
            string p_strKey = null;
            byte[] btKeySuffix = null;

            try
            {
                memStrm = new MemoryStream(p_btPageBody);
                binRdr = new System.IO.BinaryReader(memStrm);
                // Unlike a branch record, the whole tag-0 record is taken as the key, and no
                // length fields are parsed.
                binRdr.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                btKeySuffix = new byte[p_i16Size];
                // If fewer than p_i16Size bytes remain, ReadBytes returns the shorter array, and
                // the key is simply shorter.
                btKeySuffix = binRdr.ReadBytes(p_i16Size);
                // Uses the same hex encoding as local keys, two uppercase characters per byte, so
                // prefixes sliced by byte count line up. Example: 3 bytes give a 6-character key.
                p_strKey = BitConverter.ToString(btKeySuffix);
                p_strKey = p_strKey.Replace("-", "");
            }
            catch (Exception ex)
            {
                // Any read failure becomes an EdbException with ERROR_READING_COMMON_PAGE, without
                // the inner exception's message.
                throw new EdbException((uint)EdbErrorCodes.ERROR_READING_COMMON_PAGE, "Error occurred while reading common page key.");
            }
            finally
            {
                binRdr.Close();
            }
            return p_strKey;
        }


        /// <summary>
        /// Destructor, close the edb file.
        /// </summary>
        ~B_PlusTree()
        {
            // This finalizer is where the file handle is released. With no Dispose method, the
            // file stays open until the object is finalized.
            if (m_objEdbBinReader != null)
                m_objEdbBinReader.Close();
        }

    }
}
