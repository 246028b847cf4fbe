using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using CryptoToolV3.Loader.Services;
using NUnit.Framework;
using static CryptoToolV3.Tests.TestHelpers;

namespace CryptoToolV3.Tests
{
    public class ServiceTests
    {
        private string dir;

        [SetUp]
        public void SetUp()
        {
            dir = NewProgramFolder();
        }

        [Test]
        public void ConfigManager_FollowsWindowsProfileRules()
        {
            File.WriteAllText("a.ini", "[Main]\n Name =  two words  \nEmpty=\n; comment\n[Second]\nk=v\n");
            var config = new ConfigManager(Path.Combine(dir, "a.ini"));
            Assert.That(new[] { config.Read("Main", "Name"), config.Read("main", "NAME"), config.Read("Main", "Empty"), config.Read("Main", "None"), config.Read("None", "k") },
                Is.EqualTo(new[] { "two words", "two words", "", "", "" }));
            Assert.That(config.GetEntryNames("Main"), Is.EqualTo(new[] { "Name", "Empty" }));

            Assert.That(config.AddSection("New") && config.AddKey("Second", "k2") && config.AddValue("Second", "k2", "x"), Is.True);
            Assert.That(config.GetEntryNames("New"), Is.EqualTo(new[] { "" }));
            Assert.That(config.DelKey("Second", "k") && config.DelSection("Main"), Is.True);
            Assert.That(config.GetSectionNames(), Is.EqualTo(new[] { "Second", "New" }));
            Assert.That(config.GetEntryNames("Second"), Is.EqualTo(new[] { "k2" }));
            Assert.That(config.Read("Second", "k2"), Is.EqualTo("x"));

            // новый файл; списки длиннее буфера в 500 байт
            var created = new ConfigManager(Path.Combine(dir, "new.ini"));
            var names = Enumerable.Range(0, 60).Select(i => "Section_number_" + i).ToArray();
            foreach (string name in names)
            {
                created.Write(name, "Key_number_" + name, "1");
                created.Write(names[0], "Key_number_" + name, "1");
            }
            Assert.That(created.GetSectionNames(), Is.EqualTo(names));
            Assert.That(created.GetEntryNames(names[0]).Length, Is.EqualTo(60));
        }

        [Test]
        public void ZipExtractor_ReportsMissingFilesAndExitCodes()
        {
            var zip = new ZipExtractor();
            File.WriteAllText("bad.7z", "not an archive");
            Assert.That(Assert.Throws<Exception>(() => zip.ExtractFromArchive("/no/7za", "bad.7z", "out")).Message, Is.EqualTo("7-Zip: Архиватор /no/7za пропал"));
            Assert.That(Assert.Throws<Exception>(() => zip.ExtractFromArchive("/usr/bin/7za", "none.7z", "out")).Message, Is.EqualTo("7-Zip: Архив none.7z пропал"));
            Assert.That(Assert.Throws<Exception>(() => zip.ExtractFromArchive("/usr/bin/7za", "bad.7z", "out")).Message, Is.EqualTo("7-Zip: Фатальная ошибка"));

            MakeArchive("good.7z", "a.txt", "a");
            zip.ExtractFromArchive("/usr/bin/7za", "good.7z", "out");
            Assert.That(File.ReadAllText("out/UpdateFiles/a.txt"), Is.EqualTo("a"));
        }

        [Test]
        public void DataBaseMdbUpdater_TransactionRollsBackOnError()
        {
            var updater = new DataBaseMdbUpdater();
            string[] failing = { "insert into t values(2)", "insert into nosuch values(1)" };
            using (var connection = updater.GetOpenedConnection("DB/CryptoDB.mdb"))
            {
                Assert.Throws<OdbcException>(() => updater.ExecuteSqlCommands(failing, connection, true));
                Assert.That(Sql("DB/CryptoDB.mdb"), Is.EqualTo("1"));
                Assert.That(updater.ExecuteSqlCommands(new[] { "insert into t values(3)", "" }, connection, true), Is.EqualTo(""));
                Assert.Throws<OdbcException>(() => updater.ExecuteSqlCommands(failing, connection));
            }
            Assert.That(Sql("DB/CryptoDB.mdb"), Is.EqualTo("1,3,2"));
        }

        [Test]
        public void CustomFileCopier_ReportsProgressAndCancels()
        {
            File.WriteAllBytes("big.bin", new byte[5 * 1024 * 1024 / 2]);
            foreach (bool cancel in new[] { false, true })
            {
                var progress = new List<double>();
                int completed = 0;
                var copier = new CustomFileCopier("big.bin", cancel + ".bin");
                copier.OnProgressChanged += (double percentage, ref bool stop) => { progress.Add(percentage); stop = cancel; };
                copier.OnComplete += () => completed++;
                copier.Copy();

                Assert.That(progress, Is.EqualTo(cancel ? new[] { 40.0 } : new[] { 40.0, 80.0, 100.0 }));
                // прерванная копия удалена, о завершении не сообщается
                Assert.That(completed, Is.EqualTo(cancel ? 0 : 1));
                Assert.That(File.Exists(cancel + ".bin") ? new FileInfo(cancel + ".bin").Length : 0, Is.EqualTo(cancel ? 0 : 5 * 1024 * 1024 / 2));
            }
        }
    }
}
