using LicenseLib;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace CryptoToolV3.Loader.Services
{
    public class ConfigManager
    {
        private string filePath;

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(int Section, string Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string Section, int Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public ConfigManager(string filePath)
        {
            this.filePath = filePath;
        }

        public string GetNameConfig()
        {
            return System.IO.Path.GetFileName(filePath);
        }

        // Write Data to the INI File
        public void Write(string section, string key, string value)
        {
            // Section name
            // Key Name
            // Value Name
            WritePrivateProfileString(section, key, value, filePath);
        }

        public string Read(string section, string key)
        {
            // Returns String for the Specified Section, Key and Value
            StringBuilder temp = new StringBuilder(255);

            GetPrivateProfileString(section, key, "", temp, temp.Capacity, filePath);
            return temp.ToString();
        }

        #region Delete
        /// <summary>
        /// Удалить указанную секцию
        /// </summary>
        public bool DelSection(string section)
        {
            WritePrivateProfileString(section, null, null, filePath);

            return !GetSectionNames().Contains(section);
        }
        /// <summary>
        /// Удалить указанный ключ
        /// </summary>
        public bool DelKey(string section, string key)
        {
            WritePrivateProfileString(section, key, null, filePath);

            return !GetEntryNames(section).Contains(key);
        }

        public void DelValue(string section, string key)
        {
            WritePrivateProfileString(section, key, "", filePath);
        }
        #endregion

        #region Add
        public bool AddSection(string section)
        {
            WritePrivateProfileString(section, "TestKey", "TestKey", filePath);
            WritePrivateProfileString(section, "TestKey", null, filePath);

            return GetSectionNames().Contains(section);
        }

        public bool AddKey(string section, string key)
        {
            WritePrivateProfileString(section, key, "", filePath);

            return GetEntryNames(section).Contains(key);
        }

        public bool AddValue(string section, string key, string value)
        {
            this.Write(section, key, value);

            return this.Read(section, key) == value;
        }
        #endregion

        #region Get
        //Узнать все секции
        public string[] GetSectionNames()
        {
            for (int maxsize = 500; true; maxsize *= 2)
            {
                var bytes = new byte[maxsize];
                int size = GetPrivateProfileString(0, "", "", bytes, maxsize, filePath);
                if (size < maxsize - 2)
                {
                    var temp = Encoding.ASCII.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                    return temp.Split(new char[] { '\0' });
                }
            }
        }

        // Узнать все ключи
        public string[] GetEntryNames(string section)
        {
            for (int maxsize = 500; true; maxsize *= 2)
            {
                var bytes = new byte[maxsize];
                int size = GetPrivateProfileString(section, 0, "", bytes, maxsize, filePath);
                if (size < maxsize - 2)
                {
                    var entries = Encoding.ASCII.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                    return entries.Split(new char[] { '\0' });
                }
            }
        }
        #endregion

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
    }
}
