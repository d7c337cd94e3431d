using System;
using System.IO;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds a page in ESE database.
    /// </summary>
    internal struct EdbPage
    {
        /// <summary>
        /// Holds Page Header
        /// </summary>
        internal Header m_pgHead;
        /// <summary>
        /// Holds page body
        /// </summary>
        internal byte[] pageBody;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="intBodySize">Size of the body</param>
        internal EdbPage(int intBodySize)
        {
            // The body length comes from the caller. Zero gives an empty body, and a negative size
            // throws.
            pageBody = new byte[intBodySize];
            // The header starts zeroed. The widths noted beside its fields add up to 40 bytes
            // (4+4+8+4+4+4+2+2+2+2+4).
            m_pgHead = new Header();
        }
        /// <summary>
        /// Structure holds the header of page
        /// </summary>
        internal struct Header
        {
            /// <summary>
            /// Checksum
            /// </summary>
            internal int CheckSumPriority; //0x4
            /// <summary>
            /// Page number
            /// </summary>
            internal int PageNumber;//0x4
            /// <summary>
            /// Date and time last modified
            /// </summary>
            internal long LastModified; //0x8
            /// <summary>
            /// Previous page number
            /// </summary>
            internal int PreviousPageNumber; //0x4
            /// <summary>
            /// Next page number
            /// </summary>
            internal int NextPageNumber;//0x4
            /// <summary>
            /// FDP Object ID
            /// </summary>
            internal int FDPno;//0x4
            /// <summary>
            /// Free space
            /// </summary>
            internal short FreePageSpace;//0x2
            /// <summary>
            /// Committed space
            /// </summary>
            internal short PageCommittedSpace;//0x2
            /// <summary>
            /// Max page size of freepage
            /// </summary>
            internal short MicFree;//0x2
            /// <summary>
            /// Tag of maximum size in  freepage
            /// </summary>
            internal short TagMicFree;//0x2
            /// <summary>
            /// Page flags
            /// </summary>
            internal int Flags;//0x4
        }
    }

    /// <summary>
    /// Process-wide values for the open database. They are static, so a second file read in the
    /// same process replaces the first file's values.
    /// </summary>
    internal static class EdbFileHeader
    {
        internal static uint m_ui32Checksum;
        internal static uint m_ui32Signature;
        internal static uint m_ui32FileFormatVer;
        internal static uint m_ui32FileType;
        internal static ulong m_ui64DatabaseTime;
        internal static uint m_intEdbFormat;
        internal static int m_intPageSize;
        internal static int m_intHeaderSize;
        internal static int m_intPgBodySize;
        internal static readonly int intBodySize = 456;

        /// <summary>
        /// Header for Edb
        /// </summary>
        static EdbFileHeader()
        {
            // All fields start at zero. Until m_intPageSize is assigned, the EXCHANGE2010_32K
            // checks in EdbFolder take their non-32K branch.
            m_ui32Checksum = 0x0;
            m_ui32Signature = 0x0;
            m_ui32FileFormatVer = 0x0;
            m_ui32FileType = 0x0;
            m_ui64DatabaseTime = 0x0;
            m_intEdbFormat = 0x0;
            m_intPageSize = 0x0;
            m_intHeaderSize = 0x0;
            m_intPgBodySize = 0;
        }
    }
}
