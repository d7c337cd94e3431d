/*
 * Builds mailbox records from a table of column ids to value lists read from the store, and
 * collects the user mailboxes in one static table shared by every instance. SetFields copies the
 * first value of each known column into the matching property. It then adds the mailbox to the
 * shared table under its id, unless the id is empty or the name looks like a system or SMTP entry.
 * GetFormattedId separately turns a 16-character hex id into a shorter dashed form. Both methods
 * log their exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.XPath;
using PrinoVex;
using System.Collections;

namespace PrinoVex.Recovery.Edb
{
     public class EdbMailbox
     {
        /// <summary>
        /// Shared by all instances and keyed by mailbox id; SetFields is the only writer shown
        /// here.
        /// </summary>
        static Hashtable m_hshMailbox;
        public ArrayList alistSubFolderIds;
        private Hashtable m_hshMailBoxFolder;

        private String m_strMailBoxId;
        private String m_strMailBoxName;
        private String m_strUserFullName;
        private String m_strUserLastName;
        private String m_strUserFirstName1;
        private String m_strUserFirstName2;
        private int m_intNoOfMsgs;

        static public Hashtable hshMailbox { get { return m_hshMailbox; } internal set { m_hshMailbox = value; } }
        public Hashtable MailBoxFolders { get { return m_hshMailBoxFolder; } internal set { m_hshMailBoxFolder = value; } }
        public string strMailBoxId { get { return m_strMailBoxId; } internal set { m_strMailBoxId = value; } }
        public string strMailBoxName { get { return m_strMailBoxName; } internal set { m_strMailBoxName = value; } }
        public string strUserFullName { get { return m_strUserFullName; } internal set { m_strUserFullName = value; } }
        public string strUserLastName { get { return m_strUserLastName; } internal set { m_strUserLastName = value; } }
        public string strUserFirstName1 { get { return m_strUserFirstName1; } internal set { m_strUserFirstName1 = value; } }
        public string strUserFirstName2 { get { return m_strUserFirstName2; } internal set { m_strUserFirstName2 = value; } }
        public int intMessageCount { get { return m_intNoOfMsgs; } internal set { m_intNoOfMsgs = value; } }

        /// <summary>
        /// Runs once before first use, so the shared table exists before any SetFields call adds to
        /// it.
        /// </summary>
        static EdbMailbox()
        {
            m_hshMailbox = new System.Collections.Hashtable();
        }

        /// <summary>
        /// Start every string as empty rather than null, so the Contains and StartsWith checks in
        /// SetFields still work when a column is missing from the input.
        /// </summary>
        public EdbMailbox()
        {
            strMailBoxName = "";
            strUserFullName = "";
            strUserLastName = "";
            strUserFirstName1 = "";
            strUserFirstName2 = "";
            strMailBoxId = "";
            intMessageCount = 0;
            alistSubFolderIds = new System.Collections.ArrayList();
            MailBoxFolders = new System.Collections.Hashtable();
        }

        /// <summary>
        /// Returns false when anything throws, for example an empty list (alist[0] is out of
        /// range), a count that Convert.ToInt32 rejects, or an id already in the shared table.
        /// Properties assigned before the failure keep their new values.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool status = false;
            try
            {
                ArrayList alist = new ArrayList();

                foreach (String columnId in p_dictColVal.Keys)
                {
                    // Only the first element of each list is read; a null list is skipped, and so
                    // are column ids not listed below.
                    alist = (ArrayList)p_dictColVal[columnId];

                    if (alist != null)
                    {
                        switch (columnId)
                        {
                            case "S3001":
                                this.strMailBoxName = alist[0].ToString();
                                break;

                            case "S6773":
                                this.strUserFullName = alist[0].ToString();
                                break;

                            case "S6775":
                                this.strUserLastName = alist[0].ToString();
                                break;

                            case "S6776":
                                this.strUserFirstName1 = alist[0].ToString();
                                break;

                            case "S6778":
                                this.strUserFirstName2 = alist[0].ToString();
                                break;

                            case "L3602":
                                this.intMessageCount = Convert.ToInt32(alist[0]);
                                break;

                            case "Q6764":
                                this.strMailBoxId = alist[0].ToString();
                                break;
                        }
                    }
                }

                // A mailbox with no id, or one named like a system attendant, system mailbox, SMTP
                // or "/o" entry, is kept out of the shared table.
                if ((this.strMailBoxId != "") &&
                        (!this.strMailBoxName.Contains("Mailbox - System Attendant")) &&
                        (!this.strMailBoxName.Contains("Mailbox - SystemMailbox")) &&
                        (!this.strMailBoxName.StartsWith("SMTP")) &&
                        (!this.strMailBoxName.StartsWith("Mailbox - /o")))
                {
                    // Hashtable.Add throws on a duplicate key, so a second mailbox with the same
                    // id makes SetFields return false.
                    EdbMailbox.hshMailbox.Add(this.strMailBoxId, this);
                }
                // True means the columns were read; it is set whether or not the mailbox was added
                // to the table.
                status = true;
            }
            catch (Exception exp)
            {
                EdbEngine.m_objLogFile.Error(exp.Message);
                EdbEngine.m_objLogFile.Error(exp.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Returns an empty string when the id is not 16 characters or is not valid hex, because
        /// the catch below logs and swallows the error.
        /// </summary>
        internal static string GetFormattedId(string p_strId)
        {
            string strFormattedId = "";
            string strLeft = "", strRight = "", strRightPart = "";
            try
            {
                if (p_strId.Length == 16)
                {
                    strLeft = p_strId.Substring(0, 2);

                    strRight = p_strId.Substring(2, 2);

                    // Swaps the first two bytes. For "1a2b000000000001", strRight becomes "2b1a"
                    // and the result is "2b1a-1".
                    strRight = strRight + strLeft;

                    // Parsing then printing with "X" drops leading zeros and gives uppercase
                    // digits: "000000000001" becomes "1".
                    ulong iParsedHex = ulong.Parse(p_strId.Substring(4, p_strId.Length - 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                    EdbEngine.m_objLogFile.Error("stage 1");
                    strRightPart = iParsedHex.ToString("X");

                    iParsedHex = ulong.Parse(strRight, System.Globalization.NumberStyles.AllowHexSpecifier);
                    EdbEngine.m_objLogFile.Error("stage 2");
                    strLeft = iParsedHex.ToString("X");

                    // Only the swapped prefix is lowercased; the part after the dash stays
                    // uppercase.
                    strLeft = strLeft.ToLower();

                    strFormattedId = strLeft + "-" + strRightPart;

                    EdbEngine.m_objLogFile.Error("Final " + strFormattedId);
                }
                else
                {
                    throw new EdbException(EdbError.FOLDER_ID_INVALID, "Folder ID string length size not 16.");
                }
            }
            catch (Exception exp)
            {
                EdbEngine.m_objLogFile.Error(exp.Message);
                EdbEngine.m_objLogFile.Error(exp.StackTrace);
            }
            return strFormattedId;
        }
     }
}
