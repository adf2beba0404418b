/*
 * A Blazor component that grammar-checks the whole text of the rich-edit document held by
 * NotificationService and shows the text back as HTML, with each flagged span wrapped in a
 * clickable grammer-ul element. OnParametersSetAsync subscribes to the service's OnCheckGrammar
 * event and runs a check at once. OnCheckGrammar passes new text to ConvertTextToGrammerHtml,
 * which gets matches from GetLanguageToolModel (chunked POSTs to the LanguageTool check service),
 * adds local spacing matches through ApplySpacingConvention, filters the result and renders the
 * HTML. Afterwards the script function showGrammerSuggestions receives a .NET reference, through
 * which it can call NavigateToDocumentPosition to select a flagged range in the editor. _lastText
 * keeps a check from running twice on the same text and is cleared after a failure so the same
 * text can be retried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraRichEdit.API.Native;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using EvvoTia.Models;
using EvvoTia.Services;

namespace EvvoTia.Pages { 

    public class GrammarChecker : ComponentBase, IDisposable
    {
        /// <summary>
        /// Supplied by the parent rather than injected. It provides the editor control, the main
        /// form (job, typist, custom dictionary) and the OnCheckGrammar event.
        /// </summary>
        [Parameter]
        public NotificationService NotificationService { get; set; }
        /// <summary>
        /// The 30-second timeout applies to each POST on its own, and every chunk of text is a
        /// separate POST.
        /// </summary>
        private HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        [Inject] private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// Raw HTML produced by ConvertTextToGrammerHtml. It is null when no matches remain and ""
        /// after a failed check.
        /// </summary>
        private string _body;
        /// <summary>
        /// Created on the first check that produces output and then reused, so the script always
        /// calls back into this same instance. It is released in Dispose.
        /// </summary>
        private DotNetObjectReference<GrammarChecker> _objectRef;
        /// <summary>
        /// Text of the last check attempt. OnCheckGrammar returns early when the editor text equals
        /// it, and ConvertTextToGrammerHtml sets it to null on failure so the next call runs again.
        /// </summary>
        private string _lastText;
        private bool _showLoading = false;

        /// <summary>
        /// Sequence numbers are fixed literals so render diffing lines frames up across renders.
        /// The spinner frame exists only while _showLoading is true.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");
            builder.AddMarkupContent(2, "<h4 class=\"text-center\">Grammar Checker</h4>\r\n    ");
            builder.AddMarkupContent(3, "<h6 class=\"text-danger\">This tool should be used to identify grammatical typing errors (such as plural/possessive, punctuation, etc.). Suggested changes are not mandatory. Use your best judgment about which errors need to be corrected, and never use it to correct clients' errors or change their wording.</h6>\r\n    <hr>");
            if (_showLoading)
            {
                builder.AddMarkupContent(4, "<div class=\"d-flex justify-content-center mb-3\"><div class=\"spinner-border text-success\"></div></div>");
            }
            builder.AddMarkupContent(5, "<div id=\"grammerToast\" class=\"toast\" data-autohide=\"false\" style=\"position: fixed; top: 50%; left: 50%;margin-top: -50px;margin-left: -50px;\"><div class=\"toast-header\"><strong class=\"mr-auto text-primary\" id=\"toastheader\">Toast Header</strong>\r\n            <button type=\"button\" class=\"ml-2 mb-1 close\" data-dismiss=\"toast\">&times;</button></div>\r\n        <div class=\"toast-body\" id=\"toastbody\">\r\n            Some text inside the toast body\r\n        </div></div>\r\n\r\n    ");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", "white-space: pre-wrap;");
            // _body is inserted as raw markup. This is why ConvertTextToGrammerHtml HTML-encodes
            // every piece of text and every attribute value it writes into it.
            builder.AddContent(8, new MarkupString(_body));
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Called from script with the data-index and data-range strings of a clicked grammer-ul
        /// element, for example "12" and "5". That pair selects five characters starting at editor
        /// position 12 and scrolls the caret into view. A non-numeric string makes int.Parse throw.
        /// </summary>
        [JSInvokable]
        public async Task NavigateToDocumentPosition(string index, string range)
        {
            DocumentRange documentRange = NotificationService.WordRichEditControl.Document.CreateRange(int.Parse(index), int.Parse(range));
            NotificationService.WordRichEditControl.Document.Selection = documentRange;
            NotificationService.WordRichEditControl.ScrollToCaret();
            await Task.CompletedTask;
        }
        /// <summary>
        /// Runs each time parameters are set. Removing the handler before adding it keeps exactly
        /// one subscription, and clearing the headers first stops the Accept header from piling up
        /// across calls.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            _httpClient.DefaultRequestHeaders.Clear();
            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
            NotificationService.OnCheckGrammar -= OnCheckGrammar;
            NotificationService.OnCheckGrammar += OnCheckGrammar;
            await OnCheckGrammar();
        }

        /// <summary>
        /// Handles both the first check and each OnCheckGrammar event.
        /// </summary>
        private async Task OnCheckGrammar()
        {
            var wordText = NotificationService.WordRichEditControl.Document.GetText(NotificationService.WordRichEditControl.Document.Range);

            if(_lastText == wordText)
                return;
            
            // _lastText is recorded before the length test, so short text also counts as already
            // seen.
            _lastText = wordText;

            // Text shorter than five characters, such as "Hi." (length 3), is never sent.
            if (wordText == null || wordText.Length < 5)
                return;
            
            _showLoading = true;
            // Rendering before the await lets the spinner show while the requests run.
            StateHasChanged();
            _body = await ConvertTextToGrammerHtml(wordText);

            _showLoading = false;
            // A null body means every match was filtered out. On failure the body is "", which is
            // not null, so this branch still runs and the script is called with empty content.
            if (_body != null)
            {
                StateHasChanged();
                _objectRef ??= DotNetObjectReference.Create(this);
                await JSRuntime.InvokeAsync<string>("showGrammerSuggestions", _objectRef);
            }
            else
            {
                StateHasChanged();
                MessageBox.Show("No grammatical or spelling errors were found!");
            }
        }
     
        /// <summary>
        /// Splits the text into chunks of at most maxLength characters, POSTs each chunk, and
        /// collects all matches with their offsets moved to whole-text positions. It returns
        /// success false, together with any matches gathered so far, when the service answers with
        /// a non-success status, reports incomplete results, or any exception is thrown. The chunk
        /// size is 30000, or 10000 once the job's GrammarCheckFailed flag is set. This method sets
        /// that flag itself when results come back incomplete, so the next run uses smaller chunks.
        /// </summary>
        private async Task<(bool success, List<LanguageToolMatch> matches)> GetLanguageToolModel(string text)
        {
            bool success = false;
            int maxLength = 30000;
            if (NotificationService.MainForm.Job != null && NotificationService.MainForm.Job.GrammarCheckFailed)
            {
                maxLength = 10000;
            }

            List<LanguageToolMatch> matches = new List<LanguageToolMatch>();
            try
            {
 
                for (int i = 0; i < text.Length; i += maxLength)
                {
                    // The last chunk takes whatever remains. For a 65000-character text with
                    // maxLength 30000, the chunks are (0, 30000), (30000, 30000) and (60000,
                    // 5000).
                    int length = (i + maxLength >= text.Length) ? text.Length - i : maxLength;
                    string textChunk = text.Substring(i, length);

                    // The values are sent form-encoded. Because allowIncompleteResults is "true",
                    // the service reports a partial check through model.warnings, which is handled
                    // below, rather than failing the request.
                    var parameters = new Dictionary<string, string>
                    {
                         { "text", textChunk },
                         { "language", "auto" },
                         { "username", "YOUR_LANGUAGETOOL_USERNAME" },
                         { "apiKey", "YOUR_LANGUAGETOOL_API_KEY" },
                         { "level", "picky" },
                         { "allowIncompleteResults", "true" },
                         { "useragent", "standalone" },
                         { "mode", "allButTextLevelOnly" }
                     };

                     // The environment variable, when set, replaces the default endpoint. It is
                     // read again for every chunk.
                     var url = Environment.GetEnvironmentVariable("EVVOTIA_LANGUAGETOOL_URL") ?? "https://api.languagetoolplus.com/v2/check";
                    
                    var response = await _httpClient.PostAsync(url, new FormUrlEncodedContent(parameters!));
                    var responseBody = await response.Content.ReadAsStringAsync();
                    
                    // The response body becomes the exception message, so the service's error text
                    // is what gets logged, with the typist's email and the job identifier.
                    if (!response.IsSuccessStatusCode)
                    {
                        Exception ex = new Exception(responseBody);
                        ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, ex, NotificationService.MainForm.Job?.JobIdentifier);
                        return (success, matches);
                    }

                    LanguageToolModel model = JsonConvert.DeserializeObject<LanguageToolModel>(responseBody);

                    // Incomplete results abandon the whole check without logging. The job flag
                    // makes the next attempt use 10000-character chunks.
                    if (model.warnings != null && model.warnings.incompleteResults)
                    {
                        if (NotificationService.MainForm.Job != null)
                        {
                            NotificationService.MainForm.Job.GrammarCheckFailed = true;
                        }
                        return (success, matches);
                    }

                    // The service reports offsets relative to the chunk. For example, offset 15 in
                    // the chunk starting at 30000 becomes 30015.
                    foreach (var match in model.matches)
                    {
                        match.offset = match.offset + i;
                    }

                    matches.AddRange(model.matches);
                }

                success = true;
            }
            catch (Exception ex)
            {
                // Network errors, timeouts and JSON failures all end up here. success stays false.
                ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, ex, NotificationService.MainForm.Job?.JobIdentifier);
            }

            return (success, matches);
        }
        /// <summary>
        /// Returns "" on failure (after a message box and a reset of _lastText), null when no
        /// matches survive filtering, and otherwise the HTML-encoded text with the matches wrapped.
        /// </summary>
        private async Task<string> ConvertTextToGrammerHtml(string text)
        {
            var result = await GetLanguageToolModel(text);
            
            if (!result.success)
            {
                MessageBox.Show("An error occurred when trying to run the grammar check, please try again");
                // Clearing the remembered text lets a retry on the same text pass the equality
                // check in OnCheckGrammar.
                _lastText = null;
                return "";
            }

            //all this code allows folks to fix spaces on entire corpus at once
            ApplySpacingConvention(text, result.matches);

            // Matches whose message exactly equals one of the listed texts are dropped, and so are
            // spelling matches for custom-dictionary words. The local spacing matches use a
            // different message, so they survive while the service's own spacing messages are
            // removed.
            List<LanguageToolMatch> filteredMatches = new List<LanguageToolMatch>();
            // The dictionary is loaded once per check rather than once per match.
            var customDictionaryWords = NotificationService.MainForm.CustomDictionaryRepository.GetAll();

            foreach (var match in result.matches)
            {
                // EXCLUDE logic for unwanted grammar check suggestions
                if (match.message == "Possible casing mistake found." ||
                    match.message == "Consider using typographic quotation marks here." ||
                    match.message == "Consider using a typographic close quote here." ||
                    match.message == "Use proper spacing conventions." ||
                    match.message == "Use correct spacing" ||
                    match.message == "This sentence does not start with an uppercase letter.")
                {
                    continue; // Skip these suggestions
                }

                // Exclude "Ensure spelling is correct" for words already in custom dictionary
                if (match.message == "Ensure spelling is correct" && customDictionaryWords.Any() && match.context != null)
                {
                    // context.text is a snippet around the error, and context.offset and length
                    // locate the flagged word inside that snippet, not inside the document. The
                    // word is compared case-insensitively, so "Acme" is skipped when the
                    // dictionary holds "acme".
                    string misspelledWord = match.context.text.Substring(match.context.offset, match.context.length);
                    
                    if (!string.IsNullOrWhiteSpace(misspelledWord) &&
                       customDictionaryWords.Any(x => 
                        x.Word != null &&
                        x.Word.Equals(misspelledWord, StringComparison.OrdinalIgnoreCase)))
                    {
                        continue; // Skip adding this match
                    }
                }

                // Include other general suggestions
                filteredMatches.Add(match);
            }


            // This replaces the tuple's list, so later steps see only the filtered matches.
            result.matches = filteredMatches;

            // A null result tells OnCheckGrammar that nothing was found.
            if (!result.matches.Any())
                return null;

            // Walks the text one character at a time. Where a match starts, it emits a grammer-ul
            // element and jumps past the match; any other character is encoded on its own. Only
            // the first match at an offset is used, and a match starting inside an earlier span is
            // never reached.
            string html = "";
            int addedNewLines = 0;
            for (int i = 0; i < text.Length; i++)
            {
                var character = text[i];
                // Each '\n' is counted before the match test, so data-index is the offset minus
                // the '\n' characters before it. For "Ab\r\ncd", a match at offset 4 ('c') gets
                // data-index 3.
                if (character == '\n')
                {
                    addedNewLines++;
                }
                var match = result.matches.FirstOrDefault(x => x.offset == i);
                if (match != null)
                {
                    string body = WebUtility.HtmlEncode(text.Substring(match.offset, match.length));
                    // The replacements, joined by ", ", go into data-body and the message goes
                    // into data-header. These attributes are what the script reads.
                    string subject = WebUtility.HtmlEncode(string.Join(", ", match.replacements.Select(x => x.value)));
                    string header = WebUtility.HtmlEncode(match.message);
                   
                    string newLine = $"<grammer-ul style=\"cursor: pointer;\" data-header=\"{header}\" data-body=\"{subject}\" data-index=\"{match.offset - addedNewLines}\" data-range=\"{match.length}\">{body}</grammer-ul>";

                    html = html + newLine;
                    // The loop's i++ adds the final step. A match at offset 10 with length 4 sets
                    // i to 13, and the scan continues at 14.
                    i = i + match.length - 1;
                }
                else
                {
                    html = html + WebUtility.HtmlEncode(character.ToString());
                }
            }
            return html;
        }
        /// <summary>
        /// Appends local matches for sentence-ending '.', '!' or '?' followed by exactly one space
        /// (length 2, such as ". ") or by three spaces (length 4). Two spaces pass. A '.' is
        /// skipped after 'v', "Mr", "Dr", "St", "Mrs", "Esq", "Ph.D" or "et al". For "Done. Next",
        /// the '.' at 4 is followed by ' ' then 'N', so a match covering offsets 4–5 is added. The
        /// single-space test needs i+2 inside the text, so ". " at the very end is not flagged.
        /// </summary>
        private void ApplySpacingConvention(string text, List<LanguageToolMatch> matches)
        {

            if(string.IsNullOrWhiteSpace(text))
                return;

                // Iterate through text to find sentence-ending punctuation
                for (int i = 0; i < text.Length; i++)
                {
                    char punctuation = text[i];

                    if (punctuation == '.' || punctuation == '!' || punctuation == '?')
                    {
                    // Exclude common exceptions or partial sentences
                    if (punctuation == '.')
                    {
                        if (i - 1 >= 0 && text[i - 1] == 'v') // examples include P.v
                        {
                            continue;
                        }
                        if (i - 2 >= 0)
                        {
                            char char1 = text[i - 1];
                            char char2 = text[i - 2];
                            if ((char2 == 'M' && char1 == 'r') || (char2 == 'D' && char1 == 'r') || (char2 == 'S' && char1 == 't'))
                            {
                                continue;
                            }
                        }
                        if (i - 3 >= 0)
                        {
                            char char1 = text[i - 1];
                            char char2 = text[i - 2];
                            char char3 = text[i - 3];
                            if ((char3 == 'M' && char2 == 'r' && char1 == 's') || (char3 == 'E' && char2 == 's' && char1 == 'q'))
                            {
                                continue;
                            }
                        }

                        if (i - 4 >= 0)
                        {
                            char char1 = text[i - 1];
                            char char2 = text[i - 2];
                            char char3 = text[i - 3];
                            char char4 = text[i - 4];

                            if (char4 == 'P' && char3 == 'h' && char2 == '.' && char1 == 'D')
                            {
                                continue;
                            }
                        }
                        if (i - 5 >= 0)
                        {
                            char char1 = text[i - 1];
                            char char2 = text[i - 2];
                            char char3 = text[i - 3];
                            char char4 = text[i - 4];
                            char char5 = text[i - 5];
                            if (char5 == 'e' && char4 == 't' && char3 == ' ' && char2 == 'a' && char1 == 'l')
                            {
                                continue;
                            }
                        }
                    }
                   
                 

                    // Check for the preferred convention: Two spaces are correct; three are an error
                    if (i + 2 < text.Length)
                        {
                            char spaceOne = text[i + 1];
                            char spaceTwo = text[i + 2];

                                if (spaceOne == ' ' && spaceTwo != ' ')
                                {
                                    var spacingMatch = new LanguageToolMatch
                                    {
                                        length = 2,
                                        offset = i,
                                        message = "Please use two spaces after a period to start a sentence."
                                    };

                                    matches.Add(spacingMatch);
                                }
                        }

                    if (i + 3 < text.Length)
                    {
                        char spaceOne = text[i + 1];
                        char spaceTwo = text[i + 2];
                        char spaceThree = text[i + 3];

                        if (spaceOne == ' ' && spaceTwo == ' ' && spaceThree == ' ')
                        {
                            var spacingMatch = new LanguageToolMatch
                            {
                                length = 4,
                                offset = i,
                                message = "Please use two spaces after a period to start a sentence."
                            };

                            matches.Add(spacingMatch);
                        }
                    }
                }
            }

            // Sort matches by offset for proper insertion order
            var sortedMatches = matches.OrderBy(x => x.offset).ToList();
            // The list is cleared and refilled with the sorted copy so the caller's own list
            // object changes order. OrderBy is stable, so at equal offsets the service matches
            // stay ahead of the spacing matches, and FirstOrDefault in the render loop picks the
            // service match.
            matches.Clear();
            matches.AddRange(sortedMatches);

        }

        /// <summary>
        /// Applies the same rule to GrammarCheckModel items, filling StartIndex, Length, a
        /// "Suggestion:"-prefixed text and Context with the flagged characters, then sorts by
        /// StartIndex in place.
        /// </summary>
        private void ApplySpacingConvention(string text, List<GrammarCheckModel> matches)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;

            // Iterate through text to find sentence-ending punctuation
            for (int i = 0; i < text.Length; i++)
            {
                char punctuation = text[i];

                if (punctuation == '.' || punctuation == '!' || punctuation == '?')
                {
                    // Exclude common exceptions or partial sentences
                    if (punctuation == '.')
                    {
                        if (i - 1 >= 0 && text[i - 1] == 'v') // examples include P.v
                        {
                            continue;
                        }
                        if (i - 2 >= 0)
                        {
                            char char1 = text[i - 1];
                            char char2 = text[i - 2];
                            if ((char2 == 'M' && char1 == 'r') || (char2 == 'D' && char1 == 'r') || (char2 == 'S' && char1 == 't'))
                            {
                                continue;
                            }
                        }
                        if (i - 3 >= 0)
                        {
                            char char1 = text[i - 1];
                            char char2 = text[i - 2];
                            char char3 = text[i - 3];
                            if ((char3 == 'M' && char2 == 'r' && char1 == 's') || (char3 == 'E' && char2 == 's' && char1 == 'q'))
                            {
                                continue;
                            }
                        }

                        if (i - 4 >= 0)
                        {
                            char char1 = text[i - 1];
                            char char2 = text[i - 2];
                            char char3 = text[i - 3];
                            char char4 = text[i - 4];

                            if (char4 == 'P' && char3 == 'h' && char2 == '.' && char1 == 'D')
                            {
                                continue;
                            }
                        }
                        if (i - 5 >= 0)
                        {
                            char char1 = text[i - 1];
                            char char2 = text[i - 2];
                            char char3 = text[i - 3];
                            char char4 = text[i - 4];
                            char char5 = text[i - 5];
                            if (char5 == 'e' && char4 == 't' && char3 == ' ' && char2 == 'a' && char1 == 'l')
                            {
                                continue;
                            }
                        }
                    }



                    // Check for the preferred convention: Two spaces are correct; three are an error
                    if (i + 2 < text.Length)
                    {
                        char spaceOne = text[i + 1];
                        char spaceTwo = text[i + 2];

                        if (spaceOne == ' ' && spaceTwo != ' ')
                        {
                            var spacingMatch = new GrammarCheckModel
                            {
                                Length = 2,
                                StartIndex = i,
                                Suggestion = "Suggestion: Please use two spaces after a period to start a sentence.",
                                Context = ". "
                            };

                            matches.Add(spacingMatch);
                        }
                    }

                    if (i + 3 < text.Length)
                    {
                        char spaceOne = text[i + 1];
                        char spaceTwo = text[i + 2];
                        char spaceThree = text[i + 3];

                        if (spaceOne == ' ' && spaceTwo == ' ' && spaceThree == ' ')
                        {
                            var spacingMatch = new GrammarCheckModel
                            {
                                Length = 4,
                                StartIndex = i,
                                Suggestion = "Suggestion: Please use two spaces after a period to start a sentence.",
                                Context = ".   "
                            };

                            matches.Add(spacingMatch);
                        }
                    }
                }
            }

            // Sort matches by offset for proper insertion order
            var sortedMatches = matches.OrderBy(x => x.StartIndex).ToList();
            matches.Clear();
            matches.AddRange(sortedMatches);

        }

        /// <summary>
        /// Unsubscribing stops the service event from reaching a disposed component. _objectRef is
        /// null if no check ever produced output.
        /// </summary>
        void IDisposable.Dispose()
        {
            NotificationService.OnCheckGrammar -= OnCheckGrammar;
            _httpClient.Dispose();
            _objectRef?.Dispose();
        }
    }
}
