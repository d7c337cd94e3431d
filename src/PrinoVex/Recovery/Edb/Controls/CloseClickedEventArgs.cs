using System;

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// Event arguments of ExportView.ShowAlertEventHandler.
    /// </summary>
    public class CloseClickedEventArgs : EventArgs
    {
    }
}
