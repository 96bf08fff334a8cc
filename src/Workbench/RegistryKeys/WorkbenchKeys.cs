/*
 * Keeps per-user settings under HKCU\Software\EVRALIX.Workbench and moves a user guide file's
 * bytes between the MyDocuments user data folder and a binary registry value. InitializeUserFolder
 * copies the file into the registry, CleanUpRegistryFolder writes the stored bytes back to disk,
 * and ApplyRegistryUpdates runs the copy only when one particular setting name is absent. The
 * typed readers all go through ReadRegistryString, which opens keys with CreateSubKey, so missing
 * keys are created on read. The bool and int readers overwrite an unparsable value with the
 * default.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace EVRALIX.Workbench.RegistryKeys
{
    /// <summary>
    /// Partializes the Workbench's registry keys for simpler management.
    /// </summary>
    internal static class WorkbenchKeys
    {
        public const string RecentDiagnosticFilesKeyName = "RecentDiagnosticFiles";

        /// <summary>
        /// Ensures the user data folder exists in the MyDocuments folder and
        /// stores the content of the user guide file in the registry.
        /// </summary>
        public static void InitializeUserFolder()
        {
            var keyUserGuideFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "EVRALIX.Workbench\\User Data");

            //If the directory doesn't exist, create it.
            if (!Directory.Exists(keyUserGuideFolder))
            {
                Directory.CreateDirectory(keyUserGuideFolder);
            }

            var dbUserGuideLocation = Path.Combine(keyUserGuideFolder, "DBUserGuide.chm");

            // When the guide file is absent nothing is written, so any bytes stored earlier stay
            // in the registry.
            if (File.Exists(dbUserGuideLocation))
            {
                // The guide's bytes are stored unchanged under the Capabilities key as the
                // InstallLocation binary value.
                var guideData = File.ReadAllBytes(dbUserGuideLocation);
                // CreateSubKey opens the key for writing, creating it if it does not exist.
                var keyWorkbenchCapabilities = Registry.CurrentUser.CreateSubKey(@"Software\EVRALIX.Workbench\Capabilities");
                keyWorkbenchCapabilities.SetValue("InstallLocation", guideData, RegistryValueKind.Binary);
                keyWorkbenchCapabilities.Close();
            }
        }

        /// <summary>
        /// Restores the user guide file from the content stored in the registry.
        /// </summary>
        public static void CleanUpRegistryFolder()
        {
            var keyWorkbenchCapabilities = Registry.CurrentUser.CreateSubKey(@"Software\EVRALIX.Workbench\Capabilities");
            // The "as" cast yields null both when the value is missing and when it is not binary,
            // for example a string value.
            var storedValue = keyWorkbenchCapabilities.GetValue("InstallLocation") as byte[];
            keyWorkbenchCapabilities.Close();

            // Without stored bytes the method returns before touching the folder or the file.
            if (storedValue == null)
            {
                return;
            }

            var keyUserGuideFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "EVRALIX.Workbench\\User Data");

            //If the directory doesn't exist, create it.
            if (!Directory.Exists(keyUserGuideFolder))
            {
                Directory.CreateDirectory(keyUserGuideFolder);
            }

            var dbUserGuideLocation = Path.Combine(keyUserGuideFolder, "DBUserGuide.chm");
            var guideData = storedValue;

            if (File.Exists(dbUserGuideLocation))
            {
                //Nothing to do when the file already holds the stored content
                if (File.ReadAllBytes(dbUserGuideLocation).SequenceEqual(guideData))
                {
                    return;
                }

                // A file whose content differs from the stored bytes is replaced by them.
                File.Delete(dbUserGuideLocation);
            }

            File.WriteAllBytes(dbUserGuideLocation, guideData);
        }

        /// <summary>
        /// Initializes the user folder when the expand on store change setting is not present.
        /// </summary>
        public static void ApplyRegistryUpdates()
        {
            var workbenchApplicationDataKey = Registry.CurrentUser.CreateSubKey(@"Software\EVRALIX.Workbench");

            // Only the first subkey whose name matches is examined. Only its value names are
            // checked for the setting.
            var folderLocations = workbenchApplicationDataKey.GetSubKeyNames();
            var boolSettingFound = false;
            var folder = 0;

            while (folder < folderLocations.Length)
            {
                string subKey = folderLocations[folder];

                if (subKey.ParseToString() == "Electronic Document Viewer")
                {
                    var settingValues = workbenchApplicationDataKey.CreateSubKey(subKey).GetValueNames();

                    for (var setting = 0; setting < settingValues.Length; setting++)
                    {
                        if (settingValues[setting].ParseToString() == "ExpandOnStoreChangeChecked")
                        {
                            boolSettingFound = true;
                            break;
                        }
                    }

                    // Leaves the outer loop after the matching subkey, whether or not the setting
                    // was found.
                    break;
                }

                folder += 1;
            }

            // If the viewer subkey is missing entirely, the flag stays false and the guide is
            // copied into the registry.
            if (!boolSettingFound)
            {
                InitializeUserFolder();
            }
        }

        /// <summary>
        /// The path is always relative to HKCU\Software\EVRALIX.Workbench; missing keys along it
        /// are created.
        /// </summary>
        public static void WriteRegistryValue(string regPath, string key, string value)
        {
            // Each key in the chain is opened or created in turn. A regPath with backslashes
            // creates every nested level.
            var software = Registry.CurrentUser.CreateSubKey("Software");
            var companyKey = software.CreateSubKey("EVRALIX.Workbench");
            var appKey = companyKey.CreateSubKey(regPath);
            appKey.SetValue(key, value, RegistryValueKind.String);

            //Close any open keys
            appKey.Close();
            companyKey.Close();
            software.Close();
        }

        public static string ReadRegistryValue(string regPath, string key)
        {
            // A missing value gives "" and nothing is written back.
            return ReadRegistryString(regPath, key, "", false);
        }

        public static string ReadRegistryStringOrDefault(string regPath, string key, string defaultValue)
        {
            return ReadRegistryString(regPath, key, defaultValue, true);
        }

        public static string ReadRegistryString(string regPath, string key, string defaultValue, bool addDefault)
        {
            var software = Registry.CurrentUser.CreateSubKey("Software");
            var companyKey = software.CreateSubKey("EVRALIX.Workbench");
            var appKey = companyKey.CreateSubKey(regPath);
            // GetValue returns null when the value name does not exist. Any other kind is
            // converted with ToString, so a DWORD of 5 is returned as "5".
            var keyValue = appKey.GetValue(key);

            if (keyValue == null)
            {
                keyValue = defaultValue;
                if (addDefault)
                {
                    // The default is written as a string, so the next read finds it and returns
                    // it.
                    appKey.SetValue(key, defaultValue);
                }
            }

            //Close any open keys
            appKey.Close();
            companyKey.Close();
            software.Close();

            return keyValue.ToString();
        }

        public static bool ReadRegistryBool(string regPath, string key, bool defaultValue)
        {
            // The default travels as text, "True" or "False", which bool.TryParse accepts without
            // regard to case.
            string value = ReadRegistryStringOrDefault(regPath, key, defaultValue.ToString());
            var result = defaultValue;

            if (bool.TryParse(value, out result))
            {
                return result;
            }

            // An unparsable stored value such as "yes" is replaced by the default text, so later
            // reads parse cleanly.
            result = defaultValue;
            WriteRegistryValue(regPath, key, defaultValue.ToString());

            return result;
        }

        public static int ReadRegistryInt(string regPath, string key, int defaultValue)
        {
            // For example, with a default of 10, a missing value is created as "10" and returns
            // 10. A stored "12a" fails to parse, so "10" is written over it.
            var value = ReadRegistryStringOrDefault(regPath, key, defaultValue.ToString());
            var result = defaultValue;
            if (int.TryParse(value, out result))
            {
                return result;
            }

            result = defaultValue;
            WriteRegistryValue(regPath, key, defaultValue.ToString());
            return result;
        }
    }
}
