// Заглушка плагина CryptoToolLibraryV3: настоящее главное окно программы - отдельный продукт, здесь недоступен.
// Start открывает пустое главное окно "CryptoToolV3" с путём к базе данных и возвращается, когда его закроют.
using System.Windows.Forms;

namespace CryptoToolLibraryV3
{
    public class CryptoToolLibraryV3
    {
        public void Start(string dbPath, bool developerVersion)
        {
            Form mainForm = new Form { Text = "CryptoToolV3", Width = 600, Height = 300 };
            mainForm.Controls.Add(new Label { Dock = DockStyle.Fill, Text = "База данных: " + dbPath });
            Application.Run(mainForm);
        }
    }
}
