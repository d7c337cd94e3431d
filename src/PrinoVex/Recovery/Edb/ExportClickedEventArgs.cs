/*
 * Event arguments carrying an export-clicked flag, mailbox collections and an OutlookView
 * instance, all as public fields that senders set directly.
 */
using PrinoVex.Recovery.EDB.Controls;
using System;
using System.Collections;

namespace PrinoVex.Recovery.EDB
{
    public class ExportClickedEventArgs : EventArgs
    {
        public bool m_boolExportClicked;
        public ArrayList m_arlMailboxNames;
        public OutlookView m_objOutLookViewInstance;
        public Hashtable m_hshMailboxes;
        public ArrayList m_arlMailboxesServer;
    }
}
