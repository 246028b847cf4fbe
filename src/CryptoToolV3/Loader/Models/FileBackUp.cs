using System;
using System.IO;

namespace CryptoToolV3.Loader.Models
{
    //Резервная копия файла или папки, изменяемых обновлением
    public class FileBackUp
    {
        public string Path { get; set; }
        public string PathBackUp { get; set; }
        public bool IsFile { get; set; }

        private bool existed;//файл или папка были до обновления

        public void AddToBackUp()
        {
            existed = IsFile ? File.Exists(Path) : Directory.Exists(Path);
            if (existed)
            {
                CopyTo(Path, PathBackUp);
            }
        }

        /// <summary>
        /// [0] - текст ошибки (пусто, если восстановлено), [1] - текст для журнала
        /// </summary>
        public string[] RestoreFromBackUp()
        {
            try
            {
                if (File.Exists(Path))
                {
                    File.Delete(Path);
                }
                if (Directory.Exists(Path))
                {
                    Directory.Delete(Path, true);
                }
                if (existed)
                {
                    CopyTo(PathBackUp, Path);
                }
                return new string[] { String.Empty, String.Format("Восстановлено: {0}", Path) };
            }
            catch (Exception ex)
            {
                return new string[] { String.Format("Не удалось восстановить {0}: {1}", Path, ex.Message), String.Empty };
            }
        }

        private void CopyTo(string from, string to)
        {
            Directory.CreateDirectory(IsFile ? System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(to)) : to);
            if (IsFile)
            {
                File.Copy(from, to, true);
                return;
            }
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(to + dir.Substring(from.Length));
            }
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, to + file.Substring(from.Length), true);
            }
        }
    }
}
