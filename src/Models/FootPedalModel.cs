/*
 * Pairs a foot pedal's GUID with its display name.
 */
namespace EvvoTia.Models
{
    public class FootPedalModel
    {
        public Guid FootPedalGuid { get; set; }
        public string? FootPedalName { get; set; }
    }
}
