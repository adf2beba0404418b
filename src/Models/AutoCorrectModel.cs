/*
 * SQLite row that pairs two strings, What and With, under an Id the database assigns.
 */
using SQLite;

namespace EvvoTia.Models
{
    public class AutoCorrectModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string? What { get; set; }
        public string? With { get; set; }
    }
}
