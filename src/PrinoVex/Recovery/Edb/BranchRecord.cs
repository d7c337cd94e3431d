/*
 * Plain data holder with two 16-bit key sizes, a key string and an Int32 child page number.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    class BranchRecord
    {
        internal UInt16 m_ui16CommonPgKeySize;
        internal UInt16 m_ui16LocalPgKeySz;
        internal string m_strLocalPgKey;
        internal Int32 m_intChildPgNo;
    }
}
