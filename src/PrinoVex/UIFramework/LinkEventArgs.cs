/*
 * Wraps a link label's click arguments so they can travel through an EventArgs-based event.
 */
using System;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    public class LinkEventArgs : EventArgs
    {
        public LinkLabelLinkClickedEventArgs LinkArgs;

        public LinkEventArgs(LinkLabelLinkClickedEventArgs e)
        {
            LinkArgs = e;
        }
    }
}
