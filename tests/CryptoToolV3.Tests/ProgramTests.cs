using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
        // LoaderProgramm читает настройки из папки запуска
        private static readonly string Ini = Path.Combine(Application.StartupPath, "CryptoTool.ini");
        private string dir;
        private static int runs;//окна ждёт только текущий запуск

        [SetUp]
        public void SetUp()
        {
            dir = NewProgramFolder();
            foreach (string plugin in new[] { "DBUpdate.dll", "CryptoToolLibraryV3.dll" })
            {
                File.Copy(Path.Combine(ProgramDir, plugin), Path.Combine(dir, plugin));
            }
            Directory.CreateDirectory("Updates");
            WriteIni("Updates/update.xml", "<updates><update date='2013-01-01' path='old.7z'/></updates>");
            WriteIni(Ini, "[Update]\nUpdateSource=1\nUpdateDate=2020-01-01\n");
        }

        [TearDown]
        public void TearDown()
        {
            File.Delete(Ini);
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
            OnForm(f => run == runs && f.Text == "Ошибка", f => { shown += "error:" + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f); f.Close(); });
            Program.GetMethod("RunProgram").Invoke(null, null);
            // следующий запуск в этом же процессе - снова единственный экземпляр
            var mutex = (Mutex)Program.GetField("mutex", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            mutex.ReleaseMutex();
            mutex.Dispose();
            Thread.Sleep(500);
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
            Assert.That(RunProgram(), Is.EqualTo("main:База данных: " + Path.Combine(dir, "DB\\CryptoDB.mdb")));
        }

        [Test]
        public void RunProgram_AsksForUpdateSettings()
        {
            WriteIni(Ini, "[Update]\nUpdateSource=\n");
            string shown = RunProgram(f =>
            {
                f.Controls[0].Controls.OfType<ComboBox>().First().SelectedIndex = 1;
                f.Controls[0].Controls.OfType<TextBox>().First().Text = "http://127.0.0.1:1";
                ((Button)f.AcceptButton).PerformClick();
            });
            Assert.That(shown, Does.StartWith("settings;main:"));
            var config = new ConfigManager(Ini);
            Assert.That(config.Read("Update", "UpdateSource") + config.Read("Servers", "Primary"), Is.EqualTo("1http://127.0.0.1:1"));

            WriteIni(Ini, "[Update]\nUpdateSource=2\n");
            Assert.That(RunProgram(f => ((Button)f.CancelButton).PerformClick()), Is.EqualTo("settings;"));
            Assert.That(config.Read("Update", "UpdateSource"), Is.EqualTo("2"));
        }

        [Test]
        public void RunProgram_StopsWithoutPluginOrDatabase()
        {
            File.Delete("CryptoToolLibraryV3.dll");
            Assert.That(RunProgram(), Is.EqualTo("error:Файл " + Path.Combine(dir, "CryptoToolLibraryV3.dll") + " пропал"));

            File.Delete("DB/CryptoDB.mdb");
            WriteIni(Ini, "[Update]\nUpdateSource=\n");
            Assert.That(RunProgram(f => f.Close()), Is.EqualTo(""));
        }
    }
}
