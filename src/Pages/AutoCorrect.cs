/*
 * Lists, adds, edits, deletes, imports and exports auto-correct pairs, each mapping a short key
 * ("What") to the longer text ("With") it expands into, and builds its whole UI by hand in
 * BuildRenderTree. Every change goes through the repository on NotificationService.MainForm.
 * ReloadAutoCorrects then re-reads the stored list into _autoCorrectModels and, except on the
 * first load, asks the main form to reload its auto-correct settings. The Replace text box also
 * filters the paged grid by prefix. Imports read pipe-separated CSV, three-lines-per-entry text or
 * a docx table, and skip keys already among the built-in defaults or stored entries. Docx export
 * writes defaults and stored entries into a three-column table.
 */
using DevExpress.Office.Utils;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using EvvoTia.Models;
using EvvoTia.Services;
using DevExpress.XtraRichEdit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;

namespace EvvoTia.Pages
{
    /// <summary>
    /// Renders with a hand-written BuildRenderTree rather than Razor markup, so all UI state lives
    /// in the private fields below and every handler relies on Blazor re-rendering after an event
    /// callback completes.
    /// </summary>
    public class AutoCorrect : ComponentBase
    {
        /// <summary>
        /// Holds the stored entries as last loaded by ReloadAutoCorrects, with blank keys dropped
        /// and sorted by What. The grid never reads this list directly; it reads it through
        /// GetFilteredAutoCorrects.
        /// </summary>
        private List<AutoCorrectModel> _autoCorrectModels = new();

        /// <summary>
        /// Holds the text typed in the Replace box. It is used both as the key of a new entry and
        /// as the prefix filter for the grid, and it is reset from the Replace parameter each time
        /// parameters are set.
        /// </summary>
        private string _replace;

        private string _with;

        /// <summary>
        /// Starts as an empty model whose Id is 0, which UpdateAutoCorrect treats as "nothing
        /// selected". Clicking Edit replaces it with the grid row object itself, so the update
        /// modal edits that same instance.
        /// </summary>
        private AutoCorrectModel _selectedAutoCorrect = new();

        /// <summary>
        /// When true, shows the spinner and disables the docx export button. It is set before slow
        /// work and cleared at the end of each path, including the early returns in the import.
        /// </summary>
        private bool _showLoading;

        /// <summary>
        /// Shared by the QuickGrid and the Paginator, so both show and change the same page of 100
        /// rows.
        /// </summary>
        private PaginationState _autoCorrectPagination = new() { ItemsPerPage = 100 } ;

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Supplies MainForm, which gives access to the auto-correct repository, the settings
        /// reload and the current typist used when reporting export errors.
        /// </summary>
        [Parameter]
        public NotificationService NotificationService { get; set; }

        /// <summary>
        /// This is the dialog.
        /// </summary>
        [Parameter]
        public AutoCorrectForm AutoCorrectForm { get; set; }

