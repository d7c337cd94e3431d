/*
 * Starts the Windows Forms application, then shows an alert if another process with the same name
 * is running, or else runs Frmain as the main form; exceptions from startup or the message loop
 * are logged.
 */
#region===Using Directives===
using System;
using System.Windows.Forms;
using System.Diagnostics;

using log4net;
using log4net.Config;
using PrinoVex.Gadgets;
using PrinoVex.UIFramework;
#endregion

namespace PrinoVex.Recovery.EDB.Presentation
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                if (CheckIfAppRunning())
                    Util.ShowAlert(Settings.GetSettingValue("BrandName"), Message.PRODUCT_NAME, Message.ANOTHER_APP_RUNNING, Choice.OK, IconType.INFORMATION);
                else
                    Application.Run(new Frmain());

            }
            catch (Exception ex)
            {
                Frmain.m_objLogFile.Error(ex.Message);
                Frmain.m_objLogFile.Error(ex.StackTrace);
            }
        }

        private static bool CheckIfAppRunning()
        {
            try
            {
                string name = Process.GetCurrentProcess().ProcessName;

                Process[] p = Process.GetProcessesByName(name);

                // The list includes the current process, so a second running copy gives a length
                // of 2 and returns true.
                if (p.Length > 1)
                    return true;

                return false;


            }
            catch
            {
                // If the processes cannot be listed, startup goes ahead as if no other copy were
                // running.
                return false;
            }
        }
    }
}
