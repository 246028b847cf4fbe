// Заглушка плагина DBUpdate: настоящий плагин обновления базы - отдельный продукт, здесь недоступен.
// Start проверяет только, что файл базы данных на месте: пустая строка - можно продолжать, иначе текст ошибки.
using System.IO;

namespace DBUpdate
{
    public class DBUpdate
    {
        public string Start(string dbPath)
        {
            string path = dbPath.Replace('\\', Path.DirectorySeparatorChar);
            return File.Exists(path) ? string.Empty : "База данных не найдена: " + path;
        }
    }
}
