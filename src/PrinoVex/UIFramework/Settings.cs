/*
 * Keeps the application's appSettings encrypted in its configuration file and serves setting
 * values from a cached collection. The static constructor first encrypts the section with the
 * DPAPI provider and saves the file. It then reopens the file, unprotects the section in memory
 * only and caches its key/value pairs in m_keyValueCollection. GetSettingValue reads from that
 * cache, so a value comes from whichever configuration the last successful decryptConfigSection
 * call loaded. Every method swallows exceptions and reports failure through its return value.
 */
using System;
using System.Windows.Forms;
using System.Configuration;

namespace PrinoVex.UIFramework
{
    public static class Settings
    {
        public static KeyValueConfigurationCollection m_keyValueCollection;

        static Settings()
        {
            m_keyValueCollection = null;
            // If decryptConfigSection fails, this empty collection stays in place, and
            // GetSettingValue then returns null for every key instead of throwing.
            m_keyValueCollection = new KeyValueConfigurationCollection();
            encryptConfigSection("appSettings");
            decryptConfigSection("appSettings");
        }

        public static string GetSettingValue(string keyName)
        {
            string value = null;
            try
            {
                try
                {
                    //Step 1 : Read the setting value from the given section.

                    Configuration config = ConfigurationManager.OpenExeConfiguration(
                                                              System.Windows.Forms.Application.ExecutablePath);
                    ConfigurationSection section = config.GetSection("appSettings");

                    // The section is opened again only to unprotect it; the value itself comes
                    // from the cached collection, not from this config object.
                    if (m_keyValueCollection.Count != 0)
                    {
                        if (section.SectionInformation.IsProtected)
                        {
                            section.SectionInformation.UnprotectSection();
                        }
                        // A missing key makes the indexer return null, so reading Value throws and
                        // the catch below turns that into a null result.
                        value = m_keyValueCollection[keyName].Value;
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
            }
            return value;
        }
        public static bool encryptConfigSection(string p_strSectName)
        {
            try
            {
                //Step 1 : Open thre XML file

                Configuration config = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);

                //Step 2 : encrypt the give seection inside the XML file

                ConfigurationSection section = config.GetSection(p_strSectName);
                if (!section.SectionInformation.IsProtected)
                {
                    // ForceSave makes Save write the section even though only its protection
                    // changed, so the file then holds the encrypted form.
                    section.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
                    section.SectionInformation.ForceSave = true;

                    config.Save();
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
        public static bool decryptConfigSection(string p_strSectName)
        {
            try
            {
                //Step 1 : Open thre XML file
                Configuration config = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);

                //Step 2 : Decrypt the give seection inside the XML file
                ConfigurationSection section = config.GetSection(p_strSectName);
                if (section.SectionInformation.IsProtected)
                {
                    // Unprotecting here changes only the in-memory config; without a Save the file
                    // keeps its encrypted form.
                    section.SectionInformation.UnprotectSection();
                }

                m_keyValueCollection = config.AppSettings.Settings;
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Works like the other overload but opens the configuration of the given executable, so
        /// later GetSettingValue calls read that file's settings.
        /// </summary>
        public static bool decryptConfigSection(string p_strSectName, String p_strExecutablePath)
        {
            try
            {
                //Step 1 : Open thre XML file
                Configuration config = ConfigurationManager.OpenExeConfiguration(p_strExecutablePath);

                //Step 2 : Decrypt the give seection inside the XML file
                ConfigurationSection section = config.GetSection(p_strSectName);
                if (section.SectionInformation.IsProtected)
                {
                    section.SectionInformation.UnprotectSection();
                }

                m_keyValueCollection = config.AppSettings.Settings;
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

    }
}
