using System;

namespace CryptoToolV3.Loader.Models
{
    //Обновление из списка обновлений
    public class UpdateItem
    {
        public DateTime Date { get; set; }
        public string Path { get; set; }
    }
}
