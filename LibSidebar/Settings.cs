/*
 * Stores and reads per-tile values in the current user's registry, each as a
 * BinaryFormatter-serialized byte array under Sidebar\{tile guid}. GetSetting returns null when
 * the Sidebar key, the tile subkey or the value is missing. It deserializes through SettingBinder,
 * which accepts only primitives, strings, DateTime and arrays of them and throws
 * SerializationException for any other type. StoreSetting creates both keys as needed and deletes
 * the value when given null, so a later read returns null again.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;

namespace Applications.Sidebar
{
    /// <summary>
    /// Per-tile settings, kept as serialized values under HKCU\Sidebar\{tile guid}.
    /// </summary>
    public static class Settings
    {
        public static object GetSetting(Guid tile, string key)
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Sidebar");
            if (registryKey != null)
                registryKey = registryKey.OpenSubKey(tile.ToString("B"));
            byte[] array = registryKey == null ? null : registryKey.GetValue(key, null) as byte[];
            if (array == null)
                return null;
            using (MemoryStream memoryStream = new MemoryStream(array))
            {
                return new BinaryFormatter { Binder = new SettingBinder() }.Deserialize(memoryStream);
            }
        }

        public static void StoreSetting(Guid tile, string key, object value)
        {
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Sidebar").CreateSubKey(tile.ToString("B"));
            if (value == null)
            {
                registryKey.DeleteValue(key, false);
                return;
            }
            using (MemoryStream memoryStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(memoryStream, value);
                registryKey.SetValue(key, memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Only lets plain values be read back from the stored settings
        /// </summary>
        private sealed class SettingBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                // For an array type the element type is checked, so int[] and string[] pass just
                // as int and string do.
                Type element = type != null && type.IsArray ? type.GetElementType() : type;
                if (element != null && (element.IsPrimitive || element == typeof(string) || element == typeof(DateTime)))
                    return type;
                throw new SerializationException("Unexpected type in tile setting: " + typeName);
            }
        }
    }
}
