// Заглушка LicenseLib: библиотека лицензирования изготовителя не публикуется и здесь не восстанавливается.
// LicenseCheck всегда отказывает (ни ключ, ни настройка, ни дата его не проходят).
// StringDeCrypt не расшифровывает: шифр изготовителя закрыт, поэтому заглушка хранит таблицу всех пар
// (ключ, шифртекст), которые передают исходники, с открытым текстом, выбранным по тому, как его использует код.
// Пары нет в таблице - исключение. DecryptFile возвращает байты файла как есть (плагины-заглушки не зашифрованы).
using System;
using System.Collections.Generic;
using System.IO;

namespace LicenseLib
{
    public static class LicenseOperations
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Table = new Dictionary<string, Dictionary<string, string>>
        {
            // Program
            { "7621e06d-89f5-4ea2-8905-a884e9bade86", new Dictionary<string, string>
                {
                    { "KHy3g1zb2w3FPyZZUpoIxsuahjvpFJ8aJa1h3lcv51jiDSRu1tixdVLsBAjQ40d/", "CryptoToolV3_SingleInstance_Mutex" },
                    { "7uznrhBRq1BQpg0LE0qLiA==", "{0}.dll" },
                    { "NaO5z8L02Br33YcQ0/qPJw==", "Файл " },
                    { "kEHGYD+aORQEoQYHMOYaKg==", " пропал" },
                    { "jrWM1Gr7057f5F637erYog==", "Ошибка" },
                    { "3jYjQLXkuFHmeDYocB4RiQ==", "{0}.{1}" },
                }
            },
            // ZipExtractor
            { "ab76529e-1a10-46ef-a099-1e2a784f29c4", new Dictionary<string, string>
                {
                    { "Nn050L0NC2Wl/E8AkVq10IcZbMuO9P5nGqVdhsm1cbc=", "Архиватор " },
                    { "MiN/06hlEvDDXtsmcbFGAw==", " пропал" },
                    { "JuWhH7keCQJJz6ccSAKbGw==", "Архив " },
                    { "lXQU+O027rHz8lXLr+aOdw==", "x" },
                    { "/XViMj6bBPhA6XS6kwWCYQ==", " -y" },
                    { "cRK5uVY9wMNfU4v+/McGHQ==", " \"" },
                    { "ur/NyrxvnghjLvxTLCMg9A==", "\"" },
                    { "cfhoSHbIamsMpMwoKxlqog==", " -o\"" },
                    { "WAsbAAfQTkA8q6ZX4WhuUnAGFVeQhG5StwOFCqQsykE=", "Фатальная ошибка" },
                    { "Gngj7mOmMmWHOpO9Gh4at0AXrrqWkle7hw8gQQ0JiJg=", "Ошибка команды" },
                    { "PcOhcaowp+mdOI+hR4uf52rNUFCLdAaCaREPRQn/dkQ1LXqbVKwWHDi99SzU+32L", "Недостаточно памяти" },
                    { "bA3ZJR6Cf2kqKZw+nhXtlIXfg+AIF3DiLmeyT1XzVYScN+pakE3v3i0q88ICh5jE", "Операция прервана" },
                    { "0fMnGZnmahEGXfmTUDaZblE3bJWoN1pJBHtQTMng5qtVZfO9Gy3LmSgYmAFWgjvJn8XTzUHSIzmmV07vpMeNFQ==", "Неизвестная ошибка 7-Zip, код " },
                    { "Zkiku4HJ7WYAdmE7Vgfveg==", "7-Zip: " },
                }
            },
            // DataBaseMdbUpdater
            { "701f2450-bb86-41f6-9ab9-634208978310", new Dictionary<string, string>
                {
                    { "p8vsmqmCo9mDsKd0PpqkGt8ajabvoTTLYpsk0+ut5EMRbIGHWc2yCs+aaOAscz3Q", "Driver=Microsoft Access Driver (*.mdb);Database=" },
                    { "gWKwN0LFPk6isXJpJ1XOCQ==", ";" },
                    { "XX25LGLdNAUMpVN7KEDB0w==", "" },
                }
            },
            // LoaderDaoImpl, SettingsUpdateForm
            { "39711bde-413a-4ade-9e58-aebe5cc6f04a", new Dictionary<string, string>
                {
                    { "ouVUUy2zjN8wV47bRavyVw==", "" },
                    { "txOnA1DVOF0cO6Db9zMyOA==", "CryptoTool.ini" },
                    { "G33a+MdcbtCrsI0O0PT5Kw==", "update.xml" },
                    { "z3ssslFyoDf3uHsExbk1cQ==", "TempUpdate" },
                    { "6FGRpL5OZ6wXOZaTJOVeNA==", "Updates" },
                    { "B33P1W8PAHNkLQjDprydHQ==", "BackUp" },
                    { "aAHvOiKkKXTds0WdzBGK/Q==", "/usr/bin/7za" },
                    { "izU+UDKb7xEYKKtJ3o9n1oylpS50cAqD5qLl2Jz5Pac=", "Updates/update.xml" },
                    { "3wQeMZ+414USA+1yYqnyyYsSj6ZuoAgZ0iz74eVVbOM=", "<updates></updates>" },
                    // секции и ключи файла настроек
                    { "WpfGAmugXWz+yYadouzXBA==", "Update" },
                    { "2Xr/7B7KfqsqdgSefViAmA==", "UpdateSource" },
                    { "LU41/U9AC0kKcIoaEGPuYw==", "0" },
                    { "o5F8WGnPCZRX2loOrN1Rtg==", "1" },
                    { "qBLejvBDYuF17PHJ65QO8A==", "Servers" },
                    { "w77QfFdbki4/h0XLjWiNaw==", "Primary" },
                    { "kqmbu6R78wjqQhiwNn5/AA==", "Secondary" },
                    { "ry6HYUC2i0cermqIOfszPQ==", "Proxy" },
                    { "LwF4RclxphlOzB1DgzO06Q==", "ProxyPort" },
                    { "HOGcFoLqMVMawwIeiLQCxg==", "Login" },
                    { "CemIRwI+mjzN1YIwVGmp+g==", "Password" },
                    { "Pn99baXBdfPBxb3zRE7SFQ==", "UpdateDate" },
                    { "bIQsnabXSVbSQpCx2eQHAA==", "DbVersion" },
                    { "09zLyTUFJU3PuqGxXX1m7Q==", "MsgVersion" },
                    { "Fj3KhLZB65jsVFv5x0KPOQ==", "DbPath" },
                    { "znQX1F8VizNXWG2O1OY8tg==", "SqlSeparator" },
                    { "eKI2jxuC0EWifUWqc+1akQ==", "http:" },
                    { "oxdXsN3iA34Y1sLCGXKslg==", "https:" },
                    { "xR/ZAtPr26TYA36IwiDA+A==", "http://" },
                    { "tqWC41ga7NJi34iDvriovw==", ":" },
                    { "bPnbs+Yv7DRabCXlHioSwg==", "/" },
                    // список обновлений и манифест
                    { "5sWV9rCIed/OkE+uY759SA==", "date" },
                    { "oO3grMaAi3Bgnx63RJDAtw==", "path" },
                    { "S14l3IpE7EM5eD1/Ce54Gw==", "name" },
                    { "sb55agDWl5be5tzJS1fybQ==", "file" },
                    { "VtS5qe9oVLznQJeL/w/obA==", "src" },
                    { "JFvb0beX+iCZLOXeNBaIxA==", "dest" },
                    { "Nn4XAbMnP6p3p0yfJYp9rg==", "section" },
                    { "qNQHFEP3X8HFkGaWNT8UAQ==", "value" },
                    { "W4JZQxCp655gvgfYv8rWm9vlgevr9aX07BzjzDrhUU8=", "yyyy-MM-dd HH:mm:ss" },
                    { "7ZaUFrTiFbab2PH+ZjNWUw==", "windows-1251" },
                    { "8/g32gYs5PPyccraX6xOC2gtoLaosqRqvaKHQu9ZJtA=", "UpdateFiles/manifest.xml" },
                    { "2jjCjJLtsIFSUoRDLm9ObQ==", "UpdateFiles" },
                    { "sHpSNa919k7RhtvYIawU2g==", "UpdateFiles/" },
                    { "PZ+foEAsocVu2w7gBmtKOmHwVpzEg26Idr+xH8SvqNs=", "UpdateFiles/Sql/" },
                    { "bsh+oeUmp03wdkNwdpHPllkzcFqdxDVJIQRFx0FMlOU=", "UpdateFiles/Msg/" },
                    { "vY+yEGl6+Atvrk/DRS/tyA==", "Sql" },
                    { "dVnitud+MNhXLLUdo4oNjA==", "CreateFolder" },
                    { "PLL3KCwsyZs5onVE2YAOsA==", "/" },
                    { "9wz7J3Eiuq9Iu96UkbBkEg==", "AddFile" },
                    { "NNhn2TCjg9vMulEOc+UnTA==", "DeleteFile" },
                    { "6QCWkLqWKtZYKIOy7l+t7A==", "DeleteFolder" },
                    { "OiWuk3O+HFLzIsWcem2fwZ5ic+PnqOLBTAJZRq1xuyM=", "IniFileAddSection" },
                    { "5Z/hGVbRxuQIpEHxJVx9jzPaGB1hvTsQsU+Bl+zpCjY=", "IniFileDelSection" },
                    { "EzIaXgRSuHvKroMafoJ7Dg==", "IniFileAddKey" },
                    { "suYLikF7ovbH3LjfnK/MWg==", "IniFileDelKey" },
                    { "kRejPRgV69Zyh+I/7cYBsw==", "IniFileSetValue" },
                    { "w3c009N6AnEYTkjhanwF6Q==", "Message" },
                    { "23BRen62B4iYY6wDxCFPcA==", "-" },
                    // сообщения журнала загрузчика
                    { "dt0ZiDpO4bxhQu8VohuBlzHJag48PiKgS+Lip565vQkWzkjDfP6YIEWHpF2KVfXU9vs/ASU1Jklc4mfFj3SV86lyKChgQMQJN/r0nDyST3F=", "Удаление временных файлов обновления" },
                    { "AtQNhnGgjGvK9iUarYPsNw==", "Сбой: {0}" },
                    { "QV2gtQlH7zqtz3pBI7FGhQ==", "{0}" },
                    { "bUxiiFXuHYCZPgYv2QmPhQk4Ef+TVDb0fb/WB5q2+ivhZYEgeCmsezTtMhErD3gL", "Подключение к серверу {0}" },
                    { "0xHQvoHyyvLkCCn2VomKW/9Om7z1j/mE7pwt/B51Rq2LIlqF/4OaAbBL5K/yY96CQGuSV+KAN28Z+UW0LBquDaU5J95TLgops3uDgzBpXVL=", "Не указан адрес сервера обновлений" },
                    { "JegGxoP4vW3dVrYxHX6rEeVXZsdyc85SrsnVzwt8ZkQweyiR8fACihDtiOTXMV52", "Поиск обновлений в папке" },
                    { "1crR+gHn7315Bt9+VA90zlit6gPDRCE1ec5GFdHn7CmFjKSYeREBL+WMf2L+ToDA0kcFHJZ60sHVkrv55+ZyZg==", "Копирование списка обновлений" },
                    { "rOsFUynVXLTXPJlowTygymuSqJGKxL7nPUsQjfatzLFgyORHP5xVNfO5bmCOEkrhIQts8hFBZOZqAUFcfFWKAQ==", "Не удалось создать список {0}" },
                    { "IiH2VQVPX/rmid1pn9Lr7q2TLLBihd4fJZ+uQVJaYk/YQiIDrWLeNk7MQ9G5MGoF5XIOX7pHoeb/vbOQ6FBa9fX6Xr0pQi0LuV1s8cCW5LQ=", "Неверная дата обновления в настройках" },
                    { "IiH2VYVCC/ojjk7fz0Im3vn02L2D+IDQYThmQPYYT/6PkgH2P5Zg/hlxbz1CGDv3j2fH/l+oAMtb5xJUAMXc+g0ZDjwhi6Ty8M8gkpvHHEd=", "Неверная версия базы данных в настройках" },
                    { "IiH2VDUES/girr1mn1Ms2zBVVqadG4YcqJQftZKMzFfxgeY7jv3Jqa9vq8E6kcZ4NBjZNpIUzVCWXz8cgsqqIMfCU7/zXPniPb1/pXjfOKI=", "Неверная версия сообщений в настройках" },
                    { "Pxxjlox78ntXn7NRxc8ondbZOkJQGDGDNIy8Rff2TZo=", "Есть обновления" },
                    { "aSpzuk62pkxVph0x4EjK9lkciwhpDV1YO1Ft8OWrRp0LTorYFPf4Vv4lj52UQamr", "Обновлений не найдено" },
                    { "ThCYN+E0MNIFi8IjcyiLgh+oz3Sr44zBEBt5lgxpV4UO2wVYKPqj7NZZay+6nDdo", "Список обновлений скачан" },
                    { "mreIDUD1op4cr9h4YPm7rA==", "Файл {0}" },
                    { "9qsN6n/1Jvwv28O/E997KA==", "Архив..." },
                    { "fwrS4NXscvFUf+Xu9wBS3Kob2MIGa3uF2NwFPI7gxdk=", "Обновление базы" },
                    { "Acox24r9HdbUhOOV5Wn7wIApnVHxLD4UuR/ZmfKXtIg=", "Создание папки {0}" },
                    { "Amk+n93X09yXUA2w3RxaAn2+mEojtUSAOKe8KSVp5kA=", "Добавление " },
                    { "zzIgKbAVEP50EgJ/4HFMSg==", "Замена " },
                    { "Uqvz+o8WquXGnKJv0VFQkkTZu5jPgwwT151EMEK9eKg=", "Удаление файла {0}" },
                    { "sQjKXOLaxh9Dtvl03HwWEeQ7HTChSvZ1Qc27k9fXhW4=", "Удаление папки {0}" },
                    { "1CZS5UzK60cfmrPmxnBSg3PcbwT45KTh6/YT7sdHljm0VnNHJUKY3paS68w89s8d", "Обновление настроек" },
                    { "uf1YGnp29bh6tGPg8EGralstIpcIUNqL5QGy17TK7UA=", "Новая секция {0}" },
                    { "gz/64U15k8VEz4g1AOTY6sSqpRKU5hJB3mdg6QLDWh0=", "Сбой создания {0}" },
                    { "5jRmqmOeLMLb+RERoQDJUOt3Xdaw67QpZVtVutKuzo8=", "Удалить секцию {0}" },
                    { "CxIRylX7tl6Kmv6QDkYhSWtZvljVLwqubzFf43G55ck=", "Сбой удаления {0}" },
                    { "yO7BsV+j95zAgYdpa2GFMEbcxL+7ieFwTqXY7tcV0cI=", "Новый ключ {0}" },
                    { "d1wok/vUWMWSc+7hKafxaLesuVrt4ZxLy4quMfwukrw=", "Ключ {0} не создан" },
                    { "KN5BuAxrO114poxNIEtCOawplwg/+mEyYGf+AKMscSM=", "Удалить ключ {0}" },
                    { "9yUpPVxLwkYHdnlf8woA4GNXr1woi7AFGUek8HGckF8=", "Ключ {0} не удалён" },
                    { "F6yw3ymFamSKB5qFaoQmOlKbAqBHeyfC7j8/T5/oqWM=", "Значение ключа {0}" },
                    { "ApxBIPv82kE2+5Ttc3Wa1R06uQtlPGpVY+ecjXSdFz+ILITbqL8sDrQACyhosQW7", "Ключ {1}: не записано {0}" },
                    { "yhNPdHjVnpLYfB1SdCe6g9DeNEbzkLxtbZg2QahmtnTXom/nA2EjxDJsXJcBnq6C", "Установлено обновление {0}" },
                    { "yobNwwli+jAJualF/OJZyr3rfcUEcos1JnstFXqgGs0=", "Откат транзакции" },
                    { "pG/TQ2/uRzEtqqmotJ/Ii/RibmhFKKVo5uwVR4KwJ0G7LCy50KH37v+HMTp6rhIk", "Ошибка обновления {0}" },
                    { "I20Ub6q+wBGjZk1a2Wf6S8ejaCNUkmT0SYxUb3AbnNY=", "Файл {0} не найден" },
                }
            },
        };

        // Лицензия изготовителя здесь недоступна: загружать нечего
        public static void LicenseLoad()
        {
        }

        // Проверка всегда отказывает: программа завершается здесь
        public static void LicenseCheck()
        {
            Console.Error.WriteLine("Лицензия не найдена или недействительна. Работа программы прекращена.");
            Environment.Exit(1);
        }

        public static string StringDeCrypt(string key, string text)
        {
            Dictionary<string, string> strings;
            string plain;
            if (!Table.TryGetValue(key, out strings) || !strings.TryGetValue(text, out plain))
            {
                throw new ArgumentException(String.Format("Строка {0} с ключом {1} отсутствует в таблице заглушки", text, key));
            }
            return plain;
        }

        public static byte[] DecryptFile(string path)
        {
            return File.ReadAllBytes(path);
        }
    }
}
