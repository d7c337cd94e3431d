using System;
using PrinoVex.Recovery.Edb;
using System.IO;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// 0x6659 - Multi-fragment data
    /// </summary>
    class F6659
    {
        /// <summary>
        /// total size of the fragments
        /// </summary>
        internal UInt64 m_ui64TotalSize;

        /// <summary>
        /// number of fragments
        /// </summary>
        internal UInt64 m_ui64FragmentCnt;

        /// <summary>
        /// unknown, possibly number of fragments
        /// </summary>
        internal UInt64 m_ui64Unknown;

        /// <summary>
        /// Fragment information
        /// </summary>
        internal F6659Fragment[] strtFragment;

        /// <summary>
        /// Get the fragment details and fill up the structure.
        /// </summary>
        /// <param name="p_btFragmentData">fragment data byte array</param>
        /// <returns>status : Success or Error</returns>
        private bool GetFragments(ref byte[] p_btFragmentData)
        {
            bool p_boolSuccess = false;
            BinaryReader binRdr = null;

            try
            {
                // Layout is three 8-byte header values, then 24 bytes per fragment. For example, 2
                // fragments need 24 + 2 * 24 = 72 bytes.
                binRdr = new BinaryReader(new MemoryStream(p_btFragmentData));
                //6659 - 8byte len
                //fragments cnt - 8byte len
                //unknown - 8byte len
                m_ui64TotalSize = binRdr.ReadUInt64();
                m_ui64FragmentCnt = binRdr.ReadUInt64();
                m_ui64Unknown = binRdr.ReadUInt64();
                strtFragment = new F6659Fragment[m_ui64FragmentCnt];
                for (int i = 0; i < (int)m_ui64FragmentCnt; i++)
                {
                    strtFragment[i].ui64FragmentSize = binRdr.ReadUInt64();
                    strtFragment[i].ui64FragmentOffset = binRdr.ReadUInt64();
                    // The last 8 bytes of each 24-byte entry are not kept. Skipping them keeps the
                    // reader aligned on the next entry.
                    binRdr.BaseStream.Seek(8, SeekOrigin.Current);
                }
                // Reached only if every entry was read. Short input throws EndOfStreamException,
                // which is logged and gives false, but fields already read keep their values.
                p_boolSuccess = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Closing the reader also closes the MemoryStream under it.
                if (binRdr != null)
                    binRdr.Close();
            }
            return p_boolSuccess;
        }

        /// <summary>
        /// Parse multi fragment data
        /// </summary>
        /// <param name="p_strFragmentPointer">Fragment byte array as string</param>
        /// <returns>status: success or failure</returns>
        internal bool Init(string p_strFragmentPointer)
        {
            bool p_boolSuccess = false;
            byte[] p_btFragmentData = null;

            try
            {
                p_btFragmentData = EdbHelper.HexStringToByteArray(p_strFragmentPointer);
                // Empty input returns false without touching any field.
                if (p_btFragmentData.Length != 0)
                {
                    p_boolSuccess = GetFragments(ref p_btFragmentData);
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return p_boolSuccess;
        }
    }

    /// <summary>
    /// Same layout and parsing as F6659, and it reuses F6659Fragment for its entries.
    /// </summary>
    class F3701
    {
        /// <summary>
        /// total size of the fragments
        /// </summary>
        internal UInt64 m_ui64TotalSize;

        /// <summary>
        /// number of fragments
        /// </summary>
        internal UInt64 m_ui64FragmentCnt;

        /// <summary>
        /// unknown, possibly number of fragments
        /// </summary>
        internal UInt64 m_ui64Unknown;

        /// <summary>
        /// Fragment information
        /// </summary>
        internal F6659Fragment[] strtFragment;

        /// <summary>
        /// Get the fragment details
        /// </summary>
        /// <param name="p_btFragmentData">bytes containing the fragment data</param>
        /// <returns>status : Success or Error</returns>
        private bool GetFragments(ref byte[] p_btFragmentData)
        {
            bool p_boolSuccess = false;
            BinaryReader binRdr = null;

            try
            {
                binRdr = new BinaryReader(new MemoryStream(p_btFragmentData));
                //3701 - 8byte len
                //fragments cnt - 8byte len
                //unknown - 8byte len
                m_ui64TotalSize = binRdr.ReadUInt64();
                m_ui64FragmentCnt = binRdr.ReadUInt64();
                m_ui64Unknown = binRdr.ReadUInt64();
                strtFragment = new F6659Fragment[m_ui64FragmentCnt];
                for (int i = 0; i < (int)m_ui64FragmentCnt; i++)
                {
                    strtFragment[i].ui64FragmentSize = binRdr.ReadUInt64();
                    strtFragment[i].ui64FragmentOffset = binRdr.ReadUInt64();
                    binRdr.BaseStream.Seek(8, SeekOrigin.Current);
                }
                p_boolSuccess = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (binRdr != null)
                    binRdr.Close();
            }
            return p_boolSuccess;
        }

        /// <summary>
        /// Parse multi fragment data
        /// </summary>
        /// <param name="p_strFragmentPointer">Fragment byte array as string</param>
        /// <returns>status: success or failure</returns>
        internal bool Init(string p_strFragmentPointer)
        {
            bool p_boolSuccess = false;
            byte[] p_btFragmentData = null;

            try
            {
                p_btFragmentData = EdbHelper.HexStringToByteArray(p_strFragmentPointer);
                if (p_btFragmentData.Length != 0)
                {
                    p_boolSuccess = GetFragments(ref p_btFragmentData);
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return p_boolSuccess;
        }
    }
}
