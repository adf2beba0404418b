/*
 * SQLite row of per-user settings: saved login fields, a serialized toolbar layout, editor theme,
 * zoom and display options, notes window size, layout orientation, and prompt and volume
 * preferences. UserMetadataRepository reads and writes it as the table's first row.
 */
using SQLite;

namespace EvvoTia.Models
{

    public class UserMetadata
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public bool RememberMe { get; set; }

        public byte[]? QuickAccessToolbarLayoutBytes { get; set; }

        public WordDocumentTheme WordDocumentTheme { get; set; }
        public double ZoomFactor { get; set; }

        public bool ShowParagraphMark { get; set; }

        public bool LoadSpanishDictionary { get; set; }

        public int NotesWindowWidth { get; set; }

        public int NotesWindowHeight { get; set; }

        public bool AutoPauseWhileTyping { get; set; }

        public DocumentsContainerOrientation DocumentsContainerOrientation { get; set; }
        public bool DisableJobInstructionsPrompt { get; set; }

        /// <summary>
        /// Nullable, so a volume that was never stored reads as null and can be told apart from a
        /// stored 0.
        /// </summary>
        public int? NotificationVolumePercent { get; set; }

        public bool HideChatbotOnDocumentTab { get; set; }
    }

}
