using LicenseLib;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CryptoToolV3.Loader.Services
{
    public class ZipExtractor
    {
        private const string CryptKey = "ab76529e-1a10-46ef-a099-1e2a784f29c4";

        public void ExtractFromArchive(string archiver, string archiveName, string outputFolder)
        {

            try
            {
                //Check archiver, archive and output folder
                if (!File.Exists(archiver))
                {
                    throw new Exception(LicenseOperations.StringDeCrypt(CryptKey, "Nn050L0NC2Wl/E8AkVq10IcZbMuO9P5nGqVdhsm1cbc=") + archiver + LicenseOperations.StringDeCrypt(CryptKey, "MiN/06hlEvDDXtsmcbFGAw=="));
                }
                if (!File.Exists(archiveName))
                {
                    throw new Exception(LicenseOperations.StringDeCrypt(CryptKey, "JuWhH7keCQJJz6ccSAKbGw==") + archiveName + LicenseOperations.StringDeCrypt(CryptKey, "MiN/06hlEvDDXtsmcbFGAw=="));
                }
                if (!Directory.Exists(outputFolder))
                {
                    Directory.CreateDirectory(outputFolder);
                }

                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = archiver;
                info.Arguments = LicenseOperations.StringDeCrypt(CryptKey, "lXQU+O027rHz8lXLr+aOdw==");
                info.Arguments += LicenseOperations.StringDeCrypt(CryptKey, "/XViMj6bBPhA6XS6kwWCYQ==");
                info.Arguments += LicenseOperations.StringDeCrypt(CryptKey, "cRK5uVY9wMNfU4v+/McGHQ==") + archiveName + LicenseOperations.StringDeCrypt(CryptKey, "ur/NyrxvnghjLvxTLCMg9A==");
                info.Arguments += LicenseOperations.StringDeCrypt(CryptKey, "cfhoSHbIamsMpMwoKxlqog==") + outputFolder + LicenseOperations.StringDeCrypt(CryptKey, "ur/NyrxvnghjLvxTLCMg9A==");
                info.WindowStyle = ProcessWindowStyle.Hidden;
                int processExitCode = 0;
                using (Process tzipProcess = Process.Start(info))
                {
                    tzipProcess.WaitForExit();
                    processExitCode = tzipProcess.ExitCode;
                }
                if (processExitCode != 0 && processExitCode != 1)
                {
                    using (Process zipProcess = Process.Start(info))
                    {
                        Thread.Sleep(1000);
                        zipProcess.WaitForExit();
                        int exitCode = zipProcess.ExitCode;
                        switch (exitCode)
                        {
                            case (0):
                                break;

                            case (1):
                                break;

                            case (2):
                                throw new Exception(LicenseOperations.StringDeCrypt(CryptKey, "WAsbAAfQTkA8q6ZX4WhuUnAGFVeQhG5StwOFCqQsykE="));

                            case (7):
                                throw new Exception(LicenseOperations.StringDeCrypt(CryptKey, "Gngj7mOmMmWHOpO9Gh4at0AXrrqWkle7hw8gQQ0JiJg="));

                            case (8):
                                throw new Exception(LicenseOperations.StringDeCrypt(CryptKey, "PcOhcaowp+mdOI+hR4uf52rNUFCLdAaCaREPRQn/dkQ1LXqbVKwWHDi99SzU+32L"));

                            case (225):
                                throw new Exception(LicenseOperations.StringDeCrypt(CryptKey, "bA3ZJR6Cf2kqKZw+nhXtlIXfg+AIF3DiLmeyT1XzVYScN+pakE3v3i0q88ICh5jE"));

                            default:
                                throw new Exception(LicenseOperations.StringDeCrypt(CryptKey, "0fMnGZnmahEGXfmTUDaZblE3bJWoN1pJBHtQTMng5qtVZfO9Gy3LmSgYmAFWgjvJn8XTzUHSIzmmV07vpMeNFQ==") + zipProcess.ExitCode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(LicenseOperations.StringDeCrypt(CryptKey, "Zkiku4HJ7WYAdmE7Vgfveg==") + ex.Message);
            }
        }
    }
}
