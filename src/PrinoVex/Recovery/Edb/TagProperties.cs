using System;

namespace PrinoVex.Recovery.EDB
{
    /// <summary>
    /// Object to manage the properties for Mailbox and Folder entries.
    /// </summary>
    public class TagProperties
    {

        /// <summary>
        /// Folder ID of the folder.
        /// </summary>
        public string folderID;

        /// <summary>
        /// Name of the mailbox.
        /// </summary>
        public string MailboxName;

        /// <summary>
        /// Application specific unique id for managing messages and folders.
        /// </summary>
        public string MailboxID;

        /// <summary>
        /// Checked state of the entry.
        /// </summary>
        public bool Checked;
    }
}
