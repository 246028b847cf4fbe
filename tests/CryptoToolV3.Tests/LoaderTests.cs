using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CryptoToolV3.Loader.Services;
using NUnit.Framework;
using static CryptoToolV3.Tests.TestHelpers;

namespace CryptoToolV3.Tests
{
    [TestFixture, Timeout(120000)]
    public class LoaderTests
    {
        private const string Ini = "[Update]\nUpdateSource=1\nDbPath=DB/CryptoDB.mdb\nSqlSeparator=;\nDbVersion=2020-01-01\nMsgVersion=2020-01-01\nUpdateDate=2020-01-01\n";
        private const string List = "<updates><update date='2013-01-01' path='old.7z'/><update date='2024-02-01 10:00:00' path='upd.7z'/></updates>";

        // Попытка окончена: кнопка запуска доступна, в журнале строка line
        private static Func<Form, bool> Ended(string line)
        {
            return form => form.Controls.OfType<Button>().First().Enabled && Log(form).Contains(line);
        }

        private string dir;

        [SetUp]
        public void SetUp()
        {
            dir = NewProgramFolder();
            Directory.CreateDirectory("OldFolder/sub");
            File.WriteAllText("OldFolder/sub/f", "x");
            File.WriteAllText("old.txt", "old");
            File.WriteAllText("changed.txt", "orig");
            Directory.CreateDirectory("Updates");
            Directory.CreateDirectory("srv");
            WriteIni("Updates/update.xml", List);
        }

        [Test]
        public void LocalUpdate_InstallsEveryManifestStep()
        {
            WriteIni("CryptoTool.ini", Ini + "OldKey=1\n[OldSection]\na=1\n");
            MakeArchive("Updates/upd.7z",
                "manifest.xml", "<update><Sql file='old.sql' date='2019-01-01'/><Sql file='1.sql' date='2024-01-01 00:00:00'/>"
                    + "<CreateFolder path='/' name='NewFolder'/>"
                    + "<AddFile src='Files/new.txt' dest='NewFolder/new.txt' name='new.txt'/><AddFile src='Files/changed.txt' dest='changed.txt' name='changed.txt'/>"
                    + "<DeleteFile path='old.txt' name='old.txt'/><DeleteFolder path='OldFolder'/>"
                    + "<IniFileAddSection name='NewSection'/><IniFileDelSection name='OldSection'/>"
                    + "<IniFileAddKey section='Update' name='NewKey'/><IniFileDelKey section='Update' name='OldKey'/>"
                    + "<IniFileSetValue section='Update' name='NewKey' value='42'/>"
                    + "<Message name='old.html' date='2019-01-01'/><Message name='msg.html' date='2024-01-02 00:00:00'/></update>",
                "Sql/old.sql", "insert into t values(99);",
                "Sql/1.sql", "insert into t values(2);\ninsert into t values(3);\n",
                "Files/new.txt", "new",
                "Files/changed.txt", "changed",
                "Msg/msg.html", "<p>Вышло обновление</p>Версия 2 &amp; исправления");
            string message = null;
            OnForm(f => f.Text == "Сообщение", f => { message = f.Controls.OfType<TextBox>().First().Text; f.Close(); });

            string log;
            Assert.That(RunLoader(dir, out log), Is.EqualTo(DialogResult.OK), log);

            Assert.That(Sql("DB/CryptoDB.mdb"), Is.EqualTo("1,2,3"));
            Assert.That(File.ReadAllText("NewFolder/new.txt"), Is.EqualTo("new"));
            Assert.That(File.ReadAllText("changed.txt"), Is.EqualTo("changed"));
            Assert.That(File.Exists("old.txt") || Directory.Exists("OldFolder"), Is.False);
            var config = new ConfigManager(Path.Combine(dir, "CryptoTool.ini"));
            Assert.That(config.GetSectionNames(), Is.EqualTo(new[] { "Update", "NewSection" }));
            Assert.That(config.GetEntryNames("Update"), Does.Contain("NewKey").And.Not.Contain("OldKey"));
            Assert.That(config.Read("Update", "NewKey"), Is.EqualTo("42"));
            Assert.That(new[] { config.Read("Update", "DbVersion"), config.Read("Update", "MsgVersion"), config.Read("Update", "UpdateDate") },
                Is.EqualTo(new[] { "2024-01-01 00:00:00", "2024-01-02 00:00:00", "2024-02-01 10:00:00" }));
            Assert.That(message, Is.EqualTo("Вышло обновление\r\nВерсия 2 & исправления").Or.EqualTo("Вышло обновление\nВерсия 2 & исправления"));
            Assert.That(log, Does.Contain("Установлено обновление 2024-02-01 10:00:00"));
            Assert.That(Directory.GetFileSystemEntries("TempUpdate").Select(Path.GetFileName), Is.EqualTo(new[] { "update.xml" }));
        }

