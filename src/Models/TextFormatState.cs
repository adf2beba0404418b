/*
 * Records whether bold, italics and underline are toggled on.
 */
namespace EvvoTia.Models
{

    public class TextFormatState
    {
        public bool IsBoldToggled { get; set; }
        public bool IsItalicsToggled { get; set; }
        public bool IsUnderlineToggled { get; set; }
    }
}
