/*
 * Helpers that show a message box from the app's choice and icon enums, and open a URL.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace PrinoVex.Gadgets
{
    public static class Util
    {
        public static DialogResult ShowAlert(string p_strTitle, string p_strProduct, string p_strMessage, Choice p_choice, IconType p_icon)
        {
            MessageBoxButtons buttons = p_choice == Choice.YESNO ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            MessageBoxIcon icon = MessageBoxIcon.Information;
            switch (p_icon)
            {
                case IconType.ERROR: icon = MessageBoxIcon.Error; break;
                case IconType.WARNING: icon = MessageBoxIcon.Warning; break;
                case IconType.QUESTION: icon = MessageBoxIcon.Question; break;
            }
            // The caption joins title and product with a space and then trims, so an empty title
            // leaves just the product name; any icon value other than error, warning or question
            // shows as information.
            return MessageBox.Show(p_strMessage, (p_strTitle + " " + p_strProduct).Trim(), buttons, icon);
        }

        public static void LaunchWebsite(string url)
        {
            try
            {
                // On Unix the URL is passed quoted to xdg-open; any exception from starting the
                // process is caught and dropped, so the caller gets no result either way.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
                else
                    Process.Start(url);
            }
            catch (Exception)
            {
            }
        }
    }
}
