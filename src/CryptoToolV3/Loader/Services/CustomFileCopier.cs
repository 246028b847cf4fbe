using System.IO;

namespace CryptoToolV3.Loader.Services
{
    public delegate void ProgressChangeDelegate(double Percentage, ref bool Cancel);
    public delegate void Completedelegate();

    public class CustomFileCopier
    {
        public string SourceFilePath { get; set; }
        public string DestFilePath { get; set; }
        public event ProgressChangeDelegate OnProgressChanged;
        public event Completedelegate OnComplete;

        public CustomFileCopier(string Source, string Dest)
        {
            this.SourceFilePath = Source;
            this.DestFilePath = Dest;
            OnProgressChanged += delegate (double Percentage, ref bool Cancel) { };            
            OnComplete += delegate () { return; };
        }

        public void Copy()
        {
            byte[] buffer = new byte[1024 * 1024]; // 1MB buffer
            bool cancelFlag = false;            

            using (FileStream source = new FileStream(SourceFilePath, FileMode.Open, FileAccess.Read))
            {
                long fileSize = source.Length;
                using (FileStream dest = new FileStream(DestFilePath, FileMode.CreateNew, FileAccess.Write))
                {
                    long totalBytes = 0;
                    int currBytes = 0;
                    while ((currBytes = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        totalBytes += currBytes;
                        double percentage = totalBytes * 100.0 / fileSize;

                        dest.Write(buffer, 0, currBytes);

                        cancelFlag = false;
                        OnProgressChanged(percentage, ref cancelFlag);
                        if (cancelFlag == true)
                        {                            
                            break;
                        }
                    }
                }                
            }
            if (cancelFlag == true)
            {
                File.Delete(DestFilePath);//прерванная копия не остаётся
                return;
            }
            OnComplete();
        }
    }
}
