/*
 * Keeps the GeneralOptions in the current user's "Sidebar" registry key as one binary-serialized
 * "GenOpts" value. readOptions deserializes that value through GeneralOptionsBinder. If the key or
 * value is missing, it writes fresh defaults first and returns them. saveOptions always overwrites
 * the whole value, and setSizeOption chains a read, a change and a save.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using Microsoft.Win32;

namespace Applications.Sidebar
{
    public class SidebarOptions
    {
        public static GeneralOptions readOptions()
        {
            MemoryStream memoryStream = new MemoryStream();
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Sidebar");
            // Both the key and the value must exist; otherwise the defaults branch below creates
            // the key.
            if (registryKey != null && registryKey.GetValue("GenOpts", null) != null)
            {
                byte[] array = registryKey.GetValue("GenOpts") as byte[];
                registryKey.Close();
                memoryStream.Write(array, 0, array.Length);
                // Rewind after writing so Deserialize reads from the first byte.
                memoryStream.Position = 0L;
                GeneralOptions result;
                try
                {
                    result = (GeneralOptions)new BinaryFormatter { Binder = new GeneralOptionsBinder() }.Deserialize(memoryStream);
                }
                catch (SerializationException)
                {
                    // These defaults are not written back, so the stored value stays as it was
                    // until the next save.
                    MessageBox.Show("The Sidebar options are old or corrupt. They will be reset to default settings", "Error - Corrupt Settings", MessageBoxButton.OK, MessageBoxImage.Hand);
                    result = new GeneralOptions();
                }
                finally
                {
                    memoryStream.Close();
                }
                return result;
            }
            registryKey = Registry.CurrentUser.CreateSubKey("Sidebar");
            GeneralOptions generalOptions = new GeneralOptions();
            new BinaryFormatter().Serialize(memoryStream, generalOptions);
            registryKey.SetValue("GenOpts", memoryStream.ToArray());
            registryKey.Close();
            memoryStream.Close();
            if (!generalOptions.autostart)
            {
                using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                {
                    generalOptions.autostart = (run.GetValue("sidebar.exe", null) != null);
                }
            }
            return generalOptions;
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it, so saving works before any read.
        /// </summary>
        public static void saveOptions(GeneralOptions genops)
        {
            MemoryStream memoryStream = new MemoryStream();
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Sidebar");
            new BinaryFormatter().Serialize(memoryStream, genops);
            registryKey.SetValue("GenOpts", memoryStream.ToArray());
            registryKey.Close();
            memoryStream.Close();
        }

        /// <summary>
        /// AppBar calls this on each resize whose width is not 180, 150 or 130, and each call
        /// re-reads and rewrites the registry.
        /// </summary>
        public static void setSizeOption(SidebarSizeOptions newValue)
        {
            GeneralOptions generalOptions = readOptions();
            generalOptions.sizeoptions = newValue;
            saveOptions(generalOptions);
        }
    }

    /// <summary>
    /// Only allows the option types to be read back from the stored settings
    /// </summary>
    internal sealed class GeneralOptionsBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the full type name is compared, and assemblyName is ignored.
            if (typeName == typeof(GeneralOptions).FullName)
                return typeof(GeneralOptions);
            if (typeName == typeof(Edge).FullName)
                return typeof(Edge);
            if (typeName == typeof(SidebarSizeOptions).FullName)
                return typeof(SidebarSizeOptions);
            // Any other type fails here, and readOptions turns this into a reset to defaults.
            throw new SerializationException("Unexpected type in stored options: " + typeName);
        }
    }
}
