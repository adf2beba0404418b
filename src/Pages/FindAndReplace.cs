/*
 * Renders a find-and-replace panel as a Blazor component and runs its searches and edits against
 * the rich edit document reached through NotificationService.WordRichEditControl. BuildRenderTree
 * writes the form by hand and binds each input to a private field; the buttons call the Find Next,
 * Replace and Replace All handlers. Every search goes through CreateSearchResult, which picks a
 * document range from the selection, the search direction or a continuation offset, then starts a
 * plain or regex search. Find Next stores its hit in _lastFindResult for Replace to use, while
 * Replace All scans forward from the document start. A shared _working flag keeps the handlers
 * from overlapping, and each replacement adds its surrounding text to _replacedWords, which is
 * listed beside the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraRichEdit.API.Native;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using EvvoTia.Services;

namespace EvvoTia.Pages;

public class FindAndReplace : ComponentBase
{
    [Parameter]
    public NotificationService NotificationService { get; set; } = default!;

    [Parameter]
    public FindAndReplaceForm? FindAndReplaceForm { get; set; }

    [Parameter]
    public bool ShowReplace { get; set; }

    /// <summary>
    /// Nullable because the input binder can assign null; OnParametersSet also overwrites it with
    /// the editor's selected text.
    /// </summary>
    private string? _find = "";
    private string _replaceWith = "";
    private bool _matchCase = false;
    private bool _findWholeWordsOnly = false;
    private bool _regularExpression = false;
    private bool _bold = false;
    private bool _underline = false;
    private bool _italicize = false;
    private bool _showReplace = false;
    /// <summary>
    /// Starts true so that only the first Find Next can move a collapsed caret to the main form's
    /// last caret position; FindNextButtonClicked clears it after that first use.
    /// </summary>
    private bool _setDocumentLastCaretPosition = true;
    /// <summary>
    /// Links Find Next to Replace: FindNext stores a successful search here, ReplaceButtonClicked
    /// replaces its CurrentResult and then clears it, and a search that finds nothing resets it to
    /// null.
    /// </summary>
    ISearchResult? _lastFindResult = null;

    SearchDirection _searchDirection = SearchDirection.Forward;

    /// <summary>
    /// Reentrancy guard shared by Find Next, Replace and Replace All; each handler returns at once
    /// while it is set.
    /// </summary>
    bool _working = false;

    /// <summary>
    /// Text snippets around each replaced match, each with up to five extra characters on either
    /// side; a non-empty list narrows the form to col-8 and adds the table of replaced words.
    /// </summary>
    List<string?> _replacedWords = new();

    /// <summary>
    /// Static markup for the help dialog, added at the end of every render; the question-mark icon
    /// in the card header opens it through data-target="#helpModal".
    /// </summary>
    private const string HelpModalMarkup = """
        <div class="modal" id="helpModal">
            <div class="modal-dialog">
                <div class="modal-content">
                    <div class="modal-header">
                        <h4 class="modal-title">Help</h4>
                        <button type="button" class="close" data-dismiss="modal">&times;</button>
                    </div>
                    <div class="modal-body">
                        <table class="table table-bordered table-sm">
                            <thead class="thead-dark"><tr><th>Shortcut</th><th>Description</th></tr></thead>
                            <tbody>
                                <tr><td>ALT+0133</td><td>Ellipses</td></tr>
                                <tr><td>ALT+0150</td><td>En dash</td></tr>
                                <tr><td>ALT+255</td><td>Non-breaking space</td></tr>
                                <tr><td>ALT+09</td><td>Tab</td></tr>
                                <tr><td>ALT+0145</td><td>Curly single open quote</td></tr>
                                <tr><td>ALT+0146</td><td>Curly single close quote</td></tr>
                                <tr><td>ALT+0147</td><td>Curly double open quote</td></tr>
                                <tr><td>ALT+0148</td><td>Curly double close quote</td></tr>
                            </tbody>
                        </table>
                        <table class="table table-bordered table-sm mt-2">
                            <thead class="thead-dark"><tr><th>Regex</th><th>Description</th></tr></thead>
                            <tbody>
                                <tr><td>\t</td><td>Find the next tab</td></tr>
                                <tr><td>\n</td><td>Find the next paragraph</td></tr>
                                <tr><td>\.[ ]\w</td><td>Find the next sentence that begins with a single space</td></tr>
                            </tbody>
                        </table>
                    </div>
                    <div class="modal-footer">
                        <button type="button" class="btn btn-outline-danger" data-dismiss="modal">Close</button>
                    </div>
                </div>
            </div>
        </div>
        """;

    /// <summary>
    /// Builds the tree by hand with fixed sequence numbers, which Blazor uses to match frames
    /// between renders. Each conditional block keeps its own numbers, so showing or hiding the
    /// replace options only adds or removes those frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container-fluid mt-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card");
        builder.AddMarkupContent(4, "<div class=\"card-header\"><b>Find And Replace <i class=\"fa-solid fa-circle-question icon-width text-large\" data-toggle=\"modal\" data-target=\"#helpModal\" style=\"cursor: pointer;\"></i></b></div>\r\n");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-body");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row");

        builder.OpenElement(9, "div");
        // Leaves room for the col-4 replaced-words table once at least one replacement has been
        // recorded.
        builder.AddAttribute(10, "class", _replacedWords.Any() ? "col-8" : "col");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "row");

        // Find column
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "form-group");
        builder.AddMarkupContent(17, "<label>Find:</label>\r\n");
        builder.OpenElement(18, "input");
        builder.AddAttribute(19, "type", "text");
        builder.AddAttribute(20, "class", "form-control");
        // Focusing the Find box runs the clipboard conversion, so a paste that follows inserts
        // plain text instead of RTF.
        builder.AddAttribute(21, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, ConvertClipboardRtfToNormalText));
        builder.AddAttribute(22, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
        builder.AddAttribute(23, "tabindex", "1");
        builder.AddAttribute(24, "autofocus");
        // Two-way binding: value renders _find, oninput writes it back on each keystroke, and
        // SetUpdatesAttributeName tells the renderer that the input changes "value" itself.
        builder.AddAttribute(25, "value", BindConverter.FormatValue(_find));
        builder.AddAttribute(26, "oninput", EventCallback.Factory.CreateBinder(this, (string? value) => _find = value, _find));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(27, "\r\n");

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "form-group");
        builder.AddMarkupContent(30, "<label>Search:</label>\r\n");
        builder.OpenElement(31, "select");
        builder.AddAttribute(32, "class", "form-control");
        builder.AddAttribute(33, "tabindex", "3");
        builder.AddAttribute(34, "value", BindConverter.FormatValue(_searchDirection));
        // The binder converts the selected option's value back into a SearchDirection, so
        // _searchDirection tracks the dropdown.
        builder.AddAttribute(35, "onchange", EventCallback.Factory.CreateBinder(this, (SearchDirection value) => _searchDirection = value, _searchDirection));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(36, "option");
        builder.AddAttribute(37, "value", SearchDirection.Forward);
        builder.AddAttribute(38, "selected");
        builder.AddContent(39, "Forward");
        builder.CloseElement();
        builder.AddMarkupContent(40, "\r\n");
        builder.OpenElement(41, "option");
        builder.AddAttribute(42, "value", SearchDirection.Backward);
        builder.AddContent(43, "Backward");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(44, "\r\n");

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "d-flex justify-content-between");
        builder.OpenElement(47, "div");

        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "form-check");
        builder.OpenElement(50, "label");
        builder.AddAttribute(51, "class", "form-check-label");
        builder.OpenElement(52, "input");
        builder.AddAttribute(53, "type", "checkbox");
        builder.AddAttribute(54, "class", "form-check-input");
        builder.AddAttribute(55, "tabindex", "3");
        builder.AddAttribute(56, "checked", BindConverter.FormatValue(_matchCase));
        builder.AddAttribute(57, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _matchCase = value, _matchCase));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(58, " Match case\r\n");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(59, "\r\n");

        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "form-check");
        builder.OpenElement(62, "label");
        builder.AddAttribute(63, "class", "form-check-label");
        builder.OpenElement(64, "input");
        builder.AddAttribute(65, "type", "checkbox");
        builder.AddAttribute(66, "class", "form-check-input");
        builder.AddAttribute(67, "tabindex", "4");
        builder.AddAttribute(68, "checked", BindConverter.FormatValue(_findWholeWordsOnly));
        builder.AddAttribute(69, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _findWholeWordsOnly = value, _findWholeWordsOnly));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(70, " Find whole words only\r\n");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(71, "\r\n");

        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "form-check");
        builder.OpenElement(74, "label");
        builder.AddAttribute(75, "class", "form-check-label");
        builder.OpenElement(76, "input");
        builder.AddAttribute(77, "type", "checkbox");
        builder.AddAttribute(78, "class", "form-check-input");
        builder.AddAttribute(79, "tabindex", "5");
        builder.AddAttribute(80, "checked", BindConverter.FormatValue(_regularExpression));
        builder.AddAttribute(81, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _regularExpression = value, _regularExpression));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(82, " Regular expression\r\n");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The "Show Replace Options" checkbox appears only while the replace column is hidden;
        // checking it sets _showReplace and the next render drops the checkbox and shows the
        // replace column instead.
        if (!_showReplace)
        {
            builder.OpenElement(83, "div");
            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "form-check");
            builder.OpenElement(86, "label");
            builder.AddAttribute(87, "class", "form-check-label");
            builder.OpenElement(88, "input");
            builder.AddAttribute(89, "type", "checkbox");
            builder.AddAttribute(90, "class", "form-check-input");
            builder.AddAttribute(91, "tabindex", "6");
            builder.AddAttribute(92, "checked", BindConverter.FormatValue(_showReplace));
            builder.AddAttribute(93, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _showReplace = value, _showReplace));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(94, " Show Replace Options\r\n");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        // Replace column
        if (_showReplace)
        {
            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "col");

            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "form-group");
            builder.AddMarkupContent(99, "<label>Replace with:</label>\r\n");
            builder.OpenElement(100, "input");
            builder.AddAttribute(101, "type", "text");
            builder.AddAttribute(102, "class", "form-control");
            builder.AddAttribute(103, "tabindex", "2");
            builder.AddAttribute(104, "onmousedown", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ConvertClipboardRtfToNormalText));
            builder.AddAttribute(105, "value", BindConverter.FormatValue(_replaceWith));
            // A null from the binder is stored as is despite the non-null field type; ReplaceWord
            // later falls back to an empty string through _replaceWith ?? "".
            builder.AddAttribute(106, "oninput", EventCallback.Factory.CreateBinder(this, (string? value) => _replaceWith = value!, _replaceWith));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(107, "\r\n");

            builder.OpenElement(108, "div");
            builder.AddAttribute(109, "class", "form-check");
            builder.OpenElement(110, "label");
            builder.AddAttribute(111, "class", "form-check-label");
            builder.OpenElement(112, "input");
            builder.AddAttribute(113, "type", "checkbox");
            builder.AddAttribute(114, "class", "form-check-input");
            builder.AddAttribute(115, "tabindex", "7");
            builder.AddAttribute(116, "checked", BindConverter.FormatValue(_bold));
            builder.AddAttribute(117, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _bold = value, _bold));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(118, " Bold\r\n");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(119, "\r\n");

            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "form-check");
            builder.OpenElement(122, "label");
            builder.AddAttribute(123, "class", "form-check-label");
            builder.OpenElement(124, "input");
            builder.AddAttribute(125, "type", "checkbox");
            builder.AddAttribute(126, "class", "form-check-input");
            builder.AddAttribute(127, "tabindex", "8");
            builder.AddAttribute(128, "checked", BindConverter.FormatValue(_underline));
            builder.AddAttribute(129, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _underline = value, _underline));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(130, " Underline\r\n");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(131, "\r\n");

            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "form-check");
            builder.OpenElement(134, "label");
            builder.AddAttribute(135, "class", "form-check-label");
            builder.OpenElement(136, "input");
            builder.AddAttribute(137, "type", "checkbox");
            builder.AddAttribute(138, "class", "form-check-input");
            builder.AddAttribute(139, "tabindex", "9");
            builder.AddAttribute(140, "checked", BindConverter.FormatValue(_italicize));
            builder.AddAttribute(141, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _italicize = value, _italicize));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(142, " Italicize\r\n");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(143, "\r\n");

        // Buttons
        builder.OpenElement(144, "div");
        builder.AddAttribute(145, "class", "d-flex justify-content-end mt-2");

        if (_showReplace)
        {
            builder.OpenElement(146, "button");
            builder.AddAttribute(147, "type", "button");
            builder.AddAttribute(148, "class", "ml btn btn-primary");
            builder.AddAttribute(149, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ReplaceButtonClicked));
            builder.AddContent(150, "Replace");
            builder.CloseElement();
            builder.AddMarkupContent(151, "\r\n");
            builder.OpenElement(152, "button");
            builder.AddAttribute(153, "type", "button");
            builder.AddAttribute(154, "class", "ml-2 btn btn-primary");
            builder.AddAttribute(155, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ReplaceAllButtonClicked));
            builder.AddContent(156, "Replace All");
            builder.CloseElement();
        }

        // With no find text the button is rendered as static, disabled markup with no click
        // handler, so Enter in the Find box is the only way FindNext can run then.
        if (string.IsNullOrEmpty(_find))
        {
            builder.AddMarkupContent(157, "<button type=\"button\" class=\"ml-2 btn btn-primary\" disabled>Find Next</button>");
        }
        else
        {
            builder.OpenElement(158, "button");
            builder.AddAttribute(159, "type", "button");
            builder.AddAttribute(160, "class", "ml-2 btn btn-primary");
            builder.AddAttribute(161, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, FindNextButtonClicked));
            builder.AddContent(162, "Find Next");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        // Replaced words list
        if (_replacedWords.Any())
        {
            builder.OpenElement(163, "div");
            builder.AddAttribute(164, "class", "col-4");
            builder.OpenElement(165, "table");
            builder.AddAttribute(166, "class", "table table-bordered table-sm");
            builder.AddMarkupContent(167, "<thead class=\"thead-dark\"><tr><th>Replaced words List</th></tr></thead>\r\n");
            builder.OpenElement(168, "tbody");

            foreach (var word in _replacedWords)
            {
                if (word != null)
                {
                    // Both the snippet and the find text are HTML-encoded before the <b> tags are
                    // added, so document text is shown as text once the string is rendered as a
                    // MarkupString.
                    var encodedWord = WebUtility.HtmlEncode(word);
                    var encodedFind = WebUtility.HtmlEncode(_find);
                    // Every occurrence is bolded whatever its case: snippet "a Cat sat", find
                    // "cat" gives "a <b>Cat</b> sat".
                    var highlighted = string.IsNullOrEmpty(encodedFind)
                        ? encodedWord
                        : encodedWord.Replace(encodedFind, "<b>" + encodedFind + "</b>", StringComparison.OrdinalIgnoreCase);

                    builder.OpenElement(169, "tr");
                    builder.OpenElement(170, "td");
                    builder.AddContent(171, (MarkupString)highlighted);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(172, "\r\n");
        builder.AddMarkupContent(173, HelpModalMarkup);
    }

    /// <summary>
    /// Runs each time the parent sets parameters: the replace column follows the ShowReplace
    /// parameter again, and the Find box is refilled with the editor's currently selected text,
    /// replacing anything typed earlier.
    /// </summary>
    protected override void OnParametersSet()
    {
        _showReplace = ShowReplace;
        _find = NotificationService.WordRichEditControl.Document.GetText(NotificationService.WordRichEditControl.Document.Selection);
    }

    /// <summary>
    /// Enter in the Find box behaves like clicking Find Next.
    /// </summary>
    private void OnKeyDown(KeyboardEventArgs e)
    {
        if (e.Code == "Enter")
        {
            FindNextButtonClicked();
        }
    }
    /// <summary>
    /// On the first call with a collapsed selection, moves the caret to the main form's stored
    /// position before searching; later calls search from wherever the current selection is.
    /// </summary>
    private void FindNextButtonClicked()
    {
        // Prevent reentrancy since ScrollToCaret pumps Windows messages,
        // allowing a second async Enter KeyDown to interleave mid-execution.
        if (_working)
            return;

        _working = true;

        // A non-empty selection is left in place so CreateSearchResult can use it as the search
        // range or as the starting point.
        if (_setDocumentLastCaretPosition)
        {
            int selectionStart = NotificationService.WordRichEditControl.Document.Selection.Start.ToInt();
            int selectionEnd = NotificationService.WordRichEditControl.Document.Selection.End.ToInt();

            if (selectionStart == selectionEnd)
            {
                var position = NotificationService.WordRichEditControl.Document.CreatePosition(
                    NotificationService.MainForm.DocumentLastCaretPosition);

                NotificationService.WordRichEditControl.Document.CaretPosition = position;
            }

            // Cleared whether or not the caret moved, so later searches continue from the previous
            // match instead of jumping back.
            _setDocumentLastCaretPosition = false;
        }

        FindNext();
        _working = false;
    }

    /// <summary>
    /// Looks for the next match of _find; on a hit it selects the match, scrolls to it and
    /// remembers it for Replace. On a miss it retries once with non-breaking spaces and normal
    /// spaces swapped, and if that also fails it puts the caret at 0 and reports that the search is
    /// complete.
    /// </summary>
    private void FindNext()
    {
        if (_find == null)
            return;

        ISearchResult searchResult;
        try
        {
            searchResult = CreateSearchResult(_find);
        }
        catch (RegexParseException)
        {
            MessageBox.Show("The regular expression is not valid.");
            return;
        }

        // FindNext on a fresh search result returns the first match in the range built by
        // CreateSearchResult, taken in the chosen direction.
        if (searchResult.FindNext())
        {
            NotificationService.WordRichEditControl.Document.Selection = searchResult.CurrentResult;
            NotificationService.WordRichEditControl.ScrollToCaret();

            _lastFindResult = searchResult;
        }
        else
        {
            // If the find terms includes a non-breaking space then try again by replacing the non-breaking space with a normal space
            if (_find.Contains("\u00A0"))
            {
                var find = _find.Replace("\u00A0", " ");
                searchResult = CreateSearchResult(find);

                if (searchResult.FindNext())
                {
                    NotificationService.WordRichEditControl.Document.Selection = searchResult.CurrentResult;
                    NotificationService.WordRichEditControl.ScrollToCaret();

                    _lastFindResult = searchResult;

                    return;
                }
            }
            else if (_find.Contains(" "))
            {
                var find = _find.Replace(" ", "\u00A0");
                searchResult = CreateSearchResult(find);

                if (searchResult.FindNext())
                {
                    NotificationService.WordRichEditControl.Document.Selection = searchResult.CurrentResult;
                    NotificationService.WordRichEditControl.ScrollToCaret();

                    _lastFindResult = searchResult;

                    return;
                }
            }

            // With the caret collapsed at 0, the next forward Find Next searches from the document
            // start, so searching wraps around after the message.
            var position = NotificationService.WordRichEditControl.Document.CreatePosition(0);
            NotificationService.WordRichEditControl.Document.CaretPosition = position;
            _lastFindResult = null;

            MessageBox.Show("Search is complete");
        }
    }

    /// <summary>
    /// Replaces every match in the document inside one BeginUpdate/EndUpdate block, then reports
    /// the total. An invalid regex is caught by the outer handler after the inner finally has
    /// restored the direction and ended the update.
    /// </summary>
    private void ReplaceAllButtonClicked()
    {
        if (_find == null)
            return;

        // Prevent reentrancy since this is a long-running replace pass.
        if (_working)
            return;
        _working = true;

        int replaceAllCount = 0;

        try
        {
            NotificationService.WordRichEditControl.Document.BeginUpdate();

            // Replace all goes forward through the whole document whatever the search direction
            var searchDirection = _searchDirection;
            // CreateSearchResult reads _searchDirection, so the field itself is changed for the
            // pass; the inner finally puts the user's choice back even if the search throws.
            _searchDirection = SearchDirection.Forward;

            try
            {
                // Start at the beginning of the document
                var position = NotificationService.WordRichEditControl.Document.CreatePosition(0);
                // Collapsing the selection at 0 makes CreateSearchResult take its forward branch,
                // which gives a range from the document start to its end.
                NotificationService.WordRichEditControl.Document.CaretPosition = position;

                // Passing true turns on case sensitivity for this pass whatever the Match case
                // checkbox says.
                var searchResult = CreateSearchResult(_find, true);

                // Cleared before the pass so the list shows only the snippets from this Replace
                // All.
                _replacedWords.Clear();

                // The first pass covers the find text exactly as typed; the variant passes below
                // each start again from the stored start position.
                replaceAllCount = ReplaceEachMatch(searchResult, _find);

                // If the find terms includes a non-breaking space then try again by replacing the non-breaking space with a normal space
                if (_find.Contains("\u00A0"))
                {
                    var find = _find.Replace("\u00A0", " ");
                    NotificationService.WordRichEditControl.Document.CaretPosition = position;
                    replaceAllCount += ReplaceEachMatch(CreateSearchResult(find, true), find);
                }

                // Unlike FindNext, both swaps are tried here as separate passes, and their counts
                // are added to the total.
                if (_find.Contains(" "))
                {
                    var find = _find.Replace(" ", "\u00A0");
                    NotificationService.WordRichEditControl.Document.CaretPosition = position;
                    replaceAllCount += ReplaceEachMatch(CreateSearchResult(find, true), find);
                }
            }
            finally
            {
                _searchDirection = searchDirection;
                NotificationService.WordRichEditControl.Document.EndUpdate();
            }

            // The count covers all passes, for example 3 exact matches plus 2 matches with swapped
            // spaces gives "5 items were replaced."
            MessageBox.Show($"Replace all is complete. {replaceAllCount} items were replaced.");
        }
        catch (RegexParseException)
        {
            MessageBox.Show("The regular expression is not valid.");
        }
        finally
        {
            _working = false;
        }
    }

    // Replaces each match from the search result on, continuing after each replacement, and returns how many there were
    private int ReplaceEachMatch(ISearchResult searchResult, string find)
    {
        // Replaces every match of find from the given search onward and returns how many were
        // replaced; Replace All calls it once per variant of the find text.
        int count = 0;
        while (searchResult.FindNext())
        {
            // Passing false skips ReplaceWord's own update block, since ReplaceAllButtonClicked
            // already holds one around the whole loop.
            ReplaceWord(searchResult, false);

            // Start the next search from just after the end of this one's
            searchResult = CreateSearchResult(find, true, searchResult.CurrentResult.End.ToInt());

            // A new search result is built for each match, starting at the end offset of the match
            // just handled. If that offset is 0, CreateSearchResult falls back to choosing its
            // range from the selection.
            count++;
        }
        return count;
    }

    /// <summary>
    /// Works in two steps: if the last Find Next hit is still stored it is replaced and forgotten,
    /// otherwise a search runs and selects the next match, so a second click replaces it.
    /// </summary>
    private void ReplaceButtonClicked()
    {
        if (_find == null)
            return;

        // Prevent reentrancy if the button is clicked rapidly.
        if (_working)
            return;

        _working = true;

        // The stored hit is cleared after use, so the following click searches again instead of
        // replacing the same range twice.
        if (_lastFindResult != null)
        {
            ReplaceWord(_lastFindResult, true);
            _lastFindResult = null;
        }
        else
        {
            FindNext();
        }

        _working = false;
    }

    /// <summary>
    /// Records the text around the match, replaces it with _replaceWith, applies any checked Bold,
    /// Italic or Underline settings to the range, then selects it and scrolls to it.
    /// </summary>
    private void ReplaceWord(ISearchResult searchResult, bool addToDocumentHistoryImmediately = true)
    {
        var documentRange = searchResult.CurrentResult;

        int offset = 5;
        // The snippet starts five characters before the match, but never before position 0.
        int start = Math.Max(documentRange.Start.ToInt() - offset, 0);

        // The snippet length is the match plus five characters on each side, cut short at the
        // document end. For a match at 3 with length 4 in a 100-character document: start =
        // max(-2, 0) = 0 and length = min(14, 100) = 14.
        var range = NotificationService.WordRichEditControl.Document.CreateRange(start, Math.Min(documentRange.Length + (2 * offset), NotificationService.WordRichEditControl.Document.Range.End.ToInt() - start));
        var text = NotificationService.WordRichEditControl.Document.GetText(range);
        _replacedWords.Add(text);

        // When true, the replace and formatting calls share one update block of their own; Replace
        // All passes false because its caller already holds one.
        if (addToDocumentHistoryImmediately)
            NotificationService.WordRichEditControl.Document.BeginUpdate();

        NotificationService.WordRichEditControl.Document.Replace(documentRange, _replaceWith ?? "");

        // Only checked styles are set; unchecked ones leave the range's existing formatting as it
        // is instead of clearing it.
        var characterProperties = NotificationService.WordRichEditControl.Document.BeginUpdateCharacters(documentRange);

        if (_bold)
            characterProperties.Bold = true;

        if (_italicize)
            characterProperties.Italic = true;

        if (_underline)
            characterProperties.Underline = UnderlineType.Single;

        NotificationService.WordRichEditControl.Document.EndUpdateCharacters(characterProperties);

        if (addToDocumentHistoryImmediately)
            NotificationService.WordRichEditControl.Document.EndUpdate();

        // Selecting the range and scrolling to it leaves the replaced text visible and gives the
        // next search its starting point.
        NotificationService.WordRichEditControl.Document.Selection = documentRange;
        NotificationService.WordRichEditControl.ScrollToCaret();
    }

    /// <summary>
    /// Picks the range to search, then the options. A positive startPos continues from that offset
    /// to the document end. A selection longer than the find text limits the search to that
    /// selection. Otherwise the range runs from the selection end to the document end when
    /// searching forward, or from 0 to the selection start when searching backward.
    /// </summary>
    private ISearchResult CreateSearchResult(string? textToFind, bool forceCaseSensitive = false, int startPos = 0)
    {
        var start = NotificationService.WordRichEditControl.Document.Selection.Start.ToInt();
        var end = NotificationService.WordRichEditControl.Document.Selection.End.ToInt();
        DocumentRange range;
        // Compared with the find text's length: selecting exactly one earlier match (equal
        // lengths) does not limit the search, but selecting 200 characters while looking for "cat"
        // does.
        var difference = end - start;

        // If a subsequent search is continuation of a previous search so it's
        // OK to continue from where it left off
        if (startPos > 0)
        {
            // Continuation range for Replace All: from startPos to the document end, whatever the
            // selection is.
            var docEnd = NotificationService.WordRichEditControl.Document.Range.End.ToInt();
            var length = docEnd - startPos;
            range = NotificationService.WordRichEditControl.Document.CreateRange(startPos, length);
        }
        else if (difference > 0 && difference > textToFind!.Length)
        {
            // Searches only inside the user's selection.
            range = NotificationService.WordRichEditControl.Document.CreateRange(start, end - start);
        }
        else if (_searchDirection == SearchDirection.Forward)
        {
            // Starts at the selection end, so an earlier match that is still selected is skipped
            // and the search moves past it.
            startPos = NotificationService.WordRichEditControl.Document.Selection.End.ToInt();
            var length = NotificationService.WordRichEditControl.Document.Range.End.ToInt() - startPos;
            range = NotificationService.WordRichEditControl.Document.CreateRange(startPos, length);
        }
        else
        {
            // Backward searches cover everything before the selection start.
            var length = NotificationService.WordRichEditControl.Document.Selection.Start.ToInt();
            range = NotificationService.WordRichEditControl.Document.CreateRange(0, length);
        }

        // Each line below overwrites the value before it, so WholeWord on its own replaces a
        // CaseSensitive value chosen above, and only Match case together with Find whole words
        // only keeps both flags.
        var searchOptions = SearchOptions.None;

        if (_matchCase || forceCaseSensitive) searchOptions = SearchOptions.CaseSensitive;
        if (_findWholeWordsOnly) searchOptions = SearchOptions.WholeWord;
        if (_matchCase && _findWholeWordsOnly) searchOptions = SearchOptions.CaseSensitive | SearchOptions.WholeWord;

        // The regex path builds a .NET Regex and passes only the range; case sensitivity is set
        // through RegexOptions, and searchOptions and _searchDirection are not passed. An invalid
        // pattern throws RegexParseException, which the callers catch.
        if (_regularExpression)
        {
            var regex = new Regex(textToFind!, _matchCase || forceCaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            return NotificationService.WordRichEditControl.Document.StartSearch(regex, range);
        }
        else
        {
            return NotificationService.WordRichEditControl.Document.StartSearch(textToFind, searchOptions, _searchDirection, range);
        }
    }

    /// <summary>
    /// Runs when the Find box gains focus or the Replace box gets a mouse press: if the clipboard
    /// holds RTF, it is replaced with its plain text, trimmed, so a paste that follows carries no
    /// formatting.
    /// </summary>
    private void ConvertClipboardRtfToNormalText(EventArgs args)
    {
        if (Clipboard.ContainsText(TextDataFormat.Rtf))
        {
            var rtf = GetClipboardRtfText();

            if (string.IsNullOrWhiteSpace(rtf))
                return;

            // A whitespace-only result returns above and leaves the clipboard unchanged; otherwise
            // SetText stores only the plain text.
            Clipboard.SetText(rtf.Trim());
        }
    }

    /// <summary>
    /// Converts the clipboard's RTF into plain text by loading it into a temporary WinForms
    /// RichTextBox and reading its Text property.
    /// </summary>
    private string GetClipboardRtfText()
    {
        var data = Clipboard.GetText(TextDataFormat.Rtf);

        // The using declaration disposes the control when the method returns.
        using var rtBox = new RichTextBox { Rtf = data };

        return rtBox.Text;
    }
}
