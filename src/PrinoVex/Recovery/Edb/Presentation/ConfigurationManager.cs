/*
 * Reads application settings by key through Settings.GetSettingValue into static fields that other
 * code reads after ReadConfigFile has run; until then the strings are null and the numbers are 0.
 * Each key is read inside its own try block, so a failing key leaves only its own field at its
 * prior value and logs the exception message with a case label, while the remaining keys are still
 * read. The three numeric settings go through int.Parse, so a missing or non-numeric value takes
 * that catch path. After all reads, ExportDirectoryName is derived from the brand name, and the
 * method reports success unless an exception escapes to the outer catch.
 */
#region===Using Directives===
using System;
using System.Windows.Forms;
using System.Diagnostics;

using log4net;
using log4net.Config;
using Microsoft.Win32;
using PrinoVex.UIFramework;
#endregion

namespace PrinoVex.Recovery.EDB.Presentation
{
    class ConfigurationManager
    {
        /// <summary>
        /// Holds the BrandName key, separate from CompanyName below, which reads the CompanyName
        /// key; only this field decides ExportDirectoryName.
        /// </summary>
        internal static string Company_Name;
        internal static string Title;
        internal static string AppVersion;
        internal static string Website;
        internal static string CompanyName;
        internal static string BuyOnlineSite;
        internal static string OnlineSupportSite;
        /// <summary>
        /// Not read from settings; set at the end of ReadConfigFile from Company_Name.
        /// </summary>
        internal static string ExportDirectoryName;
        internal static string VersionType;
        /// <summary>
        /// Stays 0 if its setting cannot be parsed on the first read.
        /// </summary>
        internal static int ThreadCount;
        internal static int ScanThreadCount;
        internal static string Charset;
        internal static string ExportMode;
        internal static int SplitLimit;

        internal static bool ReadConfigFile()
        {
            // Starts false so that only a run reaching the end of the outer try returns true.
            bool retVal = false;
            try
            {
                try
                {
                    Company_Name = Settings.GetSettingValue("BrandName");
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("case 0");
                }

                try
                {
                    Title = Settings.GetSettingValue("ProductName");
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("case 1");
                }

                try
                {
                    AppVersion = Settings.GetSettingValue("Version");
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 2");
                }

                try
                {
                    Website = Settings.GetSettingValue("Website");
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 3");
                }

                try
                {
                    CompanyName = Settings.GetSettingValue("CompanyName");
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 4");
                }

                try
                {
                    OnlineSupportSite = Settings.GetSettingValue("OnlineSupport");
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 5");
                }

                try
                {
                    BuyOnlineSite = Settings.GetSettingValue("BuyOnline");

                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 6");
                }

                try
                {
                    Charset = Settings.GetSettingValue("Charset");
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 7");
                }

                try
                {
                    // int.Parse turns "8" into 8; a value such as "eight" or a null result throws,
                    // the catch runs, and ThreadCount keeps its earlier value.
                    ThreadCount = int.Parse(Settings.GetSettingValue("ThreadCount"));

                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 8");
                    // The setting is read again here for the log; if this read throws, control
                    // leaves to the outer catch, the later keys are skipped and the method returns
                    // false.
                    Frmain.m_objLogFile.Debug("Count " + Settings.GetSettingValue("ThreadCount"));

                }

                
                try
                {
                    ScanThreadCount = int.Parse(Settings.GetSettingValue("ScanThreadCount"));
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 8");
                    Frmain.m_objLogFile.Debug("Count " + Settings.GetSettingValue("ThreadCount"));

                }
                

                try
                {
                    ExportMode = Settings.GetSettingValue("ExportMode");
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 9");
                    // ExportMode still holds its value from before this call, since the failed
                    // assignment never happened.
                    Frmain.m_objLogFile.Debug("ExportMode " + ExportMode);

                }

                try
                {
                    SplitLimit = int.Parse(Settings.GetSettingValue("SplitLimit"));
                }
                catch (Exception ex)
                {
                    Frmain.m_objLogFile.Debug(ex.Message);
                    Frmain.m_objLogFile.Debug("Case 10");

                }

                // The null check covers a failed BrandName read, which would otherwise make
                // ToUpper throw; uppercasing makes the match ignore case, and any other or missing
                // brand selects the second folder name.
                if (Company_Name != null && Company_Name.ToUpper() == "PRINOVEX")
                    ExportDirectoryName = "PrinoVex_Exchange_Recovery";
                else
                    ExportDirectoryName = "QUARENOR_EDB_Converter";

                retVal = true;
            }
            catch (Exception)
            {

            }
            return retVal;
        }

    }
}