        [Test]
        public void ServerUpdate_FallsBackToSecondaryServer()
        {
            int primary = FreePort(), secondary = FreePort();
            WriteIni("CryptoTool.ini", Ini.Replace("UpdateSource=1", "UpdateSource=0")
                + "[Servers]\nPrimary=http://127.0.0.1:" + primary + "\nSecondary=http://127.0.0.1:" + secondary + "\n");
            MakeArchive("srv/upd.7z", "manifest.xml", "<update><AddFile src='Files/a.txt' dest='a.txt' name='a.txt'/></update>", "Files/a.txt", "from server");
            WriteIni("srv/update.xml", List);

            string log;
            using (Serve(Path.Combine(dir, "srv"), secondary))
            {
                Assert.That(RunLoader(dir, out log), Is.EqualTo(DialogResult.OK), log);
            }
            Assert.That(File.ReadAllText("a.txt"), Is.EqualTo("from server"));
            Assert.That(log, Does.Contain("Подключение к серверу http://127.0.0.1:" + primary).And.Contain("Подключение к серверу http://127.0.0.1:" + secondary));
        }

        [Test]
        public void FailedUpdate_RollsBackDatabaseAndRestoresFiles()
        {
            WriteIni("CryptoTool.ini", Ini);
            string ini = File.ReadAllText("CryptoTool.ini");
            string steps = "<CreateFolder path='/' name='NewFolder'/><AddFile src='Files/changed.txt' dest='changed.txt' name='changed.txt'/>"
                + "<AddFile src='Files/changed.txt' dest='NewFolder/new.txt' name='new.txt'/><DeleteFile path='old.txt' name='old.txt'/><DeleteFolder path='OldFolder'/>";
            // ошибка файлов после шагов обновления, ошибка SQL, файла нет в архиве: откат БД;
            // после фиксации БД: ошибка INI (значение длиннее буфера чтения), нет сообщения
            var failures = new[] { "<DeleteFolder path='NoSuchFolder'/>", "<Sql file='bad.sql' date='2024-01-01'/>", "<AddFile src='Files/no.txt' dest='no.txt' name='no.txt'/>",
                "<IniFileSetValue section='Update' name='Long' value='" + new string('x', 300) + "'/>", "<Message name='missing.html' date='2024-01-01'/>" };
            foreach (string failure in failures)
            {
                MakeArchive("Updates/upd.7z",
                    "manifest.xml", "<update><Sql file='1.sql' date='2023-01-01'/>" + steps + failure + "</update>",
                    "Sql/1.sql", "insert into t values(2);",
                    "Sql/bad.sql", "insert into nosuch values(1);",
                    "Files/changed.txt", "changed");

                string log;
                Assert.That(RunLoader(dir, out log, Ended("Ошибка обновления")), Is.EqualTo(DialogResult.Cancel), log);

                bool committed = Array.IndexOf(failures, failure) > 2;
                Assert.That(log.Contains("Откат транзакции"), Is.EqualTo(!committed));
                Assert.That(Sql("DB/CryptoDB.mdb"), Is.EqualTo(committed ? "1,2" : "1"));
                Assert.That(log.Contains("Восстановлено: changed.txt"), Is.EqualTo(failure != failures[1]));
                Assert.That(Directory.Exists("NewFolder"), Is.False);
                Assert.That(File.ReadAllText("changed.txt") + File.ReadAllText("old.txt") + File.ReadAllText("OldFolder/sub/f"), Is.EqualTo("origoldx"));
                Assert.That(File.ReadAllText("CryptoTool.ini"), Is.EqualTo(ini));
                File.Delete("Updates/upd.7z");
                Sql("DB/CryptoDB.mdb", "delete from t where id = 2");
            }
        }

        [Test]
        public void MissingArchive_EndsAttemptAndStartGoesOn()
        {
            WriteIni("CryptoTool.ini", Ini);
            string log;
            Assert.That(RunLoader(dir, out log, Ended("не найден"),
                f => f.Controls.OfType<Button>().First().PerformClick()), Is.EqualTo(DialogResult.OK));
            Assert.That(log, Does.Contain("Файл Updates/upd.7z не найден"));

            int port = FreePort();
            WriteIni("CryptoTool.ini", Ini.Replace("UpdateSource=1", "UpdateSource=0") + "[Servers]\nPrimary=http://127.0.0.1:" + port + "\n");
            WriteIni("srv/update.xml", List);
            using (Serve(Path.Combine(dir, "srv"), port))
            {
                Assert.That(RunLoader(dir, out log, Ended("404")), Is.EqualTo(DialogResult.Cancel));
            }
            Assert.That(log, Does.Contain("Сбой: ").And.Contain("404"));
        }
    }
}
