#region===Using Directives===
using System;
using System.Windows.Forms;

using log4net;
using PrinoVex.Gadgets;
using PrinoVex.UIFramework;
#endregion

namespace PrinoVex.Recovery.EDB.Presentation
{
    public partial class Frmain : Form
    {
        public static ILog m_objLogFile = LogManager.GetLogger("EDB Converter");

        public Frmain()
        {
            InitializeComponent();
            ConfigurationManager.ReadConfigFile();
            Text = ConfigurationManager.Title;

            quickLinks.HeaderText = "Quick Links";
            quickLinks.FirstLink = "Buy " + ConfigurationManager.Title;
            quickLinks.FirstLinkText = "Visit " + ConfigurationManager.Website;
            quickLinks.SecondLink = "Online Support";
            quickLinks.SecondLinkText = ConfigurationManager.OnlineSupportSite;
            quickLinks.RaiseProductLink += delegate { Util.LaunchWebsite(ConfigurationManager.BuyOnlineSite); };
            quickLinks.RaiseHelp += delegate { Util.LaunchWebsite(ConfigurationManager.OnlineSupportSite); };
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            if (sender == menuExit)
                Close();
            else if (sender == menuAbout)
                Util.ShowAlert(ConfigurationManager.Company_Name, ConfigurationManager.Title,
                    ConfigurationManager.Title + " " + ConfigurationManager.AppVersion + "\r\n" +
                    ConfigurationManager.CompanyName + "\r\n" + ConfigurationManager.Website, Choice.OK, IconType.INFORMATION);
            else if (sender == menuBuy)
                Util.LaunchWebsite(ConfigurationManager.BuyOnlineSite);
            else if (sender == menuSupport)
                Util.LaunchWebsite(ConfigurationManager.OnlineSupportSite);
            else if (sender == menuVisitWebsite)
                Util.LaunchWebsite(ConfigurationManager.Website);
        }
    }
}
