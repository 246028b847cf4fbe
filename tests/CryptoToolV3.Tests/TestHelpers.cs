using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CryptoToolV3.Loader.Forms;
using CryptoToolV3.Loader.Services.Dao;
using NUnit.Framework;

[assembly: Apartment(ApartmentState.STA)]

namespace CryptoToolV3.Tests
{
    static class TestHelpers
    {
        public static readonly string ProgramDir = TestContext.CurrentContext.TestDirectory;

        // Новая папка программы с файлом базы данных; она же рабочая папка
        public static string NewProgramFolder(bool withDb = true)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ct3-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "DB"));
            Environment.CurrentDirectory = dir;
            if (withDb)
            {
                Sql("DB/CryptoDB.mdb", "create table t(id integer)", "insert into t values(1)");
            }
            return dir;
        }

        public static string Sql(string db, params string[] commands)
        {
            var updater = new Loader.Services.DataBaseMdbUpdater();
            using (var connection = updater.GetOpenedConnection(db))
            {
                if (commands.Length > 0)
                {
                    return updater.ExecuteSqlCommands(commands, connection);
                }
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "select group_concat(id) from t";
                    return command.ExecuteScalar().ToString();
                }
            }
        }

        // Ждать окно, для которого match (в его потоке) вернёт true, и выполнить действие в его потоке; every - с каждым таким окном
        public static Thread OnForm(Func<Form, bool> match, Action<Form> action, bool every = false)
        {
            var thread = new Thread(() =>
            {
                var done = new List<Form>();
                for (int i = 0; i < 600; i++)
                {
                    Thread.Sleep(100);
                    Form form = null;
                    try
                    {
                        form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !done.Contains(f) && f.Visible && f.IsHandleCreated && (bool)f.Invoke(match, f));
                        if (form != null)
                        {
                            form.Invoke(action, form);
                            if (!every) return;
                            done.Add(form);
                        }
                    }
                    catch (InvalidOperationException) { }
                }
            }) { IsBackground = true };
            thread.Start();
            return thread;
        }

        public static string Log(Form form)
        {
            return form.Controls.OfType<RichTextBox>().First().Text;
        }

        // Проверка обновлений загрузчиком; окно закрывает LoaderDaoImpl, иначе тест по готовности ready
        public static DialogResult RunLoader(string dir, out string log, Func<Form, bool> ready = null, Action<Form> then = null)
        {
            var dao = new LoaderDaoImpl();
            dao.SetConfigPath(Path.Combine(dir, "CryptoTool.ini"));
            var form = new LoaderForm();
            string text = null;
            form.FormClosing += (s, e) => text = Log(form);
            OnForm(f => f == form && ready != null && ready(f), then ?? (f => f.Close()));
            DialogResult result = dao.StartUpdater(form);
            log = text;
            return result;
        }

        public static void WriteIni(string path, string text)
        {
            File.WriteAllText(path, text.Replace("'", "\""));
        }

        // Архив обновления: files - пары (путь в UpdateFiles, содержимое)
        public static void MakeArchive(string archive, params string[] files)
        {
            string stage = Path.Combine(Path.GetTempPath(), "ct3-stage-" + Guid.NewGuid().ToString("N"));
            for (int i = 0; i < files.Length; i += 2)
            {
                string path = Path.Combine(stage, "UpdateFiles", files[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, files[i + 1].Replace("'", "\""), Encoding.GetEncoding("windows-1251"));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(archive)));
            using (var zip = Process.Start(new ProcessStartInfo("7za", "a -bd \"" + Path.GetFullPath(archive) + "\" UpdateFiles") { WorkingDirectory = stage, UseShellExecute = false, RedirectStandardOutput = true }))
            {
                zip.StandardOutput.ReadToEnd();
                zip.WaitForExit();
            }
            Directory.Delete(stage, true);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Сервер обновлений на 127.0.0.1 (host "*" - на всех адресах): раздаёт файлы папки folder
        public static HttpListener Serve(string folder, int port, string host = "127.0.0.1")
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        string path = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                        if (File.Exists(path))
                        {
                            byte[] bytes = File.ReadAllBytes(path);
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        }
                        else
                        {
                            context.Response.StatusCode = 404;
                        }
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }
    }
}
