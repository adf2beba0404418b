/*
 * Shapes for deserializing a LanguageTool check response: a warnings flag and a list of matches.
 * Each match carries a message, its offset and length in the checked text, a context snippet and
 * suggested replacements.
 */
namespace EvvoTia.Models
{
    public class LanguageToolModel
    {
        public LanguageToolWarnings? warnings { get; set; }
        public List<LanguageToolMatch> matches { get; set; }

        public LanguageToolModel()
        {
            // Starts empty so matches is not null when the JSON leaves it out.
            matches = new();
        }
    }
    public class LanguageToolWarnings
    {
        public bool incompleteResults { get; set; }
    }

    public class LanguageToolMatch
    {
        public string? message { get; set; }
        public int offset { get; set; }
        public int length { get; set; }
        public LanguageToolContext? context { get; set; }

        public List<LanguageToolReplacement> replacements { get; set; }

        public LanguageToolMatch()
        {
            replacements = new();
        }
    }

    public class LanguageToolReplacement
    {
        public string? value { get; set; }
    }

    public class LanguageToolContext
    {
        public string? text { get; set; }
        public int offset { get; set; }
        public int length { get; set; }
    }

}
