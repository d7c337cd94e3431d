using System.Windows.Forms;
using PrinoVex.UIFramework;

namespace PrinoVex.Recovery.EDB.Presentation
{
    partial class Frmain
    {
        private MenuStrip mainMenu;
        private ToolStripMenuItem menuFile, menuHelp;
        private ToolStripMenuItem menuOpen, menuClose, menuSavePst, menuExportExchange, menuExit;
        private ToolStripMenuItem menuAbout, menuBuy, menuSupport, menuVisitWebsite;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private ToolStripProgressBar progressBar;
        private Panel contentPanel;
        private QuickLinks quickLinks;

        private ToolStripMenuItem NewMenuItem(string text, Images.MenuImageIndex image)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, Images.MenuImages.Images[(int)image]);
            item.Click += new System.EventHandler(MenuItem_Click);
            return item;
        }

        private void InitializeComponent()
        {
            this.menuOpen = NewMenuItem("&Open EDB File...", Images.MenuImageIndex.Open);
            this.menuClose = NewMenuItem("&Close EDB File", Images.MenuImageIndex.Close);
            this.menuSavePst = NewMenuItem("&Save PST...", Images.MenuImageIndex.SavePST);
            this.menuExportExchange = NewMenuItem("Export to &Exchange Server...", Images.MenuImageIndex.Save);
            this.menuExit = NewMenuItem("E&xit", Images.MenuImageIndex.Exit);
            this.menuAbout = NewMenuItem("&About", Images.MenuImageIndex.About);
            this.menuBuy = NewMenuItem("&Buy Online", Images.MenuImageIndex.Buy);
            this.menuSupport = NewMenuItem("&Support", Images.MenuImageIndex.Support);
            this.menuVisitWebsite = NewMenuItem("&Visit Website", Images.MenuImageIndex.VisitWebsite);
            this.menuClose.Enabled = false;
            this.menuSavePst.Enabled = false;
            this.menuExportExchange.Enabled = false;
            this.menuFile = new ToolStripMenuItem("&File", null, this.menuOpen, this.menuClose, this.menuSavePst, this.menuExportExchange, new ToolStripSeparator(), this.menuExit);
            this.menuHelp = new ToolStripMenuItem("&Help", null, this.menuAbout, this.menuBuy, this.menuSupport, this.menuVisitWebsite);
            this.mainMenu = new MenuStrip();
            this.mainMenu.Items.AddRange(new ToolStripItem[] { this.menuFile, this.menuHelp });
            this.statusLabel = new ToolStripStatusLabel();
            this.statusLabel.Spring = true;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.progressBar = new ToolStripProgressBar();
            this.statusStrip = new StatusStrip();
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.statusLabel, this.progressBar });
            this.quickLinks = new QuickLinks();
            this.quickLinks.Dock = DockStyle.Fill;
            this.contentPanel = new Panel();
            this.contentPanel.Dock = DockStyle.Fill;
            this.contentPanel.Controls.Add(this.quickLinks);

            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.mainMenu);
            this.MainMenuStrip = this.mainMenu;
            this.Name = "Frmain";
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
