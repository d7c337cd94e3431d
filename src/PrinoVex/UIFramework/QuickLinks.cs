/*
 * A user control that shows a header and five link/description pairs, folding long strings onto
 * two lines before they reach the labels. Each string property stores the raw value in a private
 * field, which its getter returns, and writes a display copy to one label. When the text is longer
 * than the threshold set in the constructor, that copy gets a line break at the first space at or
 * after index 50. Clicks on the first two links are forwarded to subscribers through the
 * RaiseProductLink and RaiseHelp events, and the other three open fixed web addresses.
 */
using System;
using System.Windows.Forms;

using PrinoVex.Gadgets;  

namespace PrinoVex.UIFramework
{
    public partial class QuickLinks : UserControl
    {
        /// <summary>
        /// Both events use this signature; the sender is the control itself and the args are built
        /// from the original link-click args.
        /// </summary>
        public delegate void CallBackHandler(object sender, LinkEventArgs e);
        public event CallBackHandler RaiseHelp;
        public event CallBackHandler RaiseProductLink;

        public QuickLinks()
        {
            InitializeComponent();

            // Threshold for wrapping: setters split only text longer than 58 characters
            // (SecondLinkText also splits at exactly 58), and because the search for a space
            // starts at 50, the break always lands at index 50 or later.
            m_iMinLength = 58;
        }

