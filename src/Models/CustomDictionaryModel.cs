/*
 * SQLite row holding one Word under an Id the database assigns.
 */
using SQLite;

namespace EvvoTia.Models
{
    public class CustomDictionaryModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Word { get; set; }
    }
}
