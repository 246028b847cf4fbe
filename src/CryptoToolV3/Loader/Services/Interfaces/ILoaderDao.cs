using System.Windows.Forms;

namespace CryptoToolV3.Loader.Services.Interfaces
{
    public interface ILoaderDao
    {
        bool StartSettingsUpdater();
        DialogResult StartUpdater(Form loaderForm);
        string GetIniParam(string SectionName, string ParamName);
        void SetIniParam(string SectionName, string ParamName, string ParamValue);
    }
}