        /// <summary>
        /// The initial replace value.
        /// </summary>
        [Parameter]
        public string Replace { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per source position so the renderer can diff renders. The
        /// grid's ChildContent and each row template restart their own numbering at 0 because they
        /// are separate render fragments. Changing the markup means keeping each number unique
        /// within its fragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The spinner sits above the card and appears on the next render after _showLoading
            // becomes true.
            if (_showLoading)
            {
                builder.AddMarkupContent(1,
                    "<div class=\"d-flex justify-content-center mb-3\"><div class=\"spinner-border text-success\"></div></div>");
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card");
            builder.AddMarkupContent(4, "<div class=\"card-header\"><b>Auto Correct</b></div>\r\n        ");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card-body");
            builder.AddMarkupContent(7,
                "<p class=\"text-center\">Auto Correct lets you type frequently used words or phrases in fewer keystrokes.  In the Replace box, enter a combination of keys that will automatically expand out into a longer word or phrase.  Example:  Replace AA with applicant’s attorney.</p>\r\n            ");

            // import
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "form-group");
            builder.AddMarkupContent(10, "<label for=\"comment\">Import:</label>\r\n                ");
            // The InputFile's accept list only filters the browser's file picker.
            // LoadAutoCorrectFile still decides the parser by checking the file name's ending.
            builder.OpenComponent<InputFile>(11);
            builder.AddComponentParameter(12, "class", "form-control");
            builder.AddComponentParameter(13, "OnChange",
                EventCallback.Factory.Create<InputFileChangeEventArgs>(this, LoadAutoCorrectFile));
            builder.AddComponentParameter(14, "accept", ".txt, .csv, .docx");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n            ");

            // export and delete all
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "form-group d-flex justify-content-between");
            builder.OpenElement(18, "button");
            builder.AddAttribute(19, "type", "button");
            builder.AddAttribute(20, "class", "btn btn-success");
            builder.AddAttribute(21, "onclick", EventCallback.Factory.Create(this, ExportAutoCorrectsAsDocx));
            // Disables the export button while any loading work runs, which keeps a second export
            // from starting before the first finishes.
            builder.AddAttribute(22, "disabled", _showLoading);
            builder.AddContent(23, "Export as Docx");
            builder.CloseElement();
            // Delete All only opens the Bootstrap confirmation modal through data-toggle and
            // data-target. The actual deletion is wired to the modal's confirm button further
            // down.
            builder.AddMarkupContent(24,
                "\r\n                <button type=\"button\" class=\"btn btn-danger\" data-toggle=\"modal\" data-target=\"#deleteAllAutoCorrectsModal\">Delete All</button>");
            builder.CloseElement();
            builder.AddMarkupContent(25, "\r\n            ");

