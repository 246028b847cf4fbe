using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CryptoToolV3.Properties;

namespace CryptoToolV3.Loader.Forms
{
    //Окно загрузчика обновлений
    public class LoaderForm : Form
    {
        public event Action Loading;//окно показано, запуск проверки обновлений
        public event Action StartProgramm;//нажата кнопка запуска

        private RichTextBox logBox = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BackColor = SystemColors.Window };
        private ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };
        private Button startButton = new Button { Dock = DockStyle.Bottom, Height = 40, Text = "Запуск", Image = Resources.arrow_elliepse, ImageAlign = ContentAlignment.MiddleLeft };
        private Color logTextColor = Color.Black;

        public LoaderForm()
        {
            Text = "Загрузка обновлений CryptoToolV3";
            Size = new Size(600, 400);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(logBox);
            Controls.Add(progressBar);
            Controls.Add(startButton);
            startButton.Click += (s, e) => StartProgramm?.Invoke();
            Shown += (s, e) => Loading?.Invoke();
        }

        public DialogResult ShowForm()
        {
            return ShowDialog();
        }

        //Свойства задаются из фонового потока загрузчика
        private void OnForm(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        public Color LogTextColor
        {
            set { logTextColor = value; }
        }

        //Добавить строку в журнал цветом LogTextColor
        public string LogText
        {
            set
            {
                Color color = logTextColor;
                logTextColor = Color.Black;
                OnForm(() =>
                {
                    logBox.SelectionStart = logBox.TextLength;
                    logBox.SelectionColor = color;
                    logBox.AppendText(value + Environment.NewLine);
                });
            }
        }

        public int setProgress
        {
            set { OnForm(() => progressBar.Value = Math.Max(0, Math.Min(100, value))); }
        }

        public bool startEnabled
        {
            set { OnForm(() => startButton.Enabled = value); }
        }

        public new DialogResult DialogResult
        {
            get { return base.DialogResult; }
            set { OnForm(() => base.DialogResult = value); }
        }

        //Показать HTML сообщение обновления
        public void ShowMessage(string html)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(ShowMessage), html);
                return;
            }
            string text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, @"<br[^>]*>|</p>", Environment.NewLine), "<[^>]*>", String.Empty)).Trim();
            using (Form messageForm = new Form { Text = "Сообщение", Size = new Size(500, 350), StartPosition = FormStartPosition.CenterParent })
            {
                messageForm.Controls.Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Text = text });
                messageForm.Controls.Add(new Button { Dock = DockStyle.Bottom, Text = "OK", DialogResult = DialogResult.OK });
                messageForm.ShowDialog(this);
            }
        }
    }
}
