namespace PrinoVex.Recovery.EDB.Controls
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using PrinoVex.Recovery.Edb;

    public partial class OutlookView
    {
        /// <summary>
        /// Builds folderTree from what the scan filled: a root node, then a node per mailbox with its folders,
        /// or the public folders when the store is public. Every node below the root carries its TagProperties.
        /// </summary>
        private void populateTree()
        {
            // The tree is rebuilt from scratch, so every node is new and none keeps a check state
            // from an earlier build.
            folderTree.Nodes.Clear();
            rootNode = new TreeNode(Path.GetFileName(edbPath), (int)TreeImageTag.ROOT, (int)TreeImageTag.ROOT);
            folderTree.Nodes.Add(rootNode);

            if (IsPublicStore)
            {
                // This seeds the single "Public Folder" key. folderTree_AfterCheck treats a table
                // holding only this key as the sign of a public store.
                m_hshMailboxFolders["Public Folder"] = new List<string>();
                EDBPublicFolder objPublicFolder = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
                if (objPublicFolder != null)
                {
                    AddFolderNodes(rootNode, objPublicFolder.alistSubFolderIds, objPublicFolder.PublicFolders, objPublicFolder.strPublicFolderId, "Public Folder");
                }
            }
            else
            {
                foreach (EdbMailbox objMailbox in EdbMailbox.hshMailbox.Values)
                {
                    string strMailboxName = GetMailboxNodeText(objMailbox);

                    TreeNode objMailboxNode = new TreeNode(strMailboxName, (int)TreeImageTag.MAILBOX, (int)TreeImageTag.MAILBOX);
                    // The mailbox node carries its first top folder's id, or "" when it has none,
                    // so selecting the mailbox itself loads that folder.
                    objMailboxNode.Tag = NewTagProperties(objMailbox.alistSubFolderIds.Count > 0 ? objMailbox.alistSubFolderIds[0].ToString() : "", objMailbox.strMailBoxId, strMailboxName);
                    rootNode.Nodes.Add(objMailboxNode);

                    // the mailbox's top folders (Top of Information Store) are shown as the mailbox node itself
                    foreach (object objTopFolderId in objMailbox.alistSubFolderIds)
                    {
                        EdbFolder objTopFolder = (EdbFolder)objMailbox.MailBoxFolders[objTopFolderId];
                        if (objTopFolder != null)
                        {
                            AddFolderNodes(objMailboxNode, objTopFolder.alistSubFolderIds, objMailbox.MailBoxFolders, objMailbox.strMailBoxId, strMailboxName);
                        }
                    }
                }
            }
            rootNode.Expand();
        }

        /// <summary>
        /// The mailbox's name as its node shows it (cleaned as CheckAllFolders does); m_hshMailboxFolders is keyed by it.
        /// </summary>
        internal static string GetMailboxNodeText(EdbMailbox p_objMailbox)
        {
            string strMailboxName = p_objMailbox.strMailBoxName;
            // Only names that start with "Mailbox" lose "Mailbox - ", but NUL characters are
            // dropped from every name. For example, "Mailbox - Sales\0" gives "Sales".
            if (strMailboxName.StartsWith("Mailbox"))
            {
                strMailboxName = strMailboxName.Replace("Mailbox - ", "");
            }
            return strMailboxName.Replace("\0", "");
        }

        /// <summary>
        /// Adds a node for each folder of the list, and below it the nodes of its subfolders.
        /// </summary>
        private void AddFolderNodes(TreeNode p_objParentNode, ArrayList p_alistFolderIds, Hashtable p_hshFolders, string p_strMailboxId, string p_strMailboxName)
        {
            foreach (object objFolderId in p_alistFolderIds)
            {
                // A listed id with no entry in the table is skipped, together with everything
                // below it.
                EdbFolder objFolder = (EdbFolder)p_hshFolders[objFolderId];
                if (objFolder == null)
                {
                    continue;
                }
                int intImageIndex = getEDBFolderImageIndex(objFolder);
                TreeNode objNode = new TreeNode(objFolder.strFolderName, intImageIndex, intImageIndex);
                objNode.Tag = NewTagProperties(objFolderId.ToString(), p_strMailboxId, p_strMailboxName);
                p_objParentNode.Nodes.Add(objNode);
                // This assumes the folder ids form a tree. The recursion depth equals the folder
                // nesting depth.
                AddFolderNodes(objNode, objFolder.alistSubFolderIds, p_hshFolders, p_strMailboxId, p_strMailboxName);
            }
        }

        private static TagProperties NewTagProperties(string p_strFolderId, string p_strMailboxId, string p_strMailboxName)
        {
            TagProperties objTagProperties = new TagProperties();
            objTagProperties.folderID = p_strFolderId;
            objTagProperties.MailboxID = p_strMailboxId;
            objTagProperties.MailboxName = p_strMailboxName;
            return objTagProperties;
        }
    }
}