        public string FirstLink
        {
            get { return firstlink; }
            set
            {
                // Wrapping rule shared by every link and text setter below: a 60-character value
                // whose first space at or after 50 is at index 53 shows as characters 0-52, a
                // CRLF, then the 6 characters after the space, and the space itself is dropped;
                // only one break is added, so very long text keeps a long second line.
                if (value != null && value.Length > m_iMinLength)
                {
                    // Starting the search at 50 keeps the first line at least 50 characters long;
                    // if no space follows, the text is shown unwrapped.
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        firstLink.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        firstLink.Text = value;
                }
                else if (value != null)
                    firstLink.Text = value;
                // The field always takes the raw value, even null, while a null leaves the label
                // showing its previous text, so the getter can return null while the label is not
                // empty.
                firstlink= value;
            }
        }
        public string FirstLinkText
        {
            get { return firstlinktext; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        firstLinkText.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        firstLinkText.Text = value;
                }
                else if (value != null)
                    firstLinkText.Text = value;

                firstlinktext =  value;
            }
        }
        public string SecondLink
        {
            get { return secondlink; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        helpLink.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        helpLink.Text = value;
                }
                else if (value != null)
                    helpLink.Text = value;

                secondlink = value;
            }
        }
        public string SecondLinkText
        {
            get { return secondlinktext; }
            set
            {
                // Uses >= instead of >, so a 58-character value also goes through the space
                // search, while the other setters need 59 or more characters.
                if (value != null && value.Length >= m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        helpText.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        helpText.Text = value;
                }
                else if (value != null)
                    helpText.Text = value;
                secondlinktext = value;
            }
        }
        /// <summary>
        /// The stored value sets only the displayed text; linkLabelKnowledgeBase_LinkClicked opens
        /// a fixed address and does not read this value.
        /// </summary>
        public string ThirdLink
        {
            get { return thirdlink; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        linkLabelKnowledgeBase.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        linkLabelKnowledgeBase.Text = value;
                }
                else if (value != null)
                    linkLabelKnowledgeBase.Text = value;
                thirdlink = value;
            }
        }
        public string ThirdLinkText
        {
            get { return thirdlinktext; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        KnowledgeBaseText.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        KnowledgeBaseText.Text = value;
                }
                else if (value != null)
                    KnowledgeBaseText.Text = value;
                thirdlinktext = value;
            }
        }
        public string FourthLink
        {
            get { return fourthlink; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        reportIssue.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        reportIssue.Text = value;
                }
                else if (value != null)
                    reportIssue.Text = value;
                fourthlink = value;
            }
        }
        public string FourthLinkText
        {
            get { return fourthlinktext; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        reportIssueText.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        reportIssueText.Text = value;
                }
                else if (value != null)
                    reportIssueText.Text = value;
                fourthlinktext = value;
            }
        }
        public string FifthLink
        {
            get { return fifthlink; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        onlineSupport.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        onlineSupport.Text = value;
                }
                else if (value != null)
                    onlineSupport.Text = value;
                fifthlink= value;
            }
        }
        public string FifthLinkText
        {
            get { return fifthlinktext; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        OnlineSupportText.Text = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        OnlineSupportText.Text = value;
                }
                else if (value != null)
                    OnlineSupportText.Text = value;
                fifthlinktext = value;
            }
        }

        /// <summary>
        /// Same wrap rule as the link setters, but the display copy goes to the MessagePanel's
        /// HeaderText instead of a label.
        /// </summary>
        public string HeaderText
        {
            get { return headertext; }
            set
            {
                if (value != null && value.Length > m_iMinLength)
                {
                    int iSpaceIndex = value.IndexOf(' ', 50);
                    if (iSpaceIndex != -1)
                        linkPanel.HeaderText = value.Substring(0, iSpaceIndex) + "\r\n" + value.Substring(iSpaceIndex + 1, value.Length - 1 - iSpaceIndex);
                    else
                        linkPanel.HeaderText = value;
                }
                else if (value != null)
                    linkPanel.HeaderText = value;

                headertext = value;
            }
        }

        /// <summary>
        /// Write-only alternative to FirstLinkText that writes the same label but leaves
        /// firstlinktext untouched, so FirstLinkText's getter still returns the older value. It
        /// breaks hard at character 40 regardless of spaces: a 45-character value shows as 40
        /// characters, a CRLF, then the last 5. The value must not be null, since Length is read
        /// without a check.
        /// </summary>
        public string ProductStartLinkText
        {
            set
            {
                if (value.Length > 40)
                    firstLinkText.Text = value.Substring(0, 40) + "\r\n" + value.Substring(40, value.Length - 40);
                else
                    firstLinkText.Text = value;
            }
        }

        /// <summary>
        /// Same 40-character hard split as ProductStartLinkText, writing the label behind
        /// SecondLinkText without updating secondlinktext; the value must not be null.
        /// </summary>
        public string HelpLinkText
        {
            set
            {
                if (value.Length > 40)
                    helpText.Text = value.Substring(0, 40) + "\r\n" + value.Substring(40, value.Length - 40);
                else
                    helpText.Text = value;
            }
        }

        private void linkPanel_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Raised only when a handler is subscribed; the null check avoids invoking an event that
        /// has no subscribers.
        /// </summary>
        private void firstLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (RaiseProductLink != null)
            {
                LinkEventArgs objLEventArgs = new LinkEventArgs(e);
                RaiseProductLink(this, objLEventArgs);
            }
        }

        /// <summary>
        /// Forwards help-link clicks the same way, through RaiseHelp.
        /// </summary>
        private void helpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (RaiseHelp != null)
            {
                LinkEventArgs objLEventArgs = new LinkEventArgs(e);
                RaiseHelp(this, objLEventArgs);
            }
        }

        /// <summary>
        /// Opens the same fixed address as linkLabelKnowledgeBase_LinkClicked; the FourthLink value
        /// is not used.
        /// </summary>
        private void reportIssue_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Util.LaunchWebsite("http://kb.example/");
        }

        /// <summary>
        /// Opens a fixed support address through Util.LaunchWebsite; FifthLink is not read.
        /// </summary>
        private void onlineSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Util.LaunchWebsite("http://messenger.providesupport.com/messenger/example.html");
        }

        private void linkLabelKnowledgeBase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Util.LaunchWebsite("http://kb.example/");
        }

        /// <summary>
        /// Disposes the component container only on explicit disposal, then always lets the base
        /// control release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Non Public

        /// <summary>
        /// Raw values as last assigned; wrapped text is never stored here, and each getter returns
        /// its field.
        /// </summary>
        private string firstlink= null;
        private string firstlinktext=null;
        private string secondlink=null;
        private string secondlinktext=null;
        private string thirdlink=null;
        private string thirdlinktext=null;
        private string fourthlink=null;
        private string fourthlinktext=null;
        private string fifthlink=null;
        private string fifthlinktext=null;
        private string headertext=null;

        /// <summary>
        /// Stays 0 until the constructor sets it; a setter called before then would treat any
        /// non-empty value as long, and IndexOf starting at 50 throws for strings shorter than 50.
        /// </summary>
        private int m_iMinLength;

        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private LinkLabel firstLink;
        private Label firstLinkText;
        private Label OnlineSupportText;
        private LinkLabel onlineSupport;
        private Label helpText;
        private LinkLabel helpLink;
        private Label reportIssueText;
        private LinkLabel reportIssue;
        private Label KnowledgeBaseText;
        private LinkLabel linkLabelKnowledgeBase;
        private MessagePanel linkPanel;

        #endregion

    }
}
