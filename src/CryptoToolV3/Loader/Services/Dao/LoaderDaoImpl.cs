/*
 * Runs a loader's self-update. It reads server, proxy and version settings through ConfigManager,
 * then fetches an XML list of update packages, either from a primary web server with a fallback to
 * a secondary one or from a local directory, and keeps only the packages dated after the installed
 * version. Each package is downloaded or copied into a temp directory. InstallUpdate then waits on
 * the shared fileCompleted and flagUpdate flags, which the transfer callbacks set, and applies the
 * package manifest: SQL scripts in one ODBC transaction, folder and file changes, config edits and
 * messages. Every change is recorded as a FileBackUp first, so a failure rolls back the
 * transaction and restores the files, while the LoaderForm receives all log, progress and
 * DialogResult output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Windows;
using CryptoToolV3.Loader.Forms;
using CryptoToolV3.Loader.Models;
using CryptoToolV3.Loader.Services.Interfaces;
using LicenseLib;

namespace CryptoToolV3.Loader.Services.Dao
{
    /// <summary>
    /// Holds all state of one update run in fields shared by the form event handlers, the WebClient
    /// callbacks and the background task. LoaderForm_Loading rewrites the path fields in place, so
    /// it expects to run once per instance.
    /// </summary>
    public class LoaderDaoImpl : ILoaderDao
    {
        /// <summary>
        /// Set by StartUpdater. Every other method writes log text, colour, progress, startEnabled
        /// or DialogResult through it, so none of them may run before StartUpdater.
        /// </summary>
        private LoaderForm loaderForm;
        /// <summary>
        /// Built when the instance is created, with a file name under Application.StartupPath.
        /// SetConfigPath replaces it, and every setting this class reads or writes goes through it.
        /// </summary>
        private ConfigManager configManager = new ConfigManager(Path.Combine(Application.StartupPath, LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "txOnA1DVOF0cO6Db9zMyOA==")));
        /// <summary>
        /// A single proxy instance configured by UpdateParam. It is assigned to each new WebClient
        /// only while proxyFlag is true.
        /// </summary>
        private System.Net.WebProxy proxy = new System.Net.WebProxy();

        /// <summary>
        /// Base URLs filled by UpdateParam. File names are appended to them after a separator
        /// constant when downloads are built.
        /// </summary>
        private string srvPrimaty;
        private string srvSecondary;
        /// <summary>
        /// Assembled by UpdateParam from the host setting, an optional scheme prefix, a separator
        /// and the port setting.
        /// </summary>
        private string proxiUri;
        private string userLogin;
        private string userPass;

        /// <summary>
        /// Selects the update source. PRYMARY and SECONDARY download over the web, and LOCAL copies
        /// from localDirPath. The value starts at LOCAL and becomes PRYMARY only when the mode
        /// setting parses to 0. A failure moves it from PRYMARY to SECONDARY, and no code sets
        /// LOCAL again.
        /// </summary>
        private enum NumSRV
        {
            PRYMARY,
            SECONDARY,
            LOCAL
        }

        /// <summary>
        /// These four start as relative names, and LoaderForm_Loading prefixes each with the
        /// application-path constant. backUpFileDirPath is placed under tempDirPath, so deleting
        /// the temp directory also removes any backups.
        /// </summary>
        private string updateConfig = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "G33a+MdcbtCrsI0O0PT5Kw==");
        private string tempDirPath = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "z3ssslFyoDf3uHsExbk1cQ==");
        private string localDirPath = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "6FGRpL5OZ6wXOZaTJOVeNA==");
        private string backUpFileDirPath = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "B33P1W8PAHNkLQjDprydHQ==");

        /// <summary>
        /// Defaults to LOCAL, so unless the mode setting reads exactly 0 the update list and
        /// packages come from the local directory.
        /// </summary>
        private NumSRV srvActive = NumSRV.LOCAL;
        /// <summary>
        /// flagUpdate stays true while the current package attempt is healthy. Any failure sets it
        /// false, which ends InstallUpdate's wait, skips its remaining steps and stops the
        /// DownloadUpdates loop.
        /// </summary>
        private bool flagUpdate = false;
        /// <summary>
        /// Set by Completed_Download or copyer_OnComplete once the current package is on disk.
        /// DownloadUpdates resets it before each transfer.
        /// </summary>
        private bool fileCompleted = false;
        /// <summary>
        /// True only after UpdateParam has configured the proxy.
        /// </summary>
        private bool proxyFlag = false;
        /// <summary>
        /// Filled by ParseListUpdatesFile and then narrowed to packages newer than the installed
        /// date. DownloadUpdates walks it in that order.
        /// </summary>
        private List<UpdateItem> listUpdates = new List<UpdateItem>();
        /// <summary>
        /// Undo records for the package currently being installed. InstallUpdate clears it at the
        /// start and replays it in its catch block.
        /// </summary>
        private List<FileBackUp> listFileBackUp = new List<FileBackUp>();

        /// <summary>
        /// Passed to ZipExtractor as the first argument, together with the package file and the
        /// extraction directory.
        /// </summary>
        private string zipPath = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "aAHvOiKkKXTds0WdzBGK/Q==");
        private ZipExtractor zipExtractor = new ZipExtractor();

        /// <summary>
        /// Returns true when the trimmed mode setting equals neither of the two constants it is
        /// compared with. Any other text, including a value UpdateParam cannot parse as an integer,
        /// therefore yields true.
        /// </summary>
        public bool StartSettingsUpdater()
        {
            string updateSource = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "2Xr/7B7KfqsqdgSefViAmA==")).Trim();
            if (updateSource != LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "LU41/U9AC0kKcIoaEGPuYw==") && updateSource != LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "o5F8WGnPCZRX2loOrN1Rtg=="))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wires the form's Loading and StartProgramm events to this instance and returns whatever
        /// ShowForm returns. The update work itself starts from the Loading event.
        /// </summary>
        public DialogResult StartUpdater(Form loaderForm)
        {
            // The `as` cast keeps the form reachable from every callback in this class.
            this.loaderForm = loaderForm as LoaderForm;
            this.loaderForm.Loading += LoaderForm_Loading;
            this.loaderForm.StartProgramm += LoaderForm_StartProgramm;

            if (this.loaderForm != null)
            {
                return this.loaderForm.ShowForm();
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Setting DialogResult to OK is the signal this class uses everywhere to finish the loader
        /// successfully, here on the user's request.
        /// </summary>
        private void LoaderForm_StartProgramm()
        {
            loaderForm.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Builds the absolute paths and loads the settings on the calling thread, then does the
        /// temp cleanup and the list fetch on a background task so the form stays responsive. Every
        /// later step, including the blocking waits in InstallUpdate, runs off that thread.
        /// </summary>
        private void LoaderForm_Loading()
        {
            string appPath = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw==");
            updateConfig = Path.Combine(appPath, updateConfig);
            tempDirPath = Path.Combine(appPath, tempDirPath);
            localDirPath = Path.Combine(appPath, localDirPath);
            // Must follow the tempDirPath line, because it combines with the already-absolute temp
            // path.
            backUpFileDirPath = Path.Combine(tempDirPath, backUpFileDirPath);

            // Runs before the task starts, so srvPrimaty, the proxy and srvActive are ready when
            // DownloadListUpdates reads them.
            UpdateParam();

            // A thread-pool task has no synchronization context, so the WebClient completion
            // events raised later arrive on other threads. That is what lets the polling loop in
            // InstallUpdate see fileCompleted change.
            Task.Factory.StartNew(() =>
            {
                //Удаление временых файлов обновления
                if (Directory.Exists(tempDirPath))
                {
                    // Removing the whole temp tree clears leftovers of an earlier run, including a
                    // failed run's extracted files, package and backups. A failure here is only
                    // logged, and the run continues.
                    try
                    {
                        loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "dt0ZiBgQ5onvNq1VupoXliQMcn23IjTrJ+Yts185oQkSkmqAjS7HRWRNuL0XTeDK2sz/TDL2Suuf8ytBj4ZB13xvWMqdPEPUH/x6aUnFW8B=");
                        Directory.Delete(tempDirPath, true);
                    }
                    catch (Exception ex)
                    {
                        loaderForm.LogTextColor = Color.Red;
                        loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "AtQNhnGgjGvK9iUarYPsNw=="), ex.Message);
                    }
                }

                // Recreated either way, because the download target and the extraction both need
                // this directory.
                if (!Directory.Exists(tempDirPath))
                {
                    Directory.CreateDirectory(tempDirPath);
                }

                // Always passes the primary URL. In LOCAL mode DownloadListUpdates ignores pathSRV
                // and uses localDirPath instead.
                DownloadListUpdates(srvPrimaty, updateConfig);
            });
        }



        /// <summary>
        /// Only the manager is replaced. Values cached in fields such as srvPrimaty or proxyFlag
        /// refresh only on the next UpdateParam call.
        /// </summary>
        public void SetConfigPath(string filePath)
        {
            configManager = new ConfigManager(filePath);
        }

        /// <summary>
        /// Copies server URLs, proxy data and the source mode from the config into fields.
        /// LoaderForm_Loading calls it and so does SetIniParam, so a changed setting takes effect
        /// on later requests.
        /// </summary>
        private void UpdateParam()
        {
            //Primary and Secondary Update Server URLs
            srvPrimaty = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "qBLejvBDYuF17PHJ65QO8A=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "w77QfFdbki4/h0XLjWiNaw=="));
            srvSecondary = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "qBLejvBDYuF17PHJ65QO8A=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "kqmbu6R78wjqQhiwNn5/AA=="));

            //Proxy
            proxiUri = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ry6HYUC2i0cermqIOfszPQ=="));
            // The first five and first six characters are compared with two constants. If neither
            // matches, a default prefix is added. A value shorter than five characters makes
            // Substring throw, and the catch adds the same prefix, so for a 3-character host the
            // prefix is always added.
            try
            {
                if (proxiUri.Substring(0, 5) != LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "eKI2jxuC0EWifUWqc+1akQ==") && proxiUri.Substring(0, 6) != LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "oxdXsN3iA34Y1sLCGXKslg=="))
                {
                    proxiUri = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "xR/ZAtPr26TYA36IwiDA+A==") + proxiUri;
                }
            }
            catch
            {
                proxiUri = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "xR/ZAtPr26TYA36IwiDA+A==") + proxiUri;
            }
            // The separator and the port setting are appended after the prefix step, so the port
            // is never checked for a scheme.
            proxiUri = proxiUri + LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "tqWC41ga7NJi34iDvriovw==") + configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "LwF4RclxphlOzB1DgzO06Q=="));

            userLogin = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "HOGcFoLqMVMawwIeiLQCxg=="));
            userPass = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "CemIRwI+mjzN1YIwVGmp+g=="));

            // Only a value that parses to exactly 0 selects the web source. Missing or non-numeric
            // text is swallowed by the empty catch, and srvActive keeps its previous value.
            try
            {
                if (int.Parse(configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "2Xr/7B7KfqsqdgSefViAmA=="))) == 0)
                {
                    srvActive = NumSRV.PRYMARY;
                }
            }
            catch
            {
            }

            //Получаем состояние выбора прокси
            proxyFlag = false;
            // The raw host setting is trimmed and compared with the constant; any other value
            // turns the proxy on. proxyFlag is reset just above, so switching the proxy off in the
            // config takes effect on the next call even though proxy.Address keeps its old value.
            if (configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ry6HYUC2i0cermqIOfszPQ==")).Trim() != LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="))
            {
                //Передоваемые учетные данные
                proxy.Address = new Uri(proxiUri);
                // Local addresses are sent through the proxy as well, and the configured login and
                // password are supplied to it.
                proxy.BypassProxyOnLocal = false;
                proxy.Credentials = new NetworkCredential(userLogin, userPass);

                proxyFlag = true;
            }
        }

        /// <summary>
        /// Writes first and then reloads every cached setting, so the new value is live for the
        /// next download.
        /// </summary>
        public void SetIniParam(string SectionName, string ParamName, string ParamValue)
        {
            configManager.Write(SectionName, ParamName, ParamValue);
            UpdateParam();
        }

        /// <summary>
        /// In web mode this starts an async download of the list file into tempDirPath;
        /// Wcl_DownloadFileCompleted then parses it or falls back. In LOCAL mode it copies the list
        /// from localDirPath synchronously and parses it at the end. startEnabled is false while
        /// the request is being prepared.
        /// </summary>
        public void DownloadListUpdates(string pathSRV, string fileName)
        {
            loaderForm.startEnabled = false;

            if (srvActive != NumSRV.LOCAL)
            {
                // A new client for each call, so handlers from a previous attempt are never
                // attached twice.
                WebClient wcl = new WebClient();
                wcl.DownloadFileCompleted += new AsyncCompletedEventHandler(Wcl_DownloadFileCompleted);
                wcl.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Wcl_DownloadProgressChanged);

                if (proxyFlag)
                {
                    wcl.Proxy = proxy;
                }
                // Cleared before every fetch, so a fallback to the secondary server cannot keep
                // entries parsed from the primary.
                listUpdates.Clear();
                loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "bUxiiFXuHYCZPgYv2QmPhQk4Ef+TVDb0fb/WB5q2+ivhZYEgeCmsezTtMhErD3gL"), pathSRV);

                // A stale list file is removed first, so the parser can only read what this
                // attempt delivers.
                if (System.IO.File.Exists(System.IO.Path.Combine(tempDirPath, fileName)))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(tempDirPath, fileName));
                }

                if (!Directory.Exists(tempDirPath))
                {
                    Directory.CreateDirectory(tempDirPath);
                }

                // When the URL equals the constant, nothing is downloaded. An error is logged, and
                // from PRYMARY the code switches once to SECONDARY. From SECONDARY there is no
                // further fallback, so this recursion goes at most one level deep.
                if (pathSRV != LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="))
                {
                    wcl.DownloadFileAsync(new Uri(pathSRV + LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "bPnbs+Yv7DRabCXlHioSwg==") + fileName), System.IO.Path.Combine(tempDirPath, fileName));
                }
                else
                {
                    loaderForm.LogTextColor = Color.Red;
                    loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "0xHQvgFojiTwOFp5JnxZW/5Pb4n8o/rS8uja/Y14Rc4LSnjP/4TdPaXG1P/oM90WZYdNG+SLU08W+VU3LSjrHpG0D99MCmhyo0aHhtYwWEG=");
                    if (srvActive == NumSRV.PRYMARY)
                    {
                        srvActive = NumSRV.SECONDARY;
                        DownloadListUpdates(srvSecondary, updateConfig);
                    }
                }
                // Runs right after the async download has been started, before it completes.
                // ParseListUpdatesFile disables start again if packages are found.
                loaderForm.startEnabled = true;
            }
            else
            {
                // Local source: the list must already exist under localDirPath.
                loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "JegGxoP4vW3dVrYxHX6rEeVXZsdyc85SrsnVzwt8ZkQweyiR8fACihDtiOTXMV52");
                if (File.Exists(Path.Combine(localDirPath, updateConfig)))
                {
                    // The old temp copy is deleted, because File.Copy without overwrite throws
                    // when the target exists.
                    if (File.Exists(Path.Combine(tempDirPath, updateConfig)))
                    {
                        File.Delete(Path.Combine(tempDirPath, updateConfig));
                    }

                    try
                    {
                        loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "1crR+gHn7315Bt9+VA90zlit6gPDRCE1ec5GFdHn7CmFjKSYeREBL+WMf2L+ToDA0kcFHJZ60sHVkrv55+ZyZg==");
                        File.Copy(Path.Combine(localDirPath, updateConfig), Path.Combine(tempDirPath, updateConfig));
                    }
                    catch (Exception ex)
                    {
                        // A failed copy leaves no list in temp, so the parse check below is
                        // skipped.
                        loaderForm.LogTextColor = Color.Red;
                        loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "AtQNhnGgjGvK9iUarYPsNw=="), ex.Message);
                        loaderForm.startEnabled = true;
                    }
                }
                else
                {
                    // When no local list exists, a directory and a file are created at the raw
                    // constant paths, which are not combined with the application path the way
                    // localDirPath is. No list is copied, so this run parses nothing.
                    try
                    {
                        if (!Directory.Exists(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "6FGRpL5OZ6wXOZaTJOVeNA==")))
                        {
                            Directory.CreateDirectory(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "6FGRpL5OZ6wXOZaTJOVeNA=="));
                        }

                        if (!File.Exists(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "izU+UDKb7xEYKKtJ3o9n1oylpS50cAqD5qLl2Jz5Pac=")))
                        {
                            using (System.IO.FileStream fskey = new System.IO.FileStream(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "izU+UDKb7xEYKKtJ3o9n1oylpS50cAqD5qLl2Jz5Pac="), System.IO.FileMode.OpenOrCreate))
                            {
                                string blockData = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "3wQeMZ+414USA+1yYqnyyYsSj6ZuoAgZ0iz74eVVbOM=");
                                // UTF8Encoding(true) affects only GetPreamble, so GetBytes returns
                                // just the text bytes without a byte-order mark.
                                byte[] bytes = new System.Text.UTF8Encoding(true).GetBytes(blockData);
                                fskey.Write(bytes, 0, bytes.Length);
                                // Writing a zero-length array adds nothing to the file.
                                bytes = new byte[0];
                                fskey.Write(bytes, 0, bytes.Length);
                            }
                        }

                    }
                    catch
                    {
                        // Any failure while creating the directory or the file is logged together
                        // with the expected list path. The finally block re-enables start either
                        // way.
                        loaderForm.LogTextColor = Color.Red;
                        loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "rOsFUynVXLTXPJlowTygymuSqJGKxL7nPUsQjfatzLFgyORHP5xVNfO5bmCOEkrhIQts8hFBZOZqAUFcfFWKAQ=="), System.IO.Path.Combine(localDirPath, updateConfig));
                    }
                    finally
                    {
                        loaderForm.startEnabled = true;
                    }
                }

                // Parsing happens only when the list actually reached temp, whether by the copy
                // above or by an earlier step.
                if (File.Exists(Path.Combine(tempDirPath, updateConfig)))
                {
                    ParseListUpdatesFile(Path.Combine(tempDirPath, updateConfig));
                }
            }
        }

        /// <summary>
        /// Each child element of the root becomes an UpdateItem made of a date attribute and a
        /// relative path attribute. The items are then filtered against the installed date, and
        /// either DownloadUpdates runs or the form is closed with OK. Any exception is treated like
        /// having no updates, for example malformed XML, an unparsable date, or a non-element child
        /// that makes the XmlElement cast throw.
        /// </summary>
        public void ParseListUpdatesFile(string path)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(path);
                foreach (XmlElement element in xDoc.DocumentElement.ChildNodes)
                {
                    listUpdates.Add(new UpdateItem
                    {
                        Date = DateTime.Parse(element.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "5sWV9rCIed/OkE+uY759SA==")))
                        ,
                        Path = element.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "oO3grMaAi3Bgnx63RJDAtw=="))
                    });
                }

                // If the stored installed date cannot be read or parsed, the error is logged and
                // the method returns without setting DialogResult. The trailing startEnabled line
                // is skipped too.
                DateTime curVersionDate;
                try
                {
                    curVersionDate = GetCurrentDate(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Pn99baXBdfPBxb3zRE7SFQ=="));
                }
                catch
                {
                    loaderForm.LogTextColor = Color.Red;
                    loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "IiH2VDYPD/rjvl3sw7Dg7m9GDXNrqm6xQO+iFXHgZl/UByHNeKKaTl8YA8L2UKuK2QFBG9wGkuc/ysZP1GWr9aJ7Ir0cZq6BlD7r8bDI9RO=");
                    return;
                }


                // The comparison is strict and keeps file order. With an installed date of the
                // 10th and list entries for the 9th, 10th and 11th, only the 11th remains.
                // Packages are applied in the order the file lists them, not sorted by date.
                listUpdates = listUpdates.Where(l => l.Date > curVersionDate).ToList();


                if (listUpdates.Count > 0)
                {
                    // Start stays disabled while the packages are fetched and installed.
                    // DownloadUpdates blocks until the last package finishes, so start is
                    // re-enabled only after that.
                    loaderForm.startEnabled = false;
                    loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Pxxjlox78ntXn7NRxc8ondbZOkJQGDGDNIy8Rff2TZo=");
                    DownloadUpdates();
                }
                else
                {
                    loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "aSpzuk62pkxVph0x4EjK9lkciwhpDV1YO1Ft8OWrRp0LTorYFPf4Vv4lj52UQamr");
                    // Nothing newer is available, so the loader finishes successfully.
                    loaderForm.DialogResult = DialogResult.OK;
                }
            }
            catch
            {
                loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "aSpzuk62pkxVph0x4EjK9lkciwhpDV1YO1Ft8OWrRp0LTorYFPf4Vv4lj52UQamr");
                loaderForm.DialogResult = DialogResult.OK;
            }
            loaderForm.startEnabled = true;
        }


        /// <summary>
        /// Handles only the list download. A cancellation is ignored. An error while on PRYMARY
        /// switches to SECONDARY and retries the list; an error otherwise just re-enables start.
        /// Success hands the file to ParseListUpdatesFile on this callback thread.
        /// </summary>
        private void Wcl_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
            }
            else if (e.Error != null)
            {
                loaderForm.LogTextColor = Color.Red;
                loaderForm.LogText = e.Error.Message;
                if (srvActive == NumSRV.PRYMARY)
                {
                    srvActive = NumSRV.SECONDARY;
                    DownloadListUpdates(srvSecondary, updateConfig);
                }
                else
                {
                    loaderForm.startEnabled = true;
                }
            }
            else
            {
                loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ThCYN+E0MNIFi8IjcyiLgh+oz3Sr44zBEBt5lgxpV4UO2wVYKPqj7NZZay+6nDdo");
                ParseListUpdatesFile(System.IO.Path.Combine(tempDirPath, updateConfig));
            }
        }

        /// <summary>
        /// Chooses the source base, then for each package removes any stale temp copy, starts the
        /// download or copy, and calls InstallUpdate, which blocks until the transfer ends. The
        /// loop stops at the first package that leaves flagUpdate false, and only then is OK
        /// withheld.
        /// </summary>
        public void DownloadUpdates()
        {
            string pathSrv = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw==");
            if (srvActive != NumSRV.LOCAL)
            {
                // In LOCAL mode pathSrv keeps the constant and is not used, because the copy
                // builds its own paths from localDirPath.
                pathSrv = srvActive == NumSRV.PRYMARY ? srvPrimaty : srvSecondary;
            }

            foreach (UpdateItem updateItem in listUpdates)
            {
                // Both flags are reset before the transfer starts, because the callbacks set them
                // and InstallUpdate's wait reads them.
                fileCompleted = false;
                flagUpdate = true;
                //Удаление файлов из темп папки обновлений перед загрузкой нового
                DeleteFile(Path.Combine(tempDirPath, updateItem.Path));
                loaderForm.setProgress = 0;
                loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "mreIDUD1op4cr9h4YPm7rA=="), updateItem.Path);

                if (srvActive == NumSRV.LOCAL)
                {
                    // CustomFileCopier raises OnComplete, which sets fileCompleted, and a copy
                    // failure sets flagUpdate false through CopyFile.
                    CopyFile(Path.Combine(localDirPath, updateItem.Path), Path.Combine(tempDirPath, updateItem.Path));
                }
                else
                {
                    WebClient wcl = new WebClient();
                    wcl.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed_Download);
                    wcl.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged_Client);

                    if (proxyFlag)
                    {
                        wcl.Proxy = proxy;
                    }
                    // The URL is the server base, a separator and the package's relative path. The
                    // file is saved under tempDirPath with the same relative path, and
                    // Completed_Download reports the outcome.
                    wcl.DownloadFileAsync(new Uri(pathSrv + LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "bPnbs+Yv7DRabCXlHioSwg==") + updateItem.Path), System.IO.Path.Combine(tempDirPath, updateItem.Path));
                }
                // InstallUpdate resets flagUpdate to true after its wait, so on return the flag
                // reflects only this package's result.
                InstallUpdate(updateItem.Date, System.IO.Path.Combine(tempDirPath, updateItem.Path));

                if (!flagUpdate)
                {
                    break;
                }
            }
            // True only when the last processed package installed successfully. A successful run
            // closes the form with OK, and the flag is then cleared for any later run.
            if (flagUpdate)
            {
                loaderForm.DialogResult = DialogResult.OK;
            }
            flagUpdate = false;
           
        }

        /// <summary>
        /// Polls every 100 ms until the package is on disk, then extracts it and applies the
        /// manifest in a fixed order: SQL scripts, new folders, added or replaced files, deleted
        /// files, deleted folders, the commit, config section and key edits, then messages. Each
        /// step runs only while flagUpdate is true. Any failure ends in the catch block, which
        /// rolls back and restores the backups.
        /// </summary>
        public void InstallUpdate(DateTime zipDate, string zipFile)
        {
            do
            {
                // There is no timeout. The wait ends only when a callback sets fileCompleted or
                // clears flagUpdate.
                Thread.Sleep(100);
            } while (!fileCompleted && flagUpdate);//файл не получен - попытка окончена
            // The transfer failed, so nothing is touched and the caller sees flagUpdate false.
            if (!fileCompleted)
            {
                return;
            }

            OdbcTransaction odbcTransaction = null;
            OdbcConnection odbcConnection = null;

            // Both start from the stored values, so writing them back at the end leaves them
            // unchanged when no newer script or message is applied.
            string newVersion = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "bIQsnabXSVbSQpCx2eQHAA=="));
            string newMsgVersion = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "09zLyTUFJU3PuqGxXX1m7Q=="));

            // The package date in the format constant. It is stored as the new installed date on
            // success and shown in the failure messages.
            string newDate = zipDate.ToString(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "W4JZQxCp655gvgfYv8rWm9vlgevr9aX07BzjzDrhUU8="));

            flagUpdate = true;

            // Backups cover only this package. Undo records from an earlier, already successful
            // package are dropped here.
            listFileBackUp.Clear();

            try
            {
                loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "9qsN6n/1Jvwv28O/E997KA==");
                // Unpacks into tempDirPath, and the manifest is then loaded from a fixed file name
                // there.
                zipExtractor.ExtractFromArchive(zipPath, zipFile, tempDirPath);
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(System.IO.Path.Combine(tempDirPath, LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "8/g32gYs5PPyccraX6xOC2gtoLaosqRqvaKHQu9ZJtA=")));

                // The database step runs only when the manifest lists script nodes. The connection
                // comes from DataBaseMdbUpdater using the database path from the config, and it is
                // closed at the end of the method on both the success and the failure path.
                XmlNodeList xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "vY+yEGl6+Atvrk/DRS/tyA=="));
                //1.Обновление БД
                if (xmlNlist.Count > 0 && flagUpdate)
                {
                    string sqlScript = String.Empty;
                    DataBaseMdbUpdater dbMdbUpdater = new DataBaseMdbUpdater();
                    string dbPath = configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Fj3KhLZB65jsVFv5x0KPOQ=="));
                    odbcConnection = dbMdbUpdater.GetOpenedConnection(dbPath);

                    DateTime curDbConfigVersion;
                    try
                    {
                        // An unreadable stored database version throws into the catch block. No
                        // backups exist yet at this point, so only the log and the connection
                        // close follow.
                        curDbConfigVersion = GetCurrentDate(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "bIQsnabXSVbSQpCx2eQHAA=="));
                    }
                    catch
                    {
                        throw new Exception(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "IiH2VQWTK/oswp2iw6Dy5fv30S0Q+XBXFTevVOGFG/3XwiN5K2Gn/uoefx0OMSr8g5mW/s+oSYes4zSMXFPu+n5NGlovg0Ta6L9ddmwNNXj="));
                    }

                    // Each script node is included only when its date is strictly newer than the
                    // stored database version. newVersion takes the date text of the last included
                    // node in document order: with a stored date of 4 and nodes dated 5, 7 and 6,
                    // all three scripts run and 6 is saved.
                    foreach (XmlElement node in xmlNlist)
                    {
                        string sqlPath = System.IO.Path.Combine(tempDirPath, LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "PZ+foEAsocVu2w7gBmtKOmHwVpzEg26Idr+xH8SvqNs=") + node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "sb55agDWl5be5tzJS1fybQ==")));
                        DateTime sqlUpdateDate = DateTime.Parse(node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "5sWV9rCIed/OkE+uY759SA==")));

                        if (sqlUpdateDate > curDbConfigVersion)
                        {
                            newVersion = node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "5sWV9rCIed/OkE+uY759SA=="));
                            // Files are read with the named encoding and joined with nothing in
                            // between, so each file has to end with the statement delimiter for
                            // its last statement to survive the trimming below.
                            sqlScript += File.ReadAllText(sqlPath, Encoding.GetEncoding(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "7ZaUFrTiFbab2PH+ZjNWUw==")));
                        }
                    }
                    if (sqlScript.Length > 0)
                    {
                        loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "fwrS4NXscvFUf+Xu9wBS3Kob2MIGa3uF2NwFPI7gxdk=");

                        // The delimiter comes from the config. numOccur is the length change
                        // caused by replacing each delimiter with the constant, divided by the
                        // delimiter length.
                        string[] sqlqueries = sqlScript.Split(new string[] { configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "znQX1F8VizNXWG2O1OY8tg==")) }, StringSplitOptions.RemoveEmptyEntries);
                        int numOccur = (sqlScript.Length - sqlScript.Replace(configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "znQX1F8VizNXWG2O1OY8tg==")), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw==")).Length) / configManager.Read(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "znQX1F8VizNXWG2O1OY8tg==")).Length;
                        // While there are more pieces than numOccur, every piece equal to the
                        // current last one is removed. Where drops all equal entries, so for
                        // pieces X, Y, X one pass leaves only Y.
                        while (sqlqueries.Length > numOccur)
                        {
                            sqlqueries = sqlqueries.Where(x => x != sqlqueries[sqlqueries.Length - 1]).ToArray();
                        }
                        // The transaction starts only when there is script text. It is committed
                        // after the file steps, so a file failure also undoes the database
                        // changes.
                        odbcTransaction = odbcConnection.BeginTransaction();
                        // An empty error string means every command succeeded. Any text marks the
                        // package as failed, which skips the later steps and leads to the
                        // rollback.
                        string errors = dbMdbUpdater.ExecuteSqlCommands(sqlqueries, odbcConnection, odbcTransaction);


                        if (errors.Length > 0)
                        {
                            loaderForm.LogTextColor = Color.Red;
                            loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "QV2gtQlH7zqtz3pBI7FGhQ=="), errors);
                            flagUpdate = false;
                        }

                    }
                }

                // Folder creation also requires the package file to still exist. The parent is the
                // application path, combined with the path attribute unless that attribute equals
                // a constant, and the name attribute is appended to it.
                xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "dVnitud+MNhXLLUdo4oNjA=="));
                // 2.Создание папок
                if (xmlNlist.Count > 0 && File.Exists(zipFile) && flagUpdate)
                {
                    foreach (XmlElement node in xmlNlist)
                    {
                        string path = System.IO.Path.Combine(node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "oO3grMaAi3Bgnx63RJDAtw==")) == LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "PLL3KCwsyZs5onVE2YAOsA==") ? LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw==") : System.IO.Path.Combine(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "oO3grMaAi3Bgnx63RJDAtw=="))), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")
                            ));
                        // Only missing folders get an undo record. AddToBackUp runs before the
                        // change, so RestoreFromBackUp in the catch block can reverse the
                        // creation.
                        if (!Directory.Exists(path))
                        {
                            loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Acox24r9HdbUhOOV5Wn7wIApnVHxLD4UuR/ZmfKXtIg="), path);
                            //Добавляем был папок
                            FileBackUp filebackUp = new FileBackUp()
                            {
                                Path = path,
                                PathBackUp = System.IO.Path.Combine(backUpFileDirPath, path),
                                IsFile = false,

                            };
                            filebackUp.AddToBackUp();
                            listFileBackUp.Add(filebackUp);

                            Directory.CreateDirectory(path);
                        }
                        if (!flagUpdate)
                        {
                            break;
                        }
                    }
                }

                {
                    // 3.Добавление и замена файлов
                    xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "9wz7J3Eiuq9Iu96UkbBkEg=="));
                    // The source is the extracted copy under a subfolder constant, and the target
                    // is under the application path. A target is written when it is missing or
                    // when its MD5 differs from the source, so identical files are left alone and
                    // get no backup.
                    if (xmlNlist.Count > 0 && flagUpdate)
                    {
                        foreach (XmlElement node in xmlNlist)
                        {
                            string nodePath = System.IO.Path.Combine(tempDirPath, LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "sHpSNa919k7RhtvYIawU2g==") + node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "VtS5qe9oVLznQJeL/w/obA==")));
                            string path = System.IO.Path.Combine(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "JFvb0beX+iCZLOXeNBaIxA==")));
                            string backUpPath = System.IO.Path.Combine(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));

                            // If the extracted source is missing, GetChecksum throws, and the
                            // catch block restores whatever was changed so far.
                            if (!File.Exists(path) || (File.Exists(path) && (GetChecksum(nodePath) != GetChecksum(path))))
                            {
                                loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "QV2gtQlH7zqtz3pBI7FGhQ=="), (!File.Exists(path) ? LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Amk+n93X09yXUA2w3RxaAn2+mEojtUSAOKe8KSVp5kA=") : LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "zzIgKbAVEP50EgJ/4HFMSg==")) + backUpPath);
                                //Добавляем в лист обновленных
                                FileBackUp filebackUp = new FileBackUp()
                                {
                                    Path = path,
                                    PathBackUp = System.IO.Path.Combine(backUpFileDirPath, backUpPath),
                                    IsFile = true
                                };
                                filebackUp.AddToBackUp();
                                listFileBackUp.Add(filebackUp);

                                // CopyFile clears flagUpdate on failure, and the check below ends
                                // the loop. Any fileCompleted it sets has no effect here, because
                                // the wait is already over.
                                CopyFile(nodePath, path);
                            }
                            if (!flagUpdate)
                            {
                                break;
                            }
                        }
                    }

                    // 4.Удаление файлов
                    xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "NNhn2TCjg9vMulEOc+UnTA=="));
                    // Only files that exist are backed up and deleted. This loop has no flag
                    // check, but a failing File.Delete throws into the catch block.
                    if (xmlNlist.Count > 0 && flagUpdate)
                    {
                        foreach (XmlElement node in xmlNlist)
                        {
                            string path = System.IO.Path.Combine(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "oO3grMaAi3Bgnx63RJDAtw==")));
                            string backUpPath = System.IO.Path.Combine(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                            if (File.Exists(path))
                            {
                                //Добавляем в лист обновленных
                                FileBackUp filebackUp = new FileBackUp()
                                {
                                    Path = path,
                                    PathBackUp = System.IO.Path.Combine(backUpFileDirPath, backUpPath),
                                    IsFile = true
                                };
                                filebackUp.AddToBackUp();
                                listFileBackUp.Add(filebackUp);

                                loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Uqvz+o8WquXGnKJv0VFQkkTZu5jPgwwT151EMEK9eKg="), path);
                                File.Delete(path);
                            }
                        }
                    }

                    // 5.Удаление папок
                    xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "6QCWkLqWKtZYKIOy7l+t7A=="));
                    // Each listed folder is recorded before a recursive delete. Directory.Delete
                    // throws when the folder is absent, which sends the whole package into
                    // rollback.
                    if (xmlNlist.Count > 0 && flagUpdate)
                    {
                        foreach (XmlElement node in xmlNlist)
                        {
                            string path = System.IO.Path.Combine(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "oO3grMaAi3Bgnx63RJDAtw==")));
                            FileBackUp filebackUp = new FileBackUp()
                            {
                                Path = path,
                                PathBackUp = System.IO.Path.Combine(backUpFileDirPath, path),
                                IsFile = false
                            };
                            filebackUp.AddToBackUp();
                            listFileBackUp.Add(filebackUp);

                            loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "sQjKXOLaxh9Dtvl03HwWEeQ7HTChSvZ1Qc27k9fXhW4="), path);
                            Directory.Delete(path, true);
                            if (!flagUpdate)
                            {
                                break;
                            }
                        }
                    }
                }

                // The commit happens only if every file step succeeded, and the transaction is
                // then nulled so the catch block will not roll it back. Config edits that fail
                // later restore files and config, but the committed database changes stay.
                if (odbcTransaction != null && flagUpdate)
                {
                    odbcTransaction.Commit();
                    odbcTransaction = null;//завершена, откатывать нечего
                }



                loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "1CZS5UzK60cfmrPmxnBSg3PcbwT45KTh6/YT7sdHljm0VnNHJUKY3paS68w89s8d");

                //Обновление секций ini файла
                FileBackUp iniBackUp = new FileBackUp()
                {
                    Path = System.IO.Path.Combine(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="), configManager.GetNameConfig()),
                    PathBackUp = System.IO.Path.Combine(backUpFileDirPath, configManager.GetNameConfig()),
                    IsFile = true
                };
                iniBackUp.AddToBackUp();
                listFileBackUp.Add(iniBackUp);

                // Adds each listed section. The first failure logs, clears flagUpdate and stops
                // the loop, and every later config group is skipped by its flag check.
                xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "OiWuk3O+HFLzIsWcem2fwZ5ic+PnqOLBTAJZRq1xuyM="));
                //Добавление Секций
                if (xmlNlist.Count > 0 && flagUpdate)
                {
                    foreach (XmlElement node in xmlNlist)
                    {
                        loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "uf1YGnp29bh6tGPg8EGralstIpcIUNqL5QGy17TK7UA="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                        if (!configManager.AddSection(node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw=="))))
                        {
                            loaderForm.LogTextColor = Color.Red;
                            loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "gz/64U15k8VEz4g1AOTY6sSqpRKU5hJB3mdg6QLDWh0="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                            flagUpdate = false;
                            break;
                        }
                    }
                }

                // Deletes each listed section, with the same stop-on-first-failure rule.
                xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "5Z/hGVbRxuQIpEHxJVx9jzPaGB1hvTsQsU+Bl+zpCjY="));
                //Удаление Секций
                if (xmlNlist.Count > 0 && flagUpdate)
                {
                    foreach (XmlElement node in xmlNlist)
                    {
                        loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "5jRmqmOeLMLb+RERoQDJUOt3Xdaw67QpZVtVutKuzo8="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                        if (!configManager.DelSection(node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw=="))))
                        {
                            loaderForm.LogTextColor = Color.Red;
                            loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "CxIRylX7tl6Kmv6QDkYhSWtZvljVLwqubzFf43G55ck="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                            flagUpdate = false;
                            break;
                        }
                    }
                }

                // Adds each listed key using two attributes, with the same stop-on-first-failure
                // rule.
                xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "EzIaXgRSuHvKroMafoJ7Dg=="));
                //Обавление строки параметра в секцию Параметр ~ Ключ
                if (xmlNlist.Count > 0 && flagUpdate)
                {
                    foreach (XmlElement node in xmlNlist)
                    {
                        loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "yO7BsV+j95zAgYdpa2GFMEbcxL+7ieFwTqXY7tcV0cI="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                        if (!configManager.AddKey(node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Nn4XAbMnP6p3p0yfJYp9rg==")), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw=="))))
                        {
                            loaderForm.LogTextColor = Color.Red;
                            loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "d1wok/vUWMWSc+7hKafxaLesuVrt4ZxLy4quMfwukrw="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                            flagUpdate = false;
                            break;
                        }
                    }
                }

                // Deletes each listed key, again stopping at the first failure.
                xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "suYLikF7ovbH3LjfnK/MWg=="));
                //Удаление строки параметра в секции Параметр ~ Ключ
                if (xmlNlist.Count > 0 && flagUpdate)
                {
                    foreach (XmlElement node in xmlNlist)
                    {
                        loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "KN5BuAxrO114poxNIEtCOawplwg/+mEyYGf+AKMscSM="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                        if (!configManager.DelKey(node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Nn4XAbMnP6p3p0yfJYp9rg==")), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw=="))))
                        {
                            loaderForm.LogTextColor = Color.Red;
                            loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "9yUpPVxLwkYHdnlf8woA4GNXr1woi7AFGUek8HGckF8="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                            flagUpdate = false;
                            break;
                        }
                    }
                }

                // Sets a value from three attributes; a failed write logs the value and the name,
                // then stops.
                xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "kRejPRgV69Zyh+I/7cYBsw=="));
                //Обновление значения параметра
                if (xmlNlist.Count > 0 && flagUpdate)
                {
                    foreach (XmlElement node in xmlNlist)
                    {
                        loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "F6yw3ymFamSKB5qFaoQmOlKbAqBHeyfC7j8/T5/oqWM="), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                        if (!configManager.AddValue(node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Nn4XAbMnP6p3p0yfJYp9rg==")), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "qNQHFEP3X8HFkGaWNT8UAQ=="))))
                        {
                            loaderForm.LogTextColor = Color.Red;
                            loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ApxBIPv82kE2+5Ttc3Wa1R06uQtlPGpVY+ecjXSdFz+ILITbqL8sDrQACyhosQW7"), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "qNQHFEP3X8HFkGaWNT8UAQ==")), node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                            flagUpdate = false;
                            break;
                        }
                    }
                }

                //Шаг не выполнен - откат транзакции и восстановление из резервной копии
                if (!flagUpdate)
                {
                    throw new Exception(String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "pG/TQ2/uRzEtqqmotJ/Ii/RibmhFKKVo5uwVR4KwJ0G7LCy50KH37v+HMTp6rhIk"), newDate));
                }

                // A message is shown only when its date is newer than the stored message version.
                // If that stored version cannot be read, the exception rolls back the whole
                // package.
                xmlNlist = xDoc.GetElementsByTagName(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "w3c009N6AnEYTkjhanwF6Q=="));
                //Вывод сообщений
                if (xmlNlist.Count > 0 && flagUpdate)
                {
                    DateTime curMsgConfigVersion;
                    try
                    {
                        curMsgConfigVersion = GetCurrentDate(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "09zLyTUFJU3PuqGxXX1m7Q=="));
                    }
                    catch
                    {
                        throw new Exception(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "IiH2VJFRU/wznl1gd2Ph6xKGWzzaT4SptJUsbPACqPberlE9el5Wer6fl1M9hzC0TJdLInPBbFNTWg4tpubmWCwOL0/rATknWo5/pLukKNQ="));
                    }

                    foreach (XmlElement node in xmlNlist)
                    {
                        if (DateTime.Parse(node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "5sWV9rCIed/OkE+uY759SA=="))) > curMsgConfigVersion)
                        {
                            string htmlPath = System.IO.Path.Combine(tempDirPath, LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "bsh+oeUmp03wdkNwdpHPllkzcFqdxDVJIQRFx0FMlOU=") + node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "S14l3IpE7EM5eD1/Ce54Gw==")));
                            // Like newVersion, this keeps the date text of the last newer node in
                            // document order.
                            newMsgVersion = node.GetAttribute(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "5sWV9rCIed/OkE+uY759SA=="));
                            string html = File.ReadAllText(htmlPath, Encoding.GetEncoding(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "7ZaUFrTiFbab2PH+ZjNWUw==")));
                            // Each message runs on its own STA thread, because Windows Forms UI
                            // needs a single-threaded apartment. Join blocks the install until
                            // ShowMessage returns, so messages appear one after another.
                            Thread t = new Thread(() =>
                            {
                                loaderForm.ShowMessage(html);
                            });
                            t.SetApartmentState(ApartmentState.STA);
                            t.Start();
                            t.Join();
                        }
                    }
                }


                // The versions are saved only on success. The last key is the one
                // ParseListUpdatesFile reads as the installed date, so the next run skips this
                // package.
                if (flagUpdate)
                {
                    configManager.Write(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "bIQsnabXSVbSQpCx2eQHAA=="), newVersion);
                    configManager.Write(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "09zLyTUFJU3PuqGxXX1m7Q=="), newMsgVersion);
                    configManager.Write(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "WpfGAmugXWz+yYadouzXBA=="), LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "Pn99baXBdfPBxb3zRE7SFQ=="), newDate);

                    loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "yhNPdHjVnpLYfB1SdCe6g9DeNEbzkLxtbZg2QahmtnTXom/nA2EjxDJsXJcBnq6C"), newDate);
                }


                // Cleanup runs only on the success path. After a failure the extracted files,
                // backups and package stay in temp until the next Loading event deletes the temp
                // tree.
                System.IO.Directory.Delete(System.IO.Path.Combine(tempDirPath, LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "2jjCjJLtsIFSUoRDLm9ObQ==")), true);
                if (Directory.Exists(backUpFileDirPath))
                {
                    Directory.Delete(backUpFileDirPath, true);
                }
                File.Delete(zipFile);
            }
            catch (Exception ex)
            {
                loaderForm.LogTextColor = Color.Red;
                loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "AtQNhnGgjGvK9iUarYPsNw=="), ex.Message);
                // Keeps the failure visible to DownloadUpdates, which then stops processing
                // further packages.
                flagUpdate = false;

                if (odbcTransaction != null)
                {
                    loaderForm.LogText = LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "yobNwwli+jAJualF/OJZyr3rfcUEcos1JnstFXqgGs0=");
                    odbcTransaction.Rollback();
                    odbcTransaction = null;
                }

                //Востановления файлов из резервной копии
                foreach (FileBackUp tempFile in listFileBackUp)
                {
                    string[] errorFilesPath = tempFile.RestoreFromBackUp();
                    if (errorFilesPath[0].Length > 0)
                    {
                        loaderForm.LogTextColor = Color.Red;
                        loaderForm.LogText = errorFilesPath[0];
                    }
                    else
                    {
                        loaderForm.LogText = errorFilesPath[1];
                    }
                }

                loaderForm.LogTextColor = Color.Red;
                loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "pG/TQ2/uRzEtqqmotJ/Ii/RibmhFKKVo5uwVR4KwJ0G7LCy50KH37v+HMTp6rhIk"), newDate);
            }
            // Closed on both the success and the failure path once the try or catch block has
            // finished.
            if (odbcConnection != null)
            {
                odbcConnection.Close();
            }
        }

        /// <summary>
        /// A failed delete is logged, and clearing flagUpdate makes the pending InstallUpdate give
        /// up.
        /// </summary>
        public void DeleteFile(string file)
        {
            if (File.Exists(file))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    loaderForm.LogTextColor = Color.Red;
                    loaderForm.LogText = ex.Message;
                    flagUpdate = false;
                }
            }
        }

        /// <summary>
        /// Reads the whole file into memory and hashes it with MD5. BitConverter.ToString gives
        /// hyphen-separated hex pairs, and the constant passed to Replace is stripped from that
        /// text. Results are only compared with each other, so the format just has to stay
        /// consistent.
        /// </summary>
        private string GetChecksum(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] arrbytes = new byte[fs.Length];
                fs.Read(arrbytes, 0, (int)fs.Length);
                return BitConverter.ToString(md5.ComputeHash(arrbytes)).Replace(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "23BRen62B4iYY6wDxCFPcA=="), string.Empty);
            }
        }
        /// <summary>
        /// Deletes any existing target, then copies through CustomFileCopier, whose events drive
        /// the progress bar and fileCompleted. A missing source or a thrown exception is logged and
        /// clears flagUpdate, which ends InstallUpdate's wait or aborts the current package.
        /// </summary>
        public void CopyFile(string from, string to)
        {
            if (File.Exists(from))
            {
                try
                {
                    if (File.Exists(to))
                    {
                        File.Delete(to);
                    }
                    CustomFileCopier copyer = new CustomFileCopier(from, to);
                    copyer.OnComplete += copyer_OnComplete;
                    copyer.OnProgressChanged += copyer_OnProgressChanged;
                    copyer.Copy();
                }
                catch (Exception ex)
                {
                    loaderForm.LogTextColor = Color.Red;
                    loaderForm.LogText = ex.Message;
                    flagUpdate = false;
                }
            }
            else
            {
                loaderForm.LogTextColor = Color.Red;
                loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "I20Ub6q+wBGjZk1a2Wf6S8ejaCNUkmT0SYxUb3AbnNY="), from);
                flagUpdate = false;
            }
        }


        #region Helper Method

        /// <summary>
        /// When the trimmed setting equals the constant, a fixed fallback date is returned, so
        /// every dated entry after it counts as newer. Otherwise the untrimmed text is parsed with
        /// the current culture, and unparsable text throws, which each caller treats as an error.
        /// </summary>
        private DateTime GetCurrentDate(string Section, string Key)
        {
            if (configManager.Read(Section, Key).Trim()==LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "ouVUUy2zjN8wV47bRavyVw=="))
            {
                return new DateTime(2014, 1, 1);
            }
            else
            {
                return DateTime.Parse(configManager.Read(Section, Key));
            }
            
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Truncates toward zero, so 99.7 percent shows as 99.
        /// </summary>
        private void copyer_OnProgressChanged(double Persentage, ref bool Cancel)
        {
            loaderForm.setProgress = (int)Persentage;
        }

        /// <summary>
        /// Progress of a package download.
        /// </summary>
        private void ProgressChanged_Client(object sender, DownloadProgressChangedEventArgs e)
        {
            loaderForm.setProgress = e.ProgressPercentage;
        }

        /// <summary>
        /// Handles only package downloads. An error clears flagUpdate and success sets
        /// fileCompleted; either one releases InstallUpdate's wait. A cancellation changes neither
        /// flag.
        /// </summary>
        private void Completed_Download(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
            }
            else
            {
                if (e.Error != null)
                {
                    loaderForm.LogTextColor = Color.Red;
                    loaderForm.LogText = String.Format(LicenseOperations.StringDeCrypt("39711bde-413a-4ade-9e58-aebe5cc6f04a", "AtQNhnGgjGvK9iUarYPsNw=="), e.Error.Message);
                    flagUpdate = false;
                }
                else
                {
                    fileCompleted = true;
                }
            }
        }

        /// <summary>
        /// Completion of a local copy, which releases InstallUpdate's wait.
        /// </summary>
        private void copyer_OnComplete()
        {
            fileCompleted = true;
        }

        /// <summary>
        /// Progress of the update-list download.
        /// </summary>
        private void Wcl_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            loaderForm.setProgress = e.ProgressPercentage;
        }

        #endregion
        /// <summary>
        /// Reads straight from the current manager, so it sees a written value even before
        /// UpdateParam refreshes the cached fields.
        /// </summary>
        public string GetIniParam(string SectionName, string ParamName)
        {
            return configManager.Read(SectionName, ParamName);
        }

    }
}
