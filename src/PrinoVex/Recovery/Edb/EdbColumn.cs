using System;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds column information for a table
    /// </summary>
    internal class EdbColumn
    {
        /// <summary>
        /// Column name
        /// </summary>
        internal string m_strColName;
        /// <summary>
        /// Flag indication whether column is tagged
        /// </summary>
        internal bool m_blIsTagged;
        /// <summary>
        /// Flag indication whether column is variable
        /// </summary>
        internal bool m_blIsVariable;
        /// <summary>
        /// Default value
        /// </summary>
        internal string m_strDefault;
        /// <summary>
        /// Column Type
        /// </summary>
        internal string m_strColType;
        /// <summary>
        /// Column type id
        /// </summary>
        internal int m_intTypeId;
        /// <summary>
        /// Order number
        /// </summary>
        internal int m_i32ColOrder;
        /// <summary>
        /// Starting offset
        /// </summary>
        internal int m_i32RecordOffset;
        /// <summary>
        /// Flag for locale 
        /// </summary>
        internal int m_intLocale;
        /// <summary>
        /// Length of field
        /// </summary>
        internal int m_i32Length;
        /// <summary>
        /// Flag
        /// </summary>
        internal int m_i32Flag;

        /// <summary>
        /// Constructor to initalize EdbColumn
        /// </summary>
        internal EdbColumn()
        {
            // Only the numeric fields and the two flags get values here. m_strColName,
            // m_strDefault and m_strColType stay null and m_intTypeId stays zero until something
            // fills them, so code that reads a column must allow for a null name or type.
            m_i32ColOrder = 0;
            m_i32RecordOffset = 0;
            m_i32Length = 0;
            m_i32Flag = 0;
            m_intLocale = 0;
            m_blIsTagged = false;
            m_blIsVariable = false;
        }
    }
}
