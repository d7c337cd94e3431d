namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Tagged column entry of a database record.
    /// </summary>
    internal class EdbTaggedColumn
    {
        /// <summary>
        /// constructor 
        /// </summary>
        internal EdbTaggedColumn()
        {
            // All fields start at zero, so an unfilled entry looks the same as tag 0 at offset 0.
            this.m_ui16TagID = 0;
            this.m_ui16Offset = 0;
            this.m_intTagFlagId = 0;
            // A new entry reports no tag flag.
            this.m_blTagFlgPresent = false;

        }
        /// <summary>
        /// Tag ID
        /// </summary>
        internal ushort m_ui16TagID;
        /// <summary>
        /// Offset
        /// </summary>
        internal ushort m_ui16Offset;
        /// <summary>
        /// true if any tag flag is present else false
        /// </summary>
        internal bool m_blTagFlgPresent;
        /// <summary>
        /// Tag flag id
        /// </summary>
        internal int m_intTagFlagId;


    }
}
