/*
 * SQLite row of foot pedal settings: a PedalType for each of three buttons, three second counts
 * and a play/stop tap flag. FootPedalMetadataRepository keeps it as a single row.
 */
using SQLite;

namespace EvvoTia.Models
{
    public class FootPedalMetadataModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public PedalType Button0PedalType { get; set; }
        public PedalType Button1PedalType { get; set; }
        public PedalType Button2PedalType { get; set; }
        public int PedalBackSeconds { get; set; }
        public int PedalForwardSeconds { get; set; }
        public int SnapBackSeconds { get; set; }

        public bool OneTapPlayOneTapStop { get; set; }
    }
}
