using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Services;
using EvvoTia.Models;

namespace EvvoTia.Tests
{
    // The project's editor classes on the DevExpress stand-in: each editor gets the project's command
    // factory the way MainForm installs it, and the commands run through that factory as the keys do.
    [Collection("WinForms")]
    public class EditorTests
    {
        readonly List<string> clipboardHistory = new();
        readonly TextFormatState formatState = new();

        // WinForms posts every UI thread's await continuations to the thread that made the first
        // control: the sessions' UI thread is made before these editors, whichever test runs first.
        public EditorTests() => MainFormSession.StartOnUiThread(() => { });

        RichEditControl Editor(string text)
        {
            var editor = new RichEditControl();
            editor.ReplaceService<IRichEditCommandFactoryService>(new CustomRichEditCommandFactoryService(editor, editor.GetService<IRichEditCommandFactoryService>(), clipboardHistory, formatState));
            editor.Document.AppendText(text);
            return editor;
        }

        static string Text(SubDocument document) => document.GetText(document.Range);
        static void Write(SubDocument document, string text) => document.InsertText(document.Range.Start, text);

        [Fact]
        public void Tab_the_format_toggles_and_the_margins_caption_run_the_projects_commands()
        {
            using var editor = Editor("Hello world\nSecond");
            var doc = editor.Document;
            // At a paragraph start the library's Tab would indent; the project's types a tab.
            doc.CaretPosition = doc.CreatePosition(0);
            editor.CreateCommand(RichEditCommandId.TabKey).Execute();
            Assert.Equal("\tHello world\nSecond", Text(doc));

            doc.Selection = doc.CreateRange(1, 5);
            editor.CreateCommand(RichEditCommandId.ToggleFontBold).Execute();
            editor.CreateCommand(RichEditCommandId.ToggleFontItalic).Execute();
            editor.CreateCommand(RichEditCommandId.ToggleFontUnderline).Execute();
            Assert.True(formatState.IsBoldToggled && formatState.IsItalicsToggled && formatState.IsUnderlineToggled);
            var hello = doc.BeginUpdateCharacters(doc.CreateRange(1, 5));
            Assert.True(hello.Bold == true && hello.Italic == true && hello.Underline == UnderlineType.Single);

            var margins = editor.CreateCommand(RichEditCommandId.SetNormalSectionPageMargins);
            Assert.Equal("Normal\r\nTop:\t1\"\tBottom:\t1\"\r\nLeft:\t1\"\tRight:\t1\"", margins.MenuCaption);
        }

        [Fact]
        public void Copy_of_two_selections_puts_their_text_and_rtf_on_the_clipboard_and_in_the_history()
        {
            // The X selection is served and read by the sessions' UI thread, as in the program.
            var rtf = MainFormSession.OnUiThread(() =>
            {
                using var editor = Editor("alpha beta\ngamma");
                var doc = editor.Document;
                doc.Selection = doc.CreateRange(11, 5);
                doc.Selections.Add(doc.CreateRange(0, 5));
                editor.CreateCommand(RichEditCommandId.CopySelection).Execute();
                Assert.Equal(new[] { "alphagamma" }, clipboardHistory);
                // Mono reads the clipboard back through the X selection, which may not answer at once.
                string copied = null;
                for (var tries = 0; copied == null && tries < 50; tries++, Thread.Sleep(100))
                {
                    copied = (string)Clipboard.GetDataObject()?.GetData(OfficeDataFormats.Rtf);
                }
                return copied;
            });
            Assert.Equal("alphagamma", new RichTextBox { Rtf = rtf }.Text);
        }

        [Fact]
        public void SectionsMerger_appends_two_sections_with_their_headers_and_footers()
        {
            var source = new RichEditDocumentServer().Document;
            source.AppendText("one");
            source.AppendSection();
            source.AppendText("two");
            source.DifferentOddAndEvenPages = true;
            Write(source.Sections[0].BeginUpdateHeader(), "header one");
            Write(source.Sections[1].BeginUpdateFooter(HeaderFooterType.First), "first-page footer two");
            var target = new RichEditDocumentServer().Document;
            target.AppendText("start");
            Write(target.Sections[0].BeginUpdateHeader(HeaderFooterType.Even), "old even header");

            SectionsMerger.Append(source, target);

            Assert.Equal("start\none\ntwo", Text(target));
            Assert.Equal(2, target.Sections.Count);
            Assert.True(target.DifferentOddAndEvenPages);
            // Source section 0 went into the target's last section: its header replaces, its missing even header clears.
            Assert.Equal("header one", Text(target.Sections[0].BeginUpdateHeader()));
            Assert.Equal("", Text(target.Sections[0].BeginUpdateHeader(HeaderFooterType.Even)));
            Assert.False(target.Sections[0].HasFooter(HeaderFooterType.First));
            Assert.Equal("first-page footer two", Text(target.Sections[1].BeginUpdateFooter(HeaderFooterType.First)));
        }
    }
}
