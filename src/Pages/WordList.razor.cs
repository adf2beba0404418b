/*
 * Shows an alphabetised, searchable word list for whichever job the main form has open, using the
 * training-job list if there is one and the regular job list otherwise. The list reloads on every
 * parameter set and on NotificationService.OnJobUpdate. Clicking a word inserts it through the
 * main form and also puts it on the Windows clipboard as text.
 */
using System.Windows.Forms;
using DevExpress.Office.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using EvvoTia.Services;

namespace EvvoTia.Pages;

public partial class WordList : IDisposable
{
    [Parameter] public NotificationService NotificationService { get; set; } = null!;

    private List<string> _clientWords = [];
    private string _search = "";

    protected override async Task OnParametersSetAsync()
    {
        // Removing before adding keeps a single subscription, even though parameters can be set
        // many times.
        NotificationService.OnJobUpdate -= OnJobUpdate;
        NotificationService.OnJobUpdate += OnJobUpdate;
        await OnJobUpdate();
    }

    private List<string> GetWordList()
    {
        // Sorting uses the default string comparer; the search filter is a case-insensitive
        // substring match.
        return string.IsNullOrEmpty(_search)
            ? _clientWords.OrderBy(x => x).ToList()
            : _clientWords.Where(
                x => x.Contains(_search, StringComparison.OrdinalIgnoreCase)).OrderBy(x => x).ToList();
    }

    private async Task OnJobUpdate()
    {
        // Search and list are reset first, so no stale words stay if the form has neither job.
        _search = "";
        _clientWords = [];
        if (NotificationService.MainForm.TypistTrainingJob != null)
        {
            _clientWords = await NotificationService.ApiService.GetTrainingJobWordList();
        }
        else if (NotificationService.MainForm.Job != null)
        {
            _clientWords = await NotificationService.ApiService.GetJobWordList();
        }

        StateHasChanged();
    }

    private void AddWordToDocument(string word)
    {
        NotificationService.MainForm.AddWordToDocument(word);
        var dataObject = new DataObject();
        dataObject.SetData(OfficeDataFormats.Text, word);
        Clipboard.Clear();
        // The false argument means the clipboard data is not kept after the application exits.
        Clipboard.SetDataObject(dataObject, false);
    }

    private void ClearSearch()
    {
        _search = "";
    }

    void IDisposable.Dispose()
    {
        NotificationService.OnJobUpdate -= OnJobUpdate;
    }
}