            // add
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "form-group");
            builder.AddMarkupContent(28, "<label>Replace:</label>\r\n                ");
            builder.OpenElement(29, "input");
            builder.AddAttribute(30, "type", "text");
            builder.AddAttribute(31, "class", "form-control ml-2 mt-1");
            builder.AddAttribute(32, "style", "display: inline-block; width: 150px;");
            // Lets a Ctrl+V keystroke append the plain text of any RTF on the clipboard to
            // _replace.
            builder.AddAttribute(33, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, ReplaceOnKeyDown));
            builder.AddAttribute(34, "value", BindConverter.FormatValue(_replace));
            // Binds on oninput rather than onchange, so _replace changes on every keystroke and
            // the grid re-filters by prefix as the user types.
            builder.AddAttribute(35, "oninput",
                EventCallback.Factory.CreateBinder(this, (string value) => _replace = value, _replace));
            // Tells the renderer that this binder updates the value attribute, so the DOM value
            // and _replace stay in sync after the handler runs.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(36, "\r\n                <label class=\"ml-4\">With:</label>\r\n                ");
            builder.OpenElement(37, "input");
            builder.AddAttribute(38, "type", "text");
            builder.AddAttribute(39, "class", "form-control ml-2");
            builder.AddAttribute(40, "style", "display: inline-block; width: 150px;");
            builder.AddAttribute(41, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, WithOnKeyDown));
            builder.AddAttribute(42, "value", BindConverter.FormatValue(_with));
            // The With box binds on onchange, so _with updates only when the field loses focus or
            // Enter commits it.
            builder.AddAttribute(43, "onchange",
                EventCallback.Factory.CreateBinder(this, (string value) => _with = value, _with));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(44, "\r\n                ");
            builder.OpenElement(45, "button");
            builder.AddAttribute(46, "type", "button");
            builder.AddAttribute(47, "class", "btn btn-primary mb-1 ml-2");
            builder.AddAttribute(48, "onclick", EventCallback.Factory.Create(this, AddAutoCorrect));
            builder.AddContent(49, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(50, "\r\n            ");

            // grid
            builder.OpenComponent<QuickGrid<AutoCorrectModel>>(51);
            // Passes the property getter's result, so each render builds a fresh prefix-filtered
            // query over _autoCorrectModels.
            builder.AddComponentParameter(52, "Items", GetFilteredAutoCorrects);
            builder.AddComponentParameter(53, "Class", "table table-bordered table-sm");
            builder.AddComponentParameter(54, "Pagination", _autoCorrectPagination);
            builder.AddComponentParameter(55, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<TemplateColumn<AutoCorrectModel>>(0);
                columns.AddComponentParameter(1, "ChildContent", (RenderFragment<AutoCorrectModel>)(context => actions =>
                {
                    actions.OpenElement(0, "button");
                    actions.AddAttribute(1, "type", "button");
                    actions.AddAttribute(2, "class", "btn btn-danger");
                    // Deletes at once by the row's Id with no confirmation. The lambda captures
                    // that row's context, so each button deletes its own entry.
                    actions.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, () => DeleteAutoCorrect(context.Id)));
                    actions.AddContent(4, "Delete");
                    actions.CloseElement();
                    actions.AddMarkupContent(5, "\r\n                    ");
                    actions.OpenElement(6, "button");
                    actions.AddAttribute(7, "type", "button");
                    actions.AddAttribute(8, "class", "btn btn-primary ml-2");
                    actions.AddAttribute(9, "data-toggle", "modal");
                    actions.AddAttribute(10, "data-target", "#updateAutoCorrectModal");
                    // Stores the row object itself as the selection before the Bootstrap modal
                    // opens. Edits typed in the modal therefore change the grid's row in memory
                    // right away, and only Update saves them.
                    actions.AddAttribute(11, "onclick", EventCallback.Factory.Create(this, () => _selectedAutoCorrect = context));
                    actions.AddContent(12, "Edit");
                    actions.CloseElement();
                }));
                columns.CloseComponent();
                columns.AddMarkupContent(2, "\r\n                ");

                columns.OpenComponent<PropertyColumn<AutoCorrectModel, string>>(3);
                // The list is already ordered by What when loaded, so the initial order matches
                // this column even before the user sorts.
                columns.AddComponentParameter(4, "Property", (Expression<Func<AutoCorrectModel, string>>)(p => p.What));
                columns.AddComponentParameter(5, "Sortable", (bool?)true);
                columns.AddComponentParameter(6, "Title", "Replace");
                columns.AddComponentParameter(7, "InitialSortDirection", (SortDirection?)SortDirection.Auto);
                columns.CloseComponent();
                columns.AddMarkupContent(8, "\r\n                ");

                columns.OpenComponent<PropertyColumn<AutoCorrectModel, string>>(9);
                columns.AddComponentParameter(10, "Property", (Expression<Func<AutoCorrectModel, string>>)(p => p.With));
                columns.AddComponentParameter(11, "Sortable", (bool?)true);
                columns.AddComponentParameter(12, "Title", "With");
                columns.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(56, "\r\n            ");

            builder.OpenComponent<Paginator>(57);
            builder.AddComponentParameter(58, "State", _autoCorrectPagination);
            builder.CloseComponent();
            builder.AddMarkupContent(59, "\r\n            ");

            // close
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "d-flex justify-content-end mt-2");
            builder.OpenElement(62, "button");
            builder.AddAttribute(63, "type", "button");
            builder.AddAttribute(64, "class", "btn btn-outline-danger");
            builder.AddAttribute(65, "onclick", EventCallback.Factory.Create(this, OnCloseButtonClicked));
            builder.AddContent(66, "Close");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(67, "\r\n");

            // delete all dialog
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "modal");
            builder.AddAttribute(70, "id", "deleteAllAutoCorrectsModal");
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "modal-dialog");
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "modal-content");
            builder.AddMarkupContent(75,
                "<div class=\"modal-header\"><h4 class=\"modal-title\">Delete All Auto Corrects</h4>\r\n                <button type=\"button\" class=\"close\" data-dismiss=\"modal\">&times;</button></div>\r\n            ");
            builder.AddMarkupContent(76,
                "<div class=\"modal-body\"><p>Are you sure you want to delete all your auto corrects?</p></div>\r\n            ");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "modal-footer");
            builder.AddMarkupContent(79,
                "<button type=\"button\" class=\"btn btn-outline-danger\" data-dismiss=\"modal\">Close</button>\r\n                ");
            builder.OpenElement(80, "button");
            builder.AddAttribute(81, "type", "button");
            builder.AddAttribute(82, "class", "btn btn-primary");
            builder.AddAttribute(83, "data-dismiss", "modal");
            // Carries data-dismiss as well, so one click both closes the modal and runs
            // DeleteAllAutoCorrects.
            builder.AddAttribute(84, "onclick", EventCallback.Factory.Create(this, DeleteAllAutoCorrects));
            builder.AddContent(85, "Delete All");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(86, "\r\n");

            // update dialog
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "modal");
            builder.AddAttribute(89, "id", "updateAutoCorrectModal");
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "modal-dialog");
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "modal-content");
            builder.AddMarkupContent(94,
                "<div class=\"modal-header\"><h4 class=\"modal-title\">Update Auto Correct</h4>\r\n                <button type=\"button\" class=\"close\" data-dismiss=\"modal\">&times;</button></div>\r\n            ");
            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "modal-body");
            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "form-group");
            builder.AddMarkupContent(99, "<label>Replace:</label>\r\n                    ");
            builder.OpenElement(100, "input");
            builder.AddAttribute(101, "type", "text");
            builder.AddAttribute(102, "class", "form-control");
            builder.AddAttribute(103, "value", BindConverter.FormatValue(_selectedAutoCorrect.What));
            builder.AddAttribute(104, "onchange",
                EventCallback.Factory.CreateBinder(this, (string value) => _selectedAutoCorrect.What = value, _selectedAutoCorrect.What));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(105, "\r\n                ");
            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "form-group");
            builder.AddMarkupContent(108, "<label>With:</label>\r\n                    ");
            builder.OpenElement(109, "input");
            builder.AddAttribute(110, "type", "text");
            builder.AddAttribute(111, "class", "form-control");
            builder.AddAttribute(112, "value", BindConverter.FormatValue(_selectedAutoCorrect.With));
            builder.AddAttribute(113, "onchange",
                EventCallback.Factory.CreateBinder(this, (string value) => _selectedAutoCorrect.With = value, _selectedAutoCorrect.With));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(114, "\r\n            ");
            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "modal-footer");
            builder.AddMarkupContent(117,
                "<button type=\"button\" class=\"btn btn-outline-danger\" data-dismiss=\"modal\">Close</button>\r\n                ");
            builder.OpenElement(118, "button");
            builder.AddAttribute(119, "type", "button");
            builder.AddAttribute(120, "class", "btn btn-primary");
            builder.AddAttribute(121, "data-dismiss", "modal");
            // Saves whatever _selectedAutoCorrect holds when clicked. If no row was ever chosen,
            // its Id is 0 and UpdateAutoCorrect does nothing.
            builder.AddAttribute(122, "onclick", EventCallback.Factory.Create(this, UpdateAutoCorrect));
            builder.AddContent(123, "Update");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs on the first render and again whenever the parent passes parameters. Each run
        /// overwrites any typed Replace text with the Replace parameter and re-reads the list
        /// without triggering the main form's settings reload.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Makes code page 1252 available to Encoding.GetEncoding on .NET Core, which the text
            // and CSV import path needs. Registering again on later calls has no effect.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _replace = Replace;
            ReloadAutoCorrects(true);
        }

        /// <summary>
        /// Drops entries whose What is null, empty or whitespace, then sorts the rest by What. Pass
        /// initialLoad only when nothing has changed, because otherwise the main form must reload
        /// its settings to pick up the new entries.
        /// </summary>
        private void ReloadAutoCorrects(bool initialLoad = false)
        {
            _autoCorrectModels = NotificationService.MainForm.AutoCorrectRepository.GetAll()
                .Where(x => !string.IsNullOrWhiteSpace(x.What)).OrderBy(x => x.What).ToList();

            if (!initialLoad)
            {
                NotificationService.MainForm.ReloadAutoCorrectSettings();
            }
        }

        /// <summary>
        /// Picks the parser from the file name's ending, ignoring case, so "List.CSV" still takes
        /// the CSV path. Each upload stream is capped at 5,242,880 bytes. A name ending in
        /// something else is read as text and then ignored.
        /// </summary>
        private async Task LoadAutoCorrectFile(InputFileChangeEventArgs e)
        {
            if (e.File.Name.EndsWith("docx", StringComparison.OrdinalIgnoreCase))
            {
                // Docx content is buffered into a byte array because the rich-edit server loads
                // from bytes.
                await using var ms = new MemoryStream();
                await using var upload = e.File.OpenReadStream(5242880);
                await upload.CopyToAsync(ms);
                var fileBytes = ms.ToArray();
                await LoadAutoCorrectFile(null, null, fileBytes);
            }
            else
            {
                // Text and CSV files are decoded as Windows-1252. A UTF-8 file with characters
                // outside ASCII can therefore come through with different characters.
                var encoding = Encoding.GetEncoding(1252);
                using var reader = new StreamReader(e.File.OpenReadStream(5242880), encoding);
                var text = await reader.ReadToEndAsync();
                // Splits on both CR and LF and removes empty entries, so CRLF endings and blank
                // lines produce no empty lines. The text parser's three-line stepping depends on
                // this.
                var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (e.File.Name.EndsWith("txt", StringComparison.OrdinalIgnoreCase))
                {
                    await LoadAutoCorrectFile(null, lines, null);
                }
                else if (e.File.Name.EndsWith("csv", StringComparison.OrdinalIgnoreCase))
                {
                    await LoadAutoCorrectFile(lines, null, null);
                }
            }
        }

        private async Task ExportAutoCorrectsAsCsv()
        {
            _showLoading = true;
            StateHasChanged();
            await Task.Delay(100);

            var autoCorrects = NotificationService.MainForm.AutoCorrectRepository.GetAll();
            var defaultAutoCorrects = Utility.GetDefaultAutoCorrects();
            var combined = new List<AutoCorrectModel>();
            combined.AddRange(defaultAutoCorrects);
            combined.AddRange(autoCorrects);
            var sb = new StringBuilder();

            foreach (var entry in combined.OrderBy(x => x.What))
            {
                sb.AppendLine($"{entry.What}|{entry.With}");
            }

            var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(sb.ToString()));
            await JSRuntime.InvokeAsync<string>("SaveAsFile", "AutoCorrectExport_" + DateTime.Now.ToString("yyyyMMdd") + ".csv", base64);

            _showLoading = false;
        }

        /// <summary>
        /// Exports the built-in defaults followed by the stored entries, sorted by What, with
        /// duplicates between the two kept. The result uses the same Name/Value/RTF table layout
        /// that the docx and text imports expect.
        /// </summary>
        private async Task ExportAutoCorrectsAsDocx()
        {
            _showLoading = true;
            StateHasChanged();
            // The short delay yields, so the spinner and the disabled button reach the browser
            // before the synchronous document building starts.
            await Task.Delay(100);

            var autoCorrects = NotificationService.MainForm.AutoCorrectRepository.GetAll();
            var defaultAutoCorrects = Utility.GetDefaultAutoCorrects();
            var combined = new List<AutoCorrectModel>();
            combined.AddRange(defaultAutoCorrects);
            combined.AddRange(autoCorrects);

            using var server = new RichEditDocumentServer();
            try
            {
                var doc = server.Document;
                doc.BeginUpdate();
                // Defines a table style with all four outer borders set to none and adds it to the
                // document before the table uses it.
                var style = doc.TableStyles.CreateNew();
                style.TableBorders.Top.LineStyle = DevExpress.XtraRichEdit.API.Native.BorderLineStyle.None;
                style.TableBorders.Bottom.LineStyle = DevExpress.XtraRichEdit.API.Native.BorderLineStyle.None;
                style.TableBorders.Left.LineStyle = DevExpress.XtraRichEdit.API.Native.BorderLineStyle.None;
                style.TableBorders.Right.LineStyle = DevExpress.XtraRichEdit.API.Native.BorderLineStyle.None;
                doc.TableStyles.Add(style);
                doc.EndUpdate();
                // Creates just the header row, with three columns fitted to the page width. Each
                // entry is then appended as a new row below it.
                var table = doc.Tables.Create(doc.Range.Start, 1, 3,
                    DevExpress.XtraRichEdit.API.Native.AutoFitBehaviorType.AutoFitToWindow);
                doc.InsertText(table[0, 0].Range.Start, "Name");
                doc.InsertText(table[0, 1].Range.Start, "Value");
                doc.InsertText(table[0, 2].Range.Start, "RTF");
                table.Style = style;

                try
                {
                    table.BeginUpdate();
                    foreach (var entry in combined.OrderBy(x => x.What))
                    {
                        var row = table.Rows.Append();
                        doc.InsertSingleLineText(row.Cells[0].Range.Start, entry.What);
                        doc.InsertSingleLineText(row.Cells[1].Range.Start, entry.With);
                        // Every entry is marked as plain text in the RTF column. The importers
                        // ignore this column.
                        doc.InsertSingleLineText(row.Cells[2].Range.Start, "False");
                    }
                    table.EndUpdate();
                }
                catch (Exception)
                {
                    // Ends the table update even when row building fails, then rethrows to the
                    // outer handler.
                    table.EndUpdate();
                    throw;
                }

                var base64 = Convert.ToBase64String(doc.OpenXmlBytes);
                // Sends the document as base64 to the page's SaveAsFile JavaScript function. The
                // file name is stamped with the current local date as year, month and day digits.
                await JSRuntime.InvokeAsync<string>("SaveAsFile", "AutoCorrectExport_" + DateTime.Now.ToString("yyyyMMdd") + ".docx",
                    base64);
            }
            catch (Exception ex)
            {
                // Failures are reported to Application Insights under the current typist's email
                // address, and a message box asks the user to contact support. No file is produced
                // in that case.
                ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, ex);
                MessageBox.Show(
                    "Unable to export auto correct as a docx file, please contact support.");
            }

            _showLoading = false;
        }

        /// <summary>
        /// Exactly one argument is expected to be non-null, chosen by the file-type dispatcher.
        /// Each parser adds only keys that are absent from both the defaults and the stored
        /// entries. Keys compare case-sensitively, so "AA" and "aa" are treated as different. Keys
        /// added during the import also go into dictionary, so a repeated key in the same file
        /// keeps its first value.
        /// </summary>
        private async Task LoadAutoCorrectFile(string[] csvLines, string[] txtLines, byte[] docxBytes)
        {
            _showLoading = true;
            StateHasChanged();
            await Task.Delay(100);
            var autoCorrects = new List<AutoCorrectModel>();

            var defaultAutoCorrects = Utility.GetDefaultAutoCorrects();
            // Used as a set of default keys. The ContainsKey guard tolerates duplicate keys in the
            // defaults, which Add alone would reject.
            var defaultAutoCorrectDictionary = new Dictionary<string, bool>();
            foreach (var defaultAutoCorrect in defaultAutoCorrects)
            {
                if (!defaultAutoCorrectDictionary.ContainsKey(defaultAutoCorrect.What))
                {
                    defaultAutoCorrectDictionary.Add(defaultAutoCorrect.What, true);
                }
            }

            var existing = NotificationService.MainForm.AutoCorrectRepository.GetAll();
            var dictionary = new Dictionary<string, bool>();
            foreach (var entry in existing)
            {
                if (!dictionary.ContainsKey(entry.What))
                {
                    dictionary.Add(entry.What, true);
                }
            }

            if (csvLines != null)
            {
                foreach (var line in csvLines)
                {
                    // Each line is "key|text", the same layout the CSV export writes. Parts beyond
                    // the second are ignored, so "AA|applicant|x" stores "applicant". Lines
                    // without a pipe are skipped.
                    var parts = line.Split('|');
                    if (parts.Length >= 2)
                    {
                        var replace = parts[0].Trim();
                        var with = parts[1].Trim();

                        // only insert if not empty and doesn't already exist
                        if (!string.IsNullOrEmpty(replace) && !string.IsNullOrEmpty(with) &&
                            !defaultAutoCorrectDictionary.ContainsKey(replace) && !dictionary.ContainsKey(replace))
                        {
                            var autoCorrect = new AutoCorrectModel { What = replace, With = with };
                            autoCorrects.Add(autoCorrect);
                            dictionary.Add(replace, true);
                        }
                    }
                }
            }

            if (txtLines != null)
            {
                int index = -1;
                for (int i = 0; i < txtLines.Length; i++)
                {
                    // Searches for the header line "Name", which must match exactly. Without one,
                    // the import ends silently with nothing added.
                    if (txtLines[i] == "Name")
                    {
                        index = i;
                        break;
                    }
                }

                if (index == -1)
                {
                    _showLoading = false;
                    return;
                }

                // Entries come in groups of three lines (key, text, flag), so the index jumps by
                // 3. For the lines Name, Value, RTF, AA, attorney, False, it goes from 0 to 3 and
                // reads AA with "attorney". The loop condition guarantees a text line exists; a
                // trailing key without one is dropped.
                while (index + 1 < txtLines.Length)
                {
                    var replace = txtLines[index];
                    if (string.IsNullOrEmpty(replace))
                    {
                        break;
                    }

                    // A repeated header line, such as one per page, is skipped as a whole group of
                    // three lines.
                    if (replace == "Name")
                    {
                        index = index + 3;
                        continue;
                    }

                    var with = txtLines[index + 1];
                    // Non-breaking spaces become normal spaces and curly apostrophes become
                    // straight ones, both before the duplicate check. So "applicant’s" is stored
                    // and compared as "applicant's". Only the text format gets this normalisation.
                    replace = replace.Replace('\u00A0', ' ').Replace('’', '\'');
                    with = with.Replace('\u00A0', ' ').Replace('’', '\'');

                    // only insert if not empty and doesn't already exist
                    if (!defaultAutoCorrectDictionary.ContainsKey(replace) && !dictionary.ContainsKey(replace))
                    {
                        var autoCorrect = new AutoCorrectModel { What = replace, With = with };
                        autoCorrects.Add(autoCorrect);
                        dictionary.Add(replace, true);
                    }

                    index = index + 3;
                }
            }

            if (docxBytes != null)
            {
                using var server = new RichEditDocumentServer();
                try
                {
                    server.LoadDocument(docxBytes);
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid docx file, please contact support.");
                    _showLoading = false;
                    return;
                }
                var doc = server.Document;
                // Only the document's first table is read, and a document without a table counts
                // as invalid.
                var table = doc.Tables.FirstOrDefault();
                if (table == null)
                {
                    MessageBox.Show("Invalid docx file, please contact support.");
                    _showLoading = false;
                    return;
                }

                foreach (var row in table.Rows)
                {
                    // Rows with fewer than two cells are skipped. Any third cell, such as the
                    // exported RTF column, is ignored.
                    if (row.Cells.Count < 2)
                    {
                        continue;
                    }
                    var name = doc.GetText(row.Cells[0].ContentRange).Trim();
                    var with = doc.GetText(row.Cells[1].ContentRange).Trim();
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(with))
                    {
                        // Skips the header row written by the export, matching it
                        // case-insensitively. Rows with an empty key or empty text are also
                        // skipped.
                        if (!(name.Equals("Name", StringComparison.OrdinalIgnoreCase) && with.Equals("Value", StringComparison.OrdinalIgnoreCase)))
                        {
                            if (!defaultAutoCorrectDictionary.ContainsKey(name) && !dictionary.ContainsKey(name))
                            {
                                var autoCorrect = new AutoCorrectModel { What = name, With = with };
                                autoCorrects.Add(autoCorrect);
                                dictionary.Add(name, true);
                            }
                        }
                    }
                }
            }

            // If every line was a duplicate or invalid, the import ends quietly without touching
            // the repository or showing the success message.
            if (!autoCorrects.Any())
            {
                _showLoading = false;
                return;
            }

            // All new entries are created in one call. The reload that follows also refreshes the
            // main form's settings so the new keys take effect.
            NotificationService.MainForm.AutoCorrectRepository.Create(autoCorrects);
            ReloadAutoCorrects();

            _showLoading = false;
            MessageBox.Show("Import successful!");
        }

        /// <summary>
        /// Both boxes must be non-empty. A key that already exists, compared exactly, triggers a
        /// Yes/No prompt: No leaves the typed values in place, while Yes overwrites the existing
        /// text. Defaults are not checked here. On success both boxes are cleared, which also
        /// clears the grid filter.
        /// </summary>
        private void AddAutoCorrect()
        {
            if (string.IsNullOrEmpty(_replace) || string.IsNullOrEmpty(_with))
            {
                MessageBox.Show("Please enter a valid value for the replace or with value");
                return;
            }
            var existingAutoCorrect = NotificationService.MainForm.AutoCorrectRepository.GetAll().FirstOrDefault(x => x.What == _replace);
            if (existingAutoCorrect != null)
            {
                var result = MessageBox.Show("The word to be replaced already exists. Do you want to override it?", "Update",
                    MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                {
                    return;
                }
                existingAutoCorrect.With = _with;
                NotificationService.MainForm.AutoCorrectRepository.Update(existingAutoCorrect);
            }
            else
            {
                var autoCorrect = new AutoCorrectModel { What = _replace, With = _with };
                NotificationService.MainForm.AutoCorrectRepository.Create(autoCorrect);
            }
            _replace = "";
            _with = "";
            ReloadAutoCorrects();
        }

        /// <summary>
        /// Removes one stored entry by Id, then reloads so both the grid and the main form see the
        /// removal.
        /// </summary>
        private void DeleteAutoCorrect(int id)
        {
            NotificationService.MainForm.AutoCorrectRepository.Delete(id);
            ReloadAutoCorrects();
        }

        /// <summary>
        /// Clears every stored entry. Built-in defaults are not part of the repository list, so
        /// they still appear in exports and still block matching keys on import.
        /// </summary>
        private void DeleteAllAutoCorrects()
        {
            NotificationService.MainForm.AutoCorrectRepository.DeleteAll();
            ReloadAutoCorrects();
        }

        private void UpdateAutoCorrect()
        {
            // An Id of 0 means Edit was never clicked, so there is nothing to save.
            if (_selectedAutoCorrect.Id == 0)
            {
                return;
            }
            NotificationService.MainForm.AutoCorrectRepository.Update(_selectedAutoCorrect);
            ReloadAutoCorrects();
        }

        /// <summary>
        /// Filters by prefix with the current _replace text, case-sensitively and using the current
        /// culture. For example, typing "ap" keeps "app" and "apx" but not "Ap". When the box is
        /// empty, every loaded entry is shown.
        /// </summary>
        private IQueryable<AutoCorrectModel> GetFilteredAutoCorrects
        {
            get
            {
                var filtered = _autoCorrectModels.AsQueryable();
                if (!string.IsNullOrEmpty(_replace))
                {
                    filtered = filtered.Where(x => x.What.StartsWith(_replace));
                }
                return filtered;
            }
        }

        private void OnCloseButtonClicked()
        {
            AutoCorrectForm.Close();
        }

        private void ReplaceOnKeyDown(KeyboardEventArgs args)
        {
            // Runs only for Ctrl+V when the clipboard holds RTF. It appends the RTF's plain text
            // to the bound field, alongside whatever the browser's own paste inserts.
            if (args.Key.Equals("v", StringComparison.OrdinalIgnoreCase) && args.CtrlKey && Clipboard.ContainsText(TextDataFormat.Rtf))
            {
                _replace += GetClipboardRtfText();
            }
        }

        private void WithOnKeyDown(KeyboardEventArgs args)
        {
            if (args.Key.Equals("v", StringComparison.OrdinalIgnoreCase) && args.CtrlKey && Clipboard.ContainsText(TextDataFormat.Rtf))
            {
                _with += GetClipboardRtfText();
            }
        }

        /// <summary>
        /// Converts clipboard RTF to plain text by loading it into a Windows Forms RichTextBox and
        /// reading its Text property. The control is disposed after use.
        /// </summary>
        private string GetClipboardRtfText()
        {
            var clipboardText = Clipboard.GetText(TextDataFormat.Rtf);
            using var richTextBox = new RichTextBox { Rtf = clipboardText };
            return richTextBox.Text;
        }
    }
}
