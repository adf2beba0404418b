/*
 * Loads a word list from the API service whenever parameters are set, filters it by the search
 * text without regard to case, sends a chosen word to the main form, and flags words that contain
 * certain listed phrases.
 */
using Microsoft.AspNetCore.Components;
using EvvoTia.Services;

namespace EvvoTia.Pages
{
    public partial class EvlaLinWordList
    {
        [Parameter]
        public NotificationService NotificationService { get; set; }
        private List<string> _evlalinWords = [];
        private string _search = "";

        protected override async Task OnParametersSetAsync() {
            _evlalinWords = await NotificationService.ApiService.GetEvlalinWordList();
        }

        private List<string> GetWordList() {
            if (string.IsNullOrEmpty(_search)) {
                // With an empty search the whole list is returned as a new copy.
                return _evlalinWords.ToList();
            }
            else {
                // For example, the search "rod" keeps "Rodgers waiver".
                return _evlalinWords.Where(x => x.Contains(_search, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        private void AddWordToDocument(string word) {
            NotificationService.MainForm.AddWordToDocument(word);
        }

        private bool UnderlineFirstWord(string word) {
            // Unlike the search filter, these phrase checks are case-sensitive.
            if (word.Contains("LeBoeuf case") || word.Contains("Rodgers finding") || word.Contains("Rodgers waiver") || word.Contains("Thomas finding") || word.Contains("Abdullah credit") || word.Contains("Abdullah decision") || word.Contains("Tenet case") || word.Contains("Thomas waiver")) {
                return true;
            }
            return false;
        }

        private void ClearSearch() {
            _search = "";
        }
    }
}
