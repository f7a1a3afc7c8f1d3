using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RE434_Manager.Logic
{
    /// <summary>
    /// Byte order, file and text helpers shared by the communication, configuration and report
    /// code. Numbers travel most significant byte first.
    /// </summary>
    public static class Common
    {
        public const string DeviceConfigurationFileExtension = ".dcf";

        public static ushort ToUInt16(byte[] bytes, int startIndex)
        {
            return (ushort)((bytes[startIndex] << 8) | bytes[startIndex + 1]);
        }

        public static uint ToUInt32(byte[] bytes, int startIndex)
        {
            return ((uint)bytes[startIndex] << 24) | ((uint)bytes[startIndex + 1] << 16)
                | ((uint)bytes[startIndex + 2] << 8) | bytes[startIndex + 3];
        }

        /// <summary>
        /// The inverse of ToUInt32: 0x01020304 gives 01 02 03 04.
        /// </summary>
        public static byte[] GetBytes(uint value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// Names of the relays whose bit is set, in relay order, separated by ", ".
        /// </summary>
        public static string GetFunctionNamesForRelayConfig(int relays)
        {
            List<string> names = new List<string>();
            foreach (Relay relay in RelayConfig.Relays)
            {
                if ((relays & (int)relay) != 0)
                {
                    names.Add(DeviceConfiguration.Instance.RelayConfig.GetRelayName(relay));
                }
            }
            return string.Join(", ", names.ToArray());
        }

        /// <summary>
        /// Resolves the path against the working directory, as config.xml is.
        /// </summary>
        public static string GetFullPath(string path)
        {
            return Path.GetFullPath(path);
        }

        /// <summary>
        /// SHA-256 of the text as hex; only hashes of the admin PIN are ever stored or compared.
        /// </summary>
        public static string GetHash(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        /// <summary>
        /// OpenOffice Calc under Program Files, or null when it is not installed.
        /// </summary>
        public static string OpenOfficeExcelPath
        {
            get
            {
                string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                if (string.IsNullOrEmpty(programFiles) || !Directory.Exists(programFiles))
                {
                    return null;
                }
                foreach (string dir in Directory.GetDirectories(programFiles, "OpenOffice*"))
                {
                    string path = Path.Combine(Path.Combine(dir, "program"), "scalc.exe");
                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
                return null;
            }
        }
    }
}
