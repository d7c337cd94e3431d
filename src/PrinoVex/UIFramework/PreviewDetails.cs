/*
 * Holds the parts of a message shown in a preview: header strings, the body in plain, RTF and HTML
 * form, an HTML body as bytes, and a list of attachments. Every string property keeps its last
 * non-null value, so callers can assign from several sources without a null overwriting a value
 * already set.
 */
using System.Collections.Generic;

namespace PrinoVex.UIFramework
{
    public class PreviewDetails
    {
        /// <summary>
        /// One attachment entry with its name, its raw bytes, a content ID and a Hidden flag; all
        /// fields start null or false.
        /// </summary>
        public class attachmentData
        {
            public string FileName = null;
            public byte[] AsArray = null;
            public string ContentId = null;
            public bool Hidden;
        }
        private string m_strSentOn = null;
        public string SentOn
        {
            get { return m_strSentOn; }
            // A null assignment is ignored, so once set the value can be replaced but never
            // cleared back to null; every string property below follows the same rule.
            set { if (null != value) m_strSentOn = value; }
        }

        private string m_strSubject = null;
        public string Subject
        {
            get { return m_strSubject; }
            set { if (null != value) m_strSubject = value; }
        }

        private string m_strTo = null;
        public string To
        {
            get { return m_strTo; }
            set { if (null != value) m_strTo = value; }
        }

        private string m_strFrom = null;
        public string From
        {
            get { return m_strFrom; }
            set { if (null != value) m_strFrom = value; }
        }

        private string m_strCc = null;
        public string CC
        {
            get { return m_strCc; }
            set { if (null != value) m_strCc = value; }
        }

        private string m_strBody = null;
        public string Body
        {
            get { return m_strBody; }
            set { if (null != value) m_strBody = value; }
        }

        private string m_strRtfBody = null;
        public string RTFBody
        {
            get { return m_strRtfBody; }
            set { if (null != value) m_strRtfBody = value; }
        }

        private string m_strHtmlBody = null;
        public string HTMLBody
        {
            get { return m_strHtmlBody; }
            set { if (null != value) m_strHtmlBody = value; }
        }

        public byte[] m_byteArrHtmlBody;
        public List<attachmentData> Attachments = null;
        public PreviewDetails()
        {
            m_byteArrHtmlBody = null;
        }
    }
}
