/*
 * Event data whose public flag asks an export to stop, and the constructor sets that flag to true.
 */
using System;

namespace PrinoVex.UIFramework
{
    public class CancelExportEventArgs : EventArgs
    {
        public bool m_bStopExport;
        public CancelExportEventArgs()
        { 
            m_bStopExport = true;
        }
    }
}
