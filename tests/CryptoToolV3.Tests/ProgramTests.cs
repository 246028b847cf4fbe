using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CryptoToolV3.Loader.Services;
using NUnit.Framework;
using static CryptoToolV3.Tests.TestHelpers;

namespace CryptoToolV3.Tests
{
    [TestFixture, Timeout(120000)]
    public class ProgramTests
    {
        private static readonly Type Program = typeof(LoaderProgramm).Assembly.GetType("CryptoToolV3.Program");
        // Папка программы - папка запуска (Application.StartupPath), рабочая папка теста - другая
        private static readonly string AppDir = Application.StartupPath;
        private static readonly string Ini = Path.Combine(AppDir, "CryptoTool.ini");
        private static readonly string[] Plugins = { "DBUpdate.dll", "CryptoToolLibraryV3.dll" };
        private static int runs;//окна ждёт только текущий запуск

        [SetUp]
        public void SetUp()
        {
            TearDown();//остатки прерванного запуска
            NewProgramFolder(false);
            foreach (string plugin in Plugins)
            {
                File.Copy(Path.Combine(ProgramDir, plugin), Path.Combine(AppDir, plugin), true);
            }
            Directory.CreateDirectory(Path.Combine(AppDir, "DB"));
            Sql(Path.Combine(AppDir, "DB/CryptoDB.mdb"), "create table t(id integer)");
            Directory.CreateDirectory(Path.Combine(AppDir, "Updates"));
            WriteIni(Path.Combine(AppDir, "Updates/update.xml"), "<updates><update date='2013-01-01' path='old.7z'/></updates>");
            WriteIni(Ini, "[Update]\nUpdateSource=1\nUpdateDate=2020-01-01\n");
        }

        [TearDown]
        public void TearDown()
        {
            foreach (string plugin in Plugins)
            {
                File.Delete(Path.Combine(AppDir, plugin));
            }
            File.Delete(Ini);
            foreach (string name in new[] { "DB", "Updates", "TempUpdate" }.Where(name => Directory.Exists(Path.Combine(AppDir, name))))
            {
                Directory.Delete(Path.Combine(AppDir, name), true);
            }
        }

        // Запуск за проверкой лицензии; вернуть показанные окна (текст окна сообщения - из MessageBox Mono)
        private static string RunProgram(Action<Form> settings = null)
        {
            string shown = "";
            int run = ++runs;
            if (settings != null)
            {
                OnForm(f => run == runs && f.Text == "Настройки обновления", f => { shown += "settings;"; settings(f); });
            }
            OnForm(f => run == runs && f.Text == "CryptoToolV3", f => { shown += "main:" + f.Controls[0].Text; f.Close(); });
            int ended = 0;//загрузчик, открытый 2 с после окончания попытки, закрыть: запуск не идёт дальше
            OnForm(f => run == runs && f.Text == "Загрузка обновлений CryptoToolV3" && f.Controls.OfType<Button>().First().Enabled && ++ended > 20, f => f.Close());
            OnForm(f => run == runs && f.Text == "Ошибка", f => { shown += "error:" + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f); f.Close(); }, true);
            Program.GetMethod("RunProgram").Invoke(null, null);
            // следующий запуск в этом же процессе - снова единственный экземпляр
            var mutex = (Mutex)Program.GetField("mutex", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            mutex.ReleaseMutex();
            mutex.Dispose();
            Thread.Sleep(500);
            runs++;//окна этого запуска больше не ждать
            return shown;
        }

        [Test]
        public void Main_EndsAtLicenceRefusal()
        {
            var info = new ProcessStartInfo("mono", "CryptoToolV3.exe") { WorkingDirectory = ProgramDir, UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.That(process.ExitCode, Is.EqualTo(1));
                Assert.That(error, Does.Contain("Лицензия не найдена"));
            }
        }

        [Test]
        public void RunProgram_GoesThroughLoaderToMainWindow()
        {
            Assert.That(RunProgram(), Is.EqualTo("main:База данных: " + Path.Combine(AppDir, "DB\\CryptoDB.mdb")));
        }

        [Test]
        public void RunProgram_AsksForUpdateSettings()
        {
            // сервер по имени машины (не в обход прокси); прокси, убранный в окне, больше не используется
            int port = FreePort();
            string server = "http://" + Dns.GetHostName() + ":" + port;
            WriteIni(Ini, "[Update]\nUpdateSource=\nUpdateDate=2020-01-01\nProxy=127.0.0.1\nProxyPort=" + FreePort() + "\n");
            string shown;
            using (Serve(Path.Combine(AppDir, "Updates"), port, "*"))
            {
                shown = RunProgram(f =>
                {
                    TextBox[] boxes = f.Controls[0].Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = server;
                    boxes[2].Text = "";
                    ((Button)f.AcceptButton).PerformClick();
                });
            }
            Assert.That(shown, Does.StartWith("settings;main:"));
            var config = new ConfigManager(Ini);
            Assert.That(config.Read("Update", "UpdateSource") + config.Read("Servers", "Primary") + config.Read("Update", "Proxy"), Is.EqualTo("0" + server));

            WriteIni(Ini, "[Update]\nUpdateSource=2\n");
            Assert.That(RunProgram(f => ((Button)f.CancelButton).PerformClick()), Is.EqualTo("settings;"));
            Assert.That(config.Read("Update", "UpdateSource"), Is.EqualTo("2"));
        }

        [Test]
        public void RunProgram_StopsWithoutPluginOrDatabase()
        {
            File.Delete(Path.Combine(AppDir, "CryptoToolLibraryV3.dll"));
            Assert.That(RunProgram(), Is.EqualTo("error:Файл " + Path.Combine(AppDir, "CryptoToolLibraryV3.dll") + " пропал"));

            File.Delete(Path.Combine(AppDir, "DB/CryptoDB.mdb"));
            WriteIni(Ini, "[Update]\nUpdateSource=\n");
            Assert.That(RunProgram(f => f.Close()), Is.EqualTo(""));
        }
    }
}
