using LicenseLib;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using CryptoToolV3.Loader.Services;
using System.IO;
using System.Threading;

namespace CryptoToolV3
{
    class Program
    {
        private const string CryptKey = "7621e06d-89f5-4ea2-8905-a884e9bade86";
        private static bool DeveloperVersion = false;
        private static Mutex mutex;
        [DllImport("user32.dll")] static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool BringWindowToTop(IntPtr hWnd);
        [DllImport("user32")]
        static extern int SetForegroundWindow(IntPtr hwnd);

        [STAThread]
        static void Main(string[] args)
        {
            LicenseOperations.LicenseLoad();
            LicenseOperations.LicenseCheck();

            RunProgram();
        }

        public static void RunProgram()
        {
            Application.EnableVisualStyles();
            Environment.CurrentDirectory = Application.StartupPath;//плагины, БД и обновления - в папке программы

            if (IsSingleInstance())
            {
                object result;
                LoadPlugin("DBUpdate", "DBUpdate", "DBUpdate", "Start", out result, new object[]{ Path.Combine(Environment.CurrentDirectory, "DB\\CryptoDB.mdb") });
                if (!String.IsNullOrEmpty((string)result))
                    return;                
                
                LoaderProgramm loaderProgramm = new LoaderProgramm();
                if(!loaderProgramm.Start())
                    return; 
                
                //запуск формы
                try
                {
                    LoadPlugin("CryptoToolLibraryV3", "CryptoToolLibraryV3", "CryptoToolLibraryV3", "Start", out result,
                       new object[] { Path.Combine(Environment.CurrentDirectory, "DB\\CryptoDB.mdb"), DeveloperVersion });
                }
                catch { }//не могу отследить закрытие односруцово приложения который открыт напрямую
            }
            else
            {
                //актвировать приложение
                IntPtr hWnd = FindWindow(null, "CryptoToolV3");

                if (hWnd != IntPtr.Zero)
                {
                    //restore it if minimized
                    ShowWindow(hWnd, 9);

                    // Set it as the foreground window
                    BringWindowToTop(hWnd);
                    SetForegroundWindow(hWnd);
                }
                else
                {
                    MessageBox.Show("Приложение уже запущено", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private static bool IsSingleInstance()
        {
            bool createdNew;
            mutex = new Mutex(true, LicenseOperations.StringDeCrypt(CryptKey, "KHy3g1zb2w3FPyZZUpoIxsuahjvpFJ8aJa1h3lcv51jiDSRu1tixdVLsBAjQ40d/"), out createdNew);
            return createdNew;
        }

        private static void LoadPlugin(string pluginName, string pluginNameSpace, string className, string methodStart, out object res, object[] parametrs = null)
        {
            res = null;

            string path = Path.Combine(Environment.CurrentDirectory, String.Format(LicenseOperations.StringDeCrypt(CryptKey, "7uznrhBRq1BQpg0LE0qLiA=="), pluginName));
            if (!File.Exists(path))
            {
                MessageBox.Show(LicenseOperations.StringDeCrypt(CryptKey, "NaO5z8L02Br33YcQ0/qPJw==") + path + LicenseOperations.StringDeCrypt(CryptKey, "kEHGYD+aORQEoQYHMOYaKg=="), LicenseOperations.StringDeCrypt(CryptKey, "jrWM1Gr7057f5F637erYog=="), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                Assembly assembly = null;
                if (DeveloperVersion)
                {
                    assembly = Assembly.LoadFile(path); //для внутреннего использования
                }
                else
                {
                    assembly = Assembly.Load(LicenseOperations.DecryptFile(path));//для внешнего использования, защищенные файлы
                }
                var clType = assembly.GetType(String.Format(LicenseOperations.StringDeCrypt(CryptKey, "3jYjQLXkuFHmeDYocB4RiQ=="), pluginNameSpace, className)); //Получить даннве о приложении
                var clInstance = Activator.CreateInstance(clType); //Создать экземпляр клисса на основании ДЛЛ
                var clMethod = clType.GetMethod(methodStart);//Получить метод по имени
                res = clMethod.Invoke(clInstance, parametrs);//Вызвать метод с указанными параметрами
            }
            catch (Exception ex)
            {                
                MessageBox.Show(ex.Message, LicenseOperations.StringDeCrypt(CryptKey, "jrWM1Gr7057f5F637erYog=="), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
