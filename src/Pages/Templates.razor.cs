/*
 * Code-behind for a Razor page that lists document templates for the current job and merges a
 * chosen one into the main Word editor. OnJobUpdate rebuilds one shared list from API calls each
 * time parameters are set or NotificationService raises OnJobUpdate, and GetTemplates filters that
 * list by the search text for display. OpenTemplate downloads the template, shows it in a
 * ViewTemplateForm and, depending on the dialog result, builds a merged document through
 * MergeTemplate, loads it into the editor and records template use. Dispose detaches the event
 * handler and releases the HTTP client.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using Microsoft.AspNetCore.Components;
using System.Windows.Forms;
using EvvoTia.Services;
using EvvoTia.ViewModels;
using EvvoTia.Models;
using System.Net.Http;

namespace EvvoTia.Pages;

public partial class Templates: IDisposable
{
    private enum TemplateType
    {
        Training,
        Evlalin,
        Group,
        Individual
    }

    /// <summary>
    /// Flattened row for every template source, so training, job and Evlalin templates share one
    /// list and one search filter.
    /// </summary>
    private class TemplateModel
    {
        public TemplateType TemplateType { get; set; }
        public string TemplateDescription { get; set; }
        public int TemplateId { get; set; }
        public string FileUrl { get; set; }
        public string Filename { get; set; }
    }

    [Parameter]
    public required NotificationService NotificationService { get; set; }

    /// <summary>
    /// Written only by OnJobUpdate and read by GetTemplates; it is replaced in place rather than
    /// reassigned.
    /// </summary>
    private List<TemplateModel> _templateModels = new List<TemplateModel>();
    private List<TemplateFullViewModel> _evlalinTemplates = new List<TemplateFullViewModel>();
    /// <summary>
    /// Owned by this page and disposed in Dispose; OpenTemplate uses it to download template files.
    /// </summary>
    private HttpClient _httpClient = new HttpClient();
    private string _search = string.Empty;
    /// <summary>
    /// Set while OpenTemplate is downloading and showing a template, and cleared on each exit path.
    /// </summary>
    private bool _showLoading;

    /// <summary>
    /// Removing the handler before adding it keeps a single subscription even when parameters are
    /// set more than once.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        NotificationService.OnJobUpdate -= OnJobUpdate;
        NotificationService.OnJobUpdate += OnJobUpdate;
        await OnJobUpdate();
    }

    /// <summary>
    /// With an empty search the live list itself is returned; otherwise a new list keeps rows whose
    /// description or filename contains the text, ignoring case, so "ECHO" matches "echo".
    /// </summary>
    private List<TemplateModel> GetTemplates()
    {
        if (string.IsNullOrEmpty(_search))
        {
            return _templateModels;
        }
        else
        {
            return _templateModels.Where(x => x.TemplateDescription.Contains(_search, StringComparison.OrdinalIgnoreCase) || x.Filename.Contains(_search, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }

    /// <summary>
    /// A training job takes precedence over a regular job; when neither is set, only the Evlalin
    /// templates end up in the list. The search text is reset so a stale filter does not hide the
    /// new rows.
    /// </summary>
    private async Task OnJobUpdate()
    {
        _templateModels.Clear();
        _search = string.Empty;
        if (NotificationService.MainForm.TypistTrainingJob is not null)
        {
            var trainingJobTemplates = await NotificationService.ApiService.GetTrainingJobTemplates();
            _templateModels.Clear();

            foreach (var trainingJobTemplate in trainingJobTemplates)
            {
                var template = new TemplateModel();
                template.TemplateType = TemplateType.Training;
                template.TemplateDescription = trainingJobTemplate.Description;
                template.TemplateId = trainingJobTemplate.Id;
                template.FileUrl = trainingJobTemplate.FileUrl;
                template.Filename = trainingJobTemplate.Name;
                _templateModels.Add(template);
            }
        }
        else if (NotificationService.MainForm.Job is not null)
        {
            var jobTemplates = await NotificationService.ApiService.GetJobTemplates();
            _templateModels.Clear();

            foreach (var jobTemplate in jobTemplates)
            {
                var template = new TemplateModel();
                // Job templates that carry a group id are shown as Group, and all others as
                // Individual.
                if (jobTemplate.GroupId.HasValue)
                {
                    template.TemplateType = TemplateType.Group;
                }
                else
                {
                    template.TemplateType = TemplateType.Individual;
                }
                template.TemplateDescription = jobTemplate.Description;
                template.TemplateId = jobTemplate.Id;
                template.FileUrl = jobTemplate.FileUrl;
                template.Filename = jobTemplate.FileName;
                _templateModels.Add(template);
            }
        }

        var evlalinTemplates = await NotificationService.ApiService.GetEvlalinTemplates();

        // Evlalin templates are collected separately so that they can be appended in a fixed order
        // rather than in the order the API returns them.
        List<TemplateModel> evlalinTemplateModels = new List<TemplateModel>();

        foreach (var evlalinTemplate in evlalinTemplates)
        {
            var template = new TemplateModel();
            template.TemplateType = TemplateType.Evlalin;
            template.TemplateDescription = evlalinTemplate.Description;
            template.TemplateId = evlalinTemplate.Id;
            template.FileUrl = evlalinTemplate.FileUrl;
            template.Filename = evlalinTemplate.FileName;
            evlalinTemplateModels.Add(template);
        }

        // The following lookups append Evlalin templates by id in the order 7, 8, 3, 4, 5, 6, 1,
        // 2, 9, 12, 10, 11, 14, 15, 13, 16. An id the API does not return is skipped, and any
        // template with an id outside this set is never shown.
        var letterTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 7);
        if (letterTemplate is not null)
        {
            _templateModels.Add(letterTemplate);
        }

        var echoCoverLetterTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 8);
        if (echoCoverLetterTemplate is not null)
        {
            _templateModels.Add(echoCoverLetterTemplate);
        }

        var ecgCoverLetterTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 3);
        if (ecgCoverLetterTemplate is not null)
        {
            _templateModels.Add(ecgCoverLetterTemplate);
        }

        var petCoverLetterTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 4);
        if (petCoverLetterTemplate is not null)
        {
            _templateModels.Add(petCoverLetterTemplate);
        }

        var ctCoverLetterTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 5);
        if (ctCoverLetterTemplate is not null)
        {
            _templateModels.Add(ctCoverLetterTemplate);
        }

        var angioGramCoverLetterTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 6);
        if (angioGramCoverLetterTemplate is not null)
        {
            _templateModels.Add(angioGramCoverLetterTemplate);
        }

        var accountEnquiryTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 1);
        if (accountEnquiryTemplate is not null)
        {
            _templateModels.Add(accountEnquiryTemplate);
        }

        var progressReportTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 2);
        if (progressReportTemplate is not null)
        {
            _templateModels.Add(progressReportTemplate);
        }

        var backgroundTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 9);
        if (backgroundTemplate is not null)
        {
            _templateModels.Add(backgroundTemplate);
        }

        var faxCoverSheetTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 12);
        if (faxCoverSheetTemplate is not null)
        {
            _templateModels.Add(faxCoverSheetTemplate);
        }

        var faxCoverSheetSwTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 10);
        if (faxCoverSheetSwTemplate is not null)
        {
            _templateModels.Add(faxCoverSheetSwTemplate);
        }

        var letterMtTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 11);
        if (letterMtTemplate is not null)
        {
            _templateModels.Add(letterMtTemplate);
        }

        var referenceTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 14);
        if (referenceTemplate is not null)
        {
            _templateModels.Add(referenceTemplate);
        }

        var sourceDataTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 15);
        if (sourceDataTemplate is not null)
        {
            _templateModels.Add(sourceDataTemplate);
        }

        var numberingTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 13);
        if (numberingTemplate is not null)
        {
            _templateModels.Add(numberingTemplate);
        }

        var complianceProcessTemplate = evlalinTemplateModels.FirstOrDefault(x => x.TemplateId == 16);
        if (complianceProcessTemplate is not null)
        {
            _templateModels.Add(complianceProcessTemplate);
        }
        
        // The rebuild may run from an event rather than from the render cycle, so a re-render is
        // requested explicitly.
        StateHasChanged();
    }

    /// <summary>
    /// In read-only mode the form is shown modeless and the method returns without merging,
    /// recording activity or switching tabs. Otherwise the modal dialog result decides the outcome:
    /// Cancel closes the form, OK merges directly and Yes merges with a continuous section break
    /// between the editor content and the template.
    /// </summary>
    private async Task OpenTemplate(TemplateModel template, bool readOnlyMode = false)
    {
        _showLoading = true;
        // Renders the loading state before the download starts.
        StateHasChanged();

        var userMetadata = NotificationService.MainForm.UserMetadataRepository.Get();
        ViewTemplateForm templateForm = new ViewTemplateForm(userMetadata.WordDocumentTheme);

        byte[]? templateDocument = null;
        try
        {
            templateDocument = await _httpClient.GetByteArrayAsync(template.FileUrl);
        }
        catch (Exception ex)
        {
            // A failed download is logged against the typist's email and shown to the user;
            // templateDocument stays null, so the check below ends the method.
            ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, ex);
            MessageBox.Show(ex.Message, "Error");
        }

        if (templateDocument is null)
        {
            MessageBox.Show("Unable to load template", "Error");
            templateForm.Dispose();
            _showLoading = false;
            return;
        }

        // The window caption combines the filename with the description, for example "Letter.docx
        // (Cover letter)".
        templateForm.LoadDocument(templateDocument, template.Filename + " (" + template.TemplateDescription + ")");

        if (readOnlyMode)
        {
            templateForm.SetMode(true);
            templateForm.Show();
            _showLoading = false;
            return;
        }

        var result = templateForm.ShowDialog();

        if (result == DialogResult.Cancel)
        {
            templateForm.Close();
        }
        else if (result == DialogResult.OK || result == DialogResult.Yes)
        {
            if (result == DialogResult.OK)
            {
                // The merged result replaces the editor's content, saved as OpenXml so the editor
                // can load it from bytes.
                Document document = MergeTemplate(templateDocument, false);
                NotificationService.WordRichEditControl.LoadDocument(document.SaveDocument(DocumentFormat.OpenXml));
            }
            else if (result == DialogResult.Yes)
            {
                Document document = MergeTemplate(templateDocument, true);
                NotificationService.WordRichEditControl.LoadDocument(document.SaveDocument(DocumentFormat.OpenXml));
            }

            templateForm.Close();

            // Template use is reported only after a merge, against the training job if one is open
            // and otherwise against the regular job.
            if (NotificationService.MainForm.TypistTrainingJob is not null)
            {
                var trainingJobTemplateActivity = new TrainingJobTemplateActivityCreateViewModel();

                // Training templates are recorded by their training template id; every other
                // template is recorded through the general TemplateId field.
                if (template.TemplateType == TemplateType.Training)
                {
                    trainingJobTemplateActivity.TrainingJobTemplateId = template.TemplateId;
                }
                else
                {
                    trainingJobTemplateActivity.TemplateId = template.TemplateId;
                }

                await NotificationService.ApiService.CreateTrainingJobTemplateActivity(NotificationService.MainForm.TypistTrainingJob.Id, trainingJobTemplateActivity);

                NotificationService.RefreshUsedTemplates();
            }
            else if (NotificationService.MainForm.Job is not null)
            {
                await NotificationService.ApiService.CreateJobTemplateActivity(template.TemplateId);

                NotificationService.RefreshUsedTemplates();
            }
        }

        templateForm.Dispose();
        // Any dialog result other than read-only mode ends here, including Cancel.
        NotificationService.MainForm.SetSelectedTabToWordPage();

        _showLoading = false;
    }


    /// <summary>
    /// Builds a new document from the current editor content followed by the template: both are
    /// serialised to OpenXml bytes and appended in that order into an initially empty master
    /// document. With two inputs, i = 0 appends the editor content and, if prependSection is true,
    /// adds a continuous section; i = 1 appends the template and returns.
    /// </summary>
    private Document MergeTemplate(byte[] templateDocument, bool prependSection)
    {
        var bytes = new List<byte[]>();

        RichEditDocumentServer docServer = new RichEditDocumentServer();

        bytes.Add(NotificationService.WordRichEditControl.Document.SaveDocument(DocumentFormat.OpenXml));
        bytes.Add(templateDocument);

        Document masterDocument = docServer.Document;

        int countDocuments = bytes.Count;
        for (int i = 0; i < countDocuments; i++)
        {
            using RichEditDocumentServer docServerSection = new RichEditDocumentServer();
            docServerSection.LoadDocument(bytes[i], DocumentFormat.OpenXml);
            Document documentSection = docServerSection.Document;

            // The master's last section is the one receiving the appended content.
            Section lastSection = masterDocument.Sections[masterDocument.Sections.Count - 1];

            // Unlinking the primary, first-page and even-page headers and footers from the
            // previous section lets the appended content keep its own headers and footers instead
            // of inheriting the preceding ones.
            lastSection.UnlinkHeaderFromPrevious();
            lastSection.UnlinkFooterFromPrevious();
            lastSection.UnlinkHeaderFromPrevious(HeaderFooterType.First);
            lastSection.UnlinkFooterFromPrevious(HeaderFooterType.First);
            lastSection.UnlinkHeaderFromPrevious(HeaderFooterType.Even);
            lastSection.UnlinkFooterFromPrevious(HeaderFooterType.Even);

            SectionsMerger.Append(documentSection, masterDocument);

            // A paragraph of length 1 holds only its paragraph mark, so an empty paragraph left at
            // the start of the target section is removed after appending.
            Paragraph lastParagraph = masterDocument.Paragraphs.Get(lastSection.Range.Start);
            if (lastParagraph.Range.Length == 1)
            {
                masterDocument.Delete(lastParagraph.Range);
            }

            if (i != countDocuments - 1)
            {
                // A continuous section starts on the same page, so the template follows the editor
                // content without a page break while still getting its own section settings.
                if (prependSection)
                {
                    masterDocument.AppendSection();
                    masterDocument.Sections.Last().StartType = SectionStartType.Continuous;
                }
            }
            else
            {
                // The final document returns here; the return after the loop is reached only when
                // the list is empty.
                return masterDocument;
            }
        }

        return masterDocument;
    }

    /// <summary>
    /// Only resets the text; GetTemplates then returns the full list on the next render.
    /// </summary>
    private void ClearSearch()
    {
        _search = string.Empty;
    }

    /// <summary>
    /// Detaching the handler stops NotificationService from calling OnJobUpdate on a page that has
    /// been removed.
    /// </summary>
    void IDisposable.Dispose()
    {
        NotificationService.OnJobUpdate -= OnJobUpdate;
        _httpClient.Dispose();
    }
}
