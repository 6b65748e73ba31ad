/*
 * A SQLite row for one hide: the public and private texts, the secret text built from them, the
 * save time and a nullable favorite flag.
 */
using System;
using SQLite;

namespace SecretText.Models
{
    public class HiddenPageItem
    {
        [PrimaryKey, AutoIncrement]
        public long ID { get; set; }
        public string PublicText { get; set; }
        public string PrivateText { get; set; }
        public string SecretText { get; set; }
        public DateTime SaveDate { get; set; }
        public bool? IsFavorite { get; set; }
    }
}
