/*
 * Event data for progress reports: a percentage and a status text, both set by the constructor and
 * writable afterwards, with no range enforced on the percentage.
 */
using System;

namespace PrinoVex.UIFramework
{
    public class StatusEventArgs : EventArgs
    {
        int m_iStatusPercent;
        String m_strStatus;

        public String StrStatus
        {
            get { return m_strStatus; }
            set { m_strStatus = value; }
        }

        public int StatusPercent
        {
            get { return m_iStatusPercent; }
            set { m_iStatusPercent = value; }
        }
        public StatusEventArgs(int p_iPercent,String p_strStatus)
        {
            m_iStatusPercent = p_iPercent;
            m_strStatus = p_strStatus;
        }
    }
}
