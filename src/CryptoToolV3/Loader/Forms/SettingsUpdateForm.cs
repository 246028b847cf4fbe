using System.Windows.Forms;
using CryptoToolV3.Loader.Services.Interfaces;
using LicenseLib;

namespace CryptoToolV3.Loader.Forms
{
    //Настройки обновления: источник, серверы, прокси
    public class SettingsUpdateForm : Form
    {
        private const string CryptKey = "39711bde-413a-4ade-9e58-aebe5cc6f04a";

        private ILoaderDao loaderDao;
        private ComboBox sourceBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
        //секция, ключ, поле ввода
        private static readonly string[,] textParams =
        {
            { "qBLejvBDYuF17PHJ65QO8A==", "w77QfFdbki4/h0XLjWiNaw==", "Основной сервер" },
            { "qBLejvBDYuF17PHJ65QO8A==", "kqmbu6R78wjqQhiwNn5/AA==", "Резервный сервер" },
            { "WpfGAmugXWz+yYadouzXBA==", "ry6HYUC2i0cermqIOfszPQ==", "Прокси" },
            { "WpfGAmugXWz+yYadouzXBA==", "LwF4RclxphlOzB1DgzO06Q==", "Порт прокси" },
            { "WpfGAmugXWz+yYadouzXBA==", "HOGcFoLqMVMawwIeiLQCxg==", "Логин" },
            { "WpfGAmugXWz+yYadouzXBA==", "CemIRwI+mjzN1YIwVGmp+g==", "Пароль" },
        };
        private TextBox[] textBoxes = new TextBox[textParams.GetLength(0)];

        public SettingsUpdateForm(ILoaderDao loaderDao)
        {
            this.loaderDao = loaderDao;
            Text = "Настройки обновления";
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
            sourceBox.Items.AddRange(new object[] { "0 - сервер обновлений", "1 - локальная папка" });
            sourceBox.SelectedIndex = GetParam("WpfGAmugXWz+yYadouzXBA==", "2Xr/7B7KfqsqdgSefViAmA==") == Decrypt("o5F8WGnPCZRX2loOrN1Rtg==") ? 1 : 0;
            table.Controls.Add(new Label { Text = "Источник обновлений", AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(sourceBox);
            for (int i = 0; i < textBoxes.Length; i++)
            {
                textBoxes[i] = new TextBox { Width = 250, Text = GetParam(textParams[i, 0], textParams[i, 1]), UseSystemPasswordChar = i == 5 };
                table.Controls.Add(new Label { Text = textParams[i, 2], AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(textBoxes[i]);
            }

            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            okButton.Click += (s, e) => Save();
            table.Controls.Add(okButton);
            table.Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.Add(table);
        }

        private string Decrypt(string text)
        {
            return LicenseOperations.StringDeCrypt(CryptKey, text);
        }

        private string GetParam(string section, string key)
        {
            return loaderDao.GetIniParam(Decrypt(section), Decrypt(key)).Trim();
        }

        private void Save()
        {
            for (int i = 0; i < textBoxes.Length; i++)
            {
                loaderDao.SetIniParam(Decrypt(textParams[i, 0]), Decrypt(textParams[i, 1]), textBoxes[i].Text.Trim());
            }
            loaderDao.SetIniParam(Decrypt("WpfGAmugXWz+yYadouzXBA=="), Decrypt("2Xr/7B7KfqsqdgSefViAmA=="), Decrypt(sourceBox.SelectedIndex == 1 ? "o5F8WGnPCZRX2loOrN1Rtg==" : "LU41/U9AC0kKcIoaEGPuYw=="));
        }
    }
}
