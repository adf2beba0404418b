using DevExpress.Office.NumberConverters;
using Microsoft.AspNetCore.Components;
using EvvoTia.Services;

namespace EvvoTia.Pages;

/// <summary>
/// Edits the page numbering of every section of the editor's document: the number format, and
/// whether numbering continues from the previous section or starts at a given number. OK writes
/// the values back to the sections (saved with the document) and closes the window; Cancel closes
/// it without changes.
/// </summary>
public partial class PageNumberFormat
{
    [Parameter] public NotificationService NotificationService { get; set; } = null!;

    [Parameter] public PageNumberFormatForm PageNumberFormatForm { get; set; } = null!;

    private static readonly Dictionary<NumberingFormat, string> Formats = new()
    {
        { NumberingFormat.Decimal, "1, 2, 3" },
        { NumberingFormat.LowerRoman, "i, ii, iii" },
        { NumberingFormat.UpperRoman, "I, II, III" },
        { NumberingFormat.LowerLetter, "a, b, c" },
        { NumberingFormat.UpperLetter, "A, B, C" }
    };

    private List<SectionPageNumberModel> _sections = [];

    protected override void OnParametersSet()
    {
        var sections = NotificationService.WordRichEditControl.Document.Sections;
        _sections = [];
        for (int i = 0; i < sections.Count; i++)
        {
            var pageNumbering = sections[i].PageNumbering;
            _sections.Add(new SectionPageNumberModel
            {
                Number = i + 1,
                NumberingFormat = pageNumbering.NumberingFormat,
                ContinueNumbering = pageNumbering.ContinueNumbering,
                FirstPageNumber = pageNumbering.FirstPageNumber
            });
        }
    }

    private void OkButtonClicked()
    {
        var sections = NotificationService.WordRichEditControl.Document.Sections;
        // The document may have lost sections while the window was open; only those left change.
        for (int i = 0; i < _sections.Count && i < sections.Count; i++)
        {
            var pageNumbering = sections[i].PageNumbering;
            pageNumbering.NumberingFormat = _sections[i].NumberingFormat;
            pageNumbering.ContinueNumbering = _sections[i].ContinueNumbering;
            if (!_sections[i].ContinueNumbering)
            {
                pageNumbering.FirstPageNumber = Math.Max(0, _sections[i].FirstPageNumber);
            }
        }

        PageNumberFormatForm.Close();
    }

    private void CloseButtonClicked()
    {
        PageNumberFormatForm.Close();
    }

    private class SectionPageNumberModel
    {
        public int Number { get; set; }
        public NumberingFormat NumberingFormat { get; set; }
        public bool ContinueNumbering { get; set; }
        public int FirstPageNumber { get; set; }
    }
}
