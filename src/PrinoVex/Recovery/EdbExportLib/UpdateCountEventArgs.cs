/*
 * Event data carrying a mailbox name and id, a row id, six counters, and flags that mark the first
 * and last update in a series.
 */
using System;

namespace PrinoVex.Recovery.EdbExportLib
{
    /// <summary>This class is used for generating and handling events of EdbExporter class.</summary>
    public class UpdateCountEventArgs : EventArgs
    {
        #region VARIABLE DECLARATION

        private string m_strMailBox;
        /// <summary>
        /// This array is public and mutable. The constructor fills all six slots with -1, so -1
        /// rather than 0 is the unset value.
        /// </summary>
        public int[] m_iCountArray;
        public bool m_bIsFirstUpdate;
        public bool m_bIsLastUpdate;
        private string m_strRowID;
        private string m_strMailBoxId;

        #endregion

        #region PROPERTIES

        public string RowID
        {
            get
            {
                return m_strRowID;
            }

            set
            {
                m_strRowID = value;
            }
        }

        public string MailBox
        {
            get
            {
                return m_strMailBox;
            }

            set
            {
                m_strMailBox = value;
            }
        }

        public string MailBoxId
        {
            get
            {
                return m_strMailBoxId;
            }

            // Only code in this assembly can set the mailbox id; handlers elsewhere can read it
            // but not change it.
            internal set
            {
                m_strMailBoxId = value;
            }
        }
        #endregion

        #region METHODS

        public UpdateCountEventArgs()
        {
            m_iCountArray = new int[] { -1, -1, -1, -1, -1, -1 };
            // A new instance is neither first nor last until one of these public fields is set.
            m_bIsLastUpdate = false;
            m_bIsFirstUpdate = false;
        }

        #endregion
    }
}
