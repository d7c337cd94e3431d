namespace PrinoVex.UIFramework
{
    partial class QuickLinks
    {
        private void InitializeComponent()
        {
            this.linkPanel = new PrinoVex.UIFramework.MessagePanel();
            this.firstLink = new System.Windows.Forms.LinkLabel();
            this.firstLinkText = new System.Windows.Forms.Label();
            this.helpLink = new System.Windows.Forms.LinkLabel();
            this.helpText = new System.Windows.Forms.Label();
            this.linkLabelKnowledgeBase = new System.Windows.Forms.LinkLabel();
            this.KnowledgeBaseText = new System.Windows.Forms.Label();
            this.reportIssue = new System.Windows.Forms.LinkLabel();
            this.reportIssueText = new System.Windows.Forms.Label();
            this.onlineSupport = new System.Windows.Forms.LinkLabel();
            this.OnlineSupportText = new System.Windows.Forms.Label();
            this.linkPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // link labels and their texts, one pair under the other
            // 
            System.Windows.Forms.Control[] pairs = { this.firstLink, this.firstLinkText, this.helpLink, this.helpText,
                this.linkLabelKnowledgeBase, this.KnowledgeBaseText, this.reportIssue, this.reportIssueText,
                this.onlineSupport, this.OnlineSupportText };
            string[] names = { "firstLink", "firstLinkText", "helpLink", "helpText", "linkLabelKnowledgeBase",
                "KnowledgeBaseText", "reportIssue", "reportIssueText", "onlineSupport", "OnlineSupportText" };
            for (int i = 0; i < pairs.Length; i++)
            {
                pairs[i].Name = names[i];
                pairs[i].AutoSize = true;
                pairs[i].Location = new System.Drawing.Point(i % 2 == 0 ? 12 : 24, 32 + (i / 2) * 56 + (i % 2) * 20);
                pairs[i].TabIndex = i;
                this.linkPanel.Controls.Add(pairs[i]);
            }
            this.firstLink.Text = "Buy Online";
            this.helpLink.Text = "Help";
            this.linkLabelKnowledgeBase.Text = "Knowledge Base";
            this.reportIssue.Text = "Report an Issue";
            this.onlineSupport.Text = "Online Support";
            this.firstLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.firstLink_LinkClicked);
            this.helpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLink_LinkClicked);
            this.linkLabelKnowledgeBase.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelKnowledgeBase_LinkClicked);
            this.reportIssue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.reportIssue_LinkClicked);
            this.onlineSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onlineSupport_LinkClicked);
            // 
            // linkPanel
            // 
            this.linkPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkPanel.HeaderText = "Quick Links";
            this.linkPanel.Name = "linkPanel";
            this.linkPanel.Load += new System.EventHandler(this.linkPanel_Load);
            // 
            // QuickLinks
            // 
            this.Controls.Add(this.linkPanel);
            this.Name = "QuickLinks";
            this.Size = new System.Drawing.Size(260, 320);
            this.linkPanel.ResumeLayout(false);
            this.linkPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
