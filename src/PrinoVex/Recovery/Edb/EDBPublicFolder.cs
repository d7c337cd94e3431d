/*
 * Sets up a root public folder with a fixed name and an id of sixteen zero characters, plus empty
 * containers for subfolder ids and child folders. Each construction also stores the new instance
 * under key 0 in the static table hshEDBPublicFolder, replacing whatever instance was there
 * before, so the table always points at the most recently created root.
 */
using System.Collections;

namespace PrinoVex.Recovery.Edb
{
    public class EDBPublicFolder
    {
        #region Members
        /// <summary>
        /// Shared by all instances; the constructor writes the current root here under the boxed
        /// int 0.
        /// </summary>
        public static Hashtable hshEDBPublicFolder = new Hashtable();
        private string m_strPublicFolderId;
        private string m_strName;
        private Hashtable m_hshPublicFolders;
        public ArrayList alistSubFolderIds;
        #endregion

        #region Properties
        public string strPublicFolderId
        {
            get { return m_strPublicFolderId; }
            set { m_strPublicFolderId = value; }
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public Hashtable PublicFolders
        {
            get { return m_hshPublicFolders; }
            set { m_hshPublicFolders = value; }
        }
        #endregion

        #region Constructors
        public EDBPublicFolder()
        {
            Name = "Public folder";
            // The key is a boxed int, so a lookup must also use the int 0; the string "0" or the
            // folder id string would not find this entry.
            hshEDBPublicFolder[(object)0] = this;
            strPublicFolderId = "0000000000000000";
            alistSubFolderIds = new ArrayList();
            this.PublicFolders = new Hashtable();
        }
        #endregion
 
    }
}
