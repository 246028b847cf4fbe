using CryptoToolV3.Loader.Forms;
using CryptoToolV3.Loader.Services.Dao;
using CryptoToolV3.Loader.Services.Interfaces;

namespace CryptoToolV3.Loader.Services
{
    public class LoaderProgramm
    {
        private ILoaderDao loaderDao = new LoaderDaoImpl();
        private LoaderForm loaderForm = new LoaderForm();

        public bool Start()
        {
            bool startProg = true;
            if (loaderDao.StartSettingsUpdater())//настройки перезаписаны и необходимо Переподключить БД
            {
                SettingsUpdateForm settingsUpdateForm = new SettingsUpdateForm(loaderDao);
                if (settingsUpdateForm.ShowDialog() != System.Windows.Forms.DialogResult.OK) { startProg = false; }
            }

            if (startProg)
            {//запускаем проверку обновлений
                if (loaderDao.StartUpdater(loaderForm) != System.Windows.Forms.DialogResult.OK) { startProg = false; }
            }
            return startProg;
        }
    }
}
