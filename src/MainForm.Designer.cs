namespace EvvoTia
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainTabControl = new System.Windows.Forms.TabControl();
			this.statusTabPage = new System.Windows.Forms.TabPage();
			this.wordTabPage = new System.Windows.Forms.TabPage();
			this.jobInformationTabPage = new System.Windows.Forms.TabPage();
			this.jobSubmissionTabPage = new System.Windows.Forms.TabPage();
			this.templatesTabPage = new System.Windows.Forms.TabPage();
			this.addressBookTabPage = new System.Windows.Forms.TabPage();
			this.ticketsTabPage = new System.Windows.Forms.TabPage();
			this.trainingJobsTabPage = new System.Windows.Forms.TabPage();
			this.typistTrainingJobsTabPage = new System.Windows.Forms.TabPage();
			this.trainingJobReviewTabPage = new System.Windows.Forms.TabPage();
			this.settingsTabPage = new System.Windows.Forms.TabPage();
			this.adminTabPage = new System.Windows.Forms.TabPage();
			this.statusBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.audioAndTicketBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.wordOptionsBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.instructionsBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.wordListBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.evlaLinWordListBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.grammarCheckerBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.jobInformationBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.jobSubmissionBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.templatesBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.addressBookBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.ticketsBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.trainingJobsBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.typistTrainingJobsBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.trainingJobSideNavBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.settingsBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.adminBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.wordRichEditControl = new DevExpress.XtraRichEdit.RichEditControl();
			this.ratingsRichEditControl = new DevExpress.XtraRichEdit.RichEditControl();
			this.trainingJobRichEditControl = new DevExpress.XtraRichEdit.RichEditControl();
			this.wordPdfViewer = new DevExpress.XtraPdfViewer.PdfViewer();
			this.documentsSplitContainer = new System.Windows.Forms.SplitContainer();
			this.wordEditorPanel = new System.Windows.Forms.Panel();
			this.wordListsPanel = new System.Windows.Forms.Panel();
			this.heartbeatTimer = new System.Windows.Forms.Timer(this.components);
			this.autoSaveTimer = new System.Windows.Forms.Timer(this.components);
			this.footPedalTimer = new System.Windows.Forms.Timer(this.components);
			this.typingPauseTimer = new System.Windows.Forms.Timer(this.components);
			this.mainTabControl.SuspendLayout();
			this.documentsSplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainTabControl
			// 
			this.mainTabControl.Controls.Add(this.statusTabPage);
			this.mainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainTabControl.Location = new System.Drawing.Point(0, 0);
			this.mainTabControl.Name = "mainTabControl";
			this.mainTabControl.SelectedIndex = 0;
			this.mainTabControl.Size = new System.Drawing.Size(1400, 900);
			this.mainTabControl.TabIndex = 0;
			// 
			// statusTabPage
			// 
			this.statusTabPage.Name = "statusTabPage";
			this.statusTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.statusTabPage.TabIndex = 0;
			this.statusTabPage.Text = "Status";
			// 
			// wordTabPage
			// 
			this.wordTabPage.Name = "wordTabPage";
			this.wordTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.wordTabPage.TabIndex = 1;
			this.wordTabPage.Text = "Word";
			// 
			// jobInformationTabPage
			// 
			this.jobInformationTabPage.Name = "jobInformationTabPage";
			this.jobInformationTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.jobInformationTabPage.TabIndex = 2;
			this.jobInformationTabPage.Text = "Job Information";
			// 
			// jobSubmissionTabPage
			// 
			this.jobSubmissionTabPage.Name = "jobSubmissionTabPage";
			this.jobSubmissionTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.jobSubmissionTabPage.TabIndex = 3;
			this.jobSubmissionTabPage.Text = "Job Submission";
			// 
			// templatesTabPage
			// 
			this.templatesTabPage.Name = "templatesTabPage";
			this.templatesTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.templatesTabPage.TabIndex = 4;
			this.templatesTabPage.Text = "Templates";
			// 
			// addressBookTabPage
			// 
			this.addressBookTabPage.Name = "addressBookTabPage";
			this.addressBookTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.addressBookTabPage.TabIndex = 5;
			this.addressBookTabPage.Text = "Address Book";
			// 
			// ticketsTabPage
			// 
			this.ticketsTabPage.Name = "ticketsTabPage";
			this.ticketsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.ticketsTabPage.TabIndex = 6;
			this.ticketsTabPage.Text = "Tickets";
			// 
			// trainingJobsTabPage
			// 
			this.trainingJobsTabPage.Name = "trainingJobsTabPage";
			this.trainingJobsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.trainingJobsTabPage.TabIndex = 7;
			this.trainingJobsTabPage.Text = "Training Jobs";
			// 
			// typistTrainingJobsTabPage
			// 
			this.typistTrainingJobsTabPage.Name = "typistTrainingJobsTabPage";
			this.typistTrainingJobsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.typistTrainingJobsTabPage.TabIndex = 8;
			this.typistTrainingJobsTabPage.Text = "Trainees";
			// 
			// trainingJobReviewTabPage
			// 
			this.trainingJobReviewTabPage.Name = "trainingJobReviewTabPage";
			this.trainingJobReviewTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.trainingJobReviewTabPage.TabIndex = 9;
			this.trainingJobReviewTabPage.Text = "Training Job Review";
			// 
			// settingsTabPage
			// 
			this.settingsTabPage.Name = "settingsTabPage";
			this.settingsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.settingsTabPage.TabIndex = 10;
			this.settingsTabPage.Text = "Settings";
			// 
			// adminTabPage
			// 
			this.adminTabPage.Name = "adminTabPage";
			this.adminTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.adminTabPage.TabIndex = 11;
			this.adminTabPage.Text = "Admin";
			// 
			// statusBlazorWebView
			// 
			this.statusBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusBlazorWebView.Name = "statusBlazorWebView";
			this.statusBlazorWebView.Text = "WebView2";
			// 
			// audioAndTicketBlazorWebView
			// 
			this.audioAndTicketBlazorWebView.Dock = System.Windows.Forms.DockStyle.Top;
			this.audioAndTicketBlazorWebView.Name = "audioAndTicketBlazorWebView";
			this.audioAndTicketBlazorWebView.Size = new System.Drawing.Size(130, 130);
			this.audioAndTicketBlazorWebView.Text = "WebView2";
			// 
			// wordOptionsBlazorWebView
			// 
			this.wordOptionsBlazorWebView.Dock = System.Windows.Forms.DockStyle.Left;
			this.wordOptionsBlazorWebView.Name = "wordOptionsBlazorWebView";
			this.wordOptionsBlazorWebView.Size = new System.Drawing.Size(260, 260);
			this.wordOptionsBlazorWebView.Text = "WebView2";
			// 
			// instructionsBlazorWebView
			// 
			this.instructionsBlazorWebView.Dock = System.Windows.Forms.DockStyle.Top;
			this.instructionsBlazorWebView.Name = "instructionsBlazorWebView";
			this.instructionsBlazorWebView.Size = new System.Drawing.Size(160, 160);
			this.instructionsBlazorWebView.Text = "WebView2";
			// 
			// wordListBlazorWebView
			// 
			this.wordListBlazorWebView.Dock = System.Windows.Forms.DockStyle.Left;
			this.wordListBlazorWebView.Name = "wordListBlazorWebView";
			this.wordListBlazorWebView.Size = new System.Drawing.Size(300, 300);
			this.wordListBlazorWebView.Text = "WebView2";
			// 
			// evlaLinWordListBlazorWebView
			// 
			this.evlaLinWordListBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.evlaLinWordListBlazorWebView.Name = "evlaLinWordListBlazorWebView";
			this.evlaLinWordListBlazorWebView.Text = "WebView2";
			// 
			// grammarCheckerBlazorWebView
			// 
			this.grammarCheckerBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grammarCheckerBlazorWebView.Name = "grammarCheckerBlazorWebView";
			this.grammarCheckerBlazorWebView.Text = "WebView2";
			// 
			// jobInformationBlazorWebView
			// 
			this.jobInformationBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.jobInformationBlazorWebView.Name = "jobInformationBlazorWebView";
			this.jobInformationBlazorWebView.Text = "WebView2";
			// 
			// jobSubmissionBlazorWebView
			// 
			this.jobSubmissionBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.jobSubmissionBlazorWebView.Name = "jobSubmissionBlazorWebView";
			this.jobSubmissionBlazorWebView.Text = "WebView2";
			// 
			// templatesBlazorWebView
			// 
			this.templatesBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.templatesBlazorWebView.Name = "templatesBlazorWebView";
			this.templatesBlazorWebView.Text = "WebView2";
			// 
			// addressBookBlazorWebView
			// 
			this.addressBookBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.addressBookBlazorWebView.Name = "addressBookBlazorWebView";
			this.addressBookBlazorWebView.Text = "WebView2";
			// 
			// ticketsBlazorWebView
			// 
			this.ticketsBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ticketsBlazorWebView.Name = "ticketsBlazorWebView";
			this.ticketsBlazorWebView.Text = "WebView2";
			// 
			// trainingJobsBlazorWebView
			// 
			this.trainingJobsBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trainingJobsBlazorWebView.Name = "trainingJobsBlazorWebView";
			this.trainingJobsBlazorWebView.Text = "WebView2";
			// 
			// typistTrainingJobsBlazorWebView
			// 
			this.typistTrainingJobsBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.typistTrainingJobsBlazorWebView.Name = "typistTrainingJobsBlazorWebView";
			this.typistTrainingJobsBlazorWebView.Text = "WebView2";
			// 
			// trainingJobSideNavBlazorWebView
			// 
			this.trainingJobSideNavBlazorWebView.Dock = System.Windows.Forms.DockStyle.Left;
			this.trainingJobSideNavBlazorWebView.Name = "trainingJobSideNavBlazorWebView";
			this.trainingJobSideNavBlazorWebView.Size = new System.Drawing.Size(320, 320);
			this.trainingJobSideNavBlazorWebView.Text = "WebView2";
			// 
			// settingsBlazorWebView
			// 
			this.settingsBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsBlazorWebView.Name = "settingsBlazorWebView";
			this.settingsBlazorWebView.Text = "WebView2";
			// 
			// adminBlazorWebView
			// 
			this.adminBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.adminBlazorWebView.Name = "adminBlazorWebView";
			this.adminBlazorWebView.Text = "WebView2";
			// 
			// wordRichEditControl
			// 
			this.wordRichEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wordRichEditControl.Name = "wordRichEditControl";
			// 
			// ratingsRichEditControl
			// 
			this.ratingsRichEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ratingsRichEditControl.Name = "ratingsRichEditControl";
			// 
			// trainingJobRichEditControl
			// 
			this.trainingJobRichEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trainingJobRichEditControl.Name = "trainingJobRichEditControl";
			// 
			// wordPdfViewer
			// 
			this.wordPdfViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wordPdfViewer.Name = "wordPdfViewer";
			// 
			// documentsSplitContainer
			// 
			this.documentsSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.documentsSplitContainer.Name = "documentsSplitContainer";
			this.documentsSplitContainer.Panel2Collapsed = true;
			this.documentsSplitContainer.Size = new System.Drawing.Size(1100, 740);
			this.documentsSplitContainer.SplitterDistance = 600;
			// 
			// wordEditorPanel
			// 
			this.wordEditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wordEditorPanel.Name = "wordEditorPanel";
			// 
			// wordListsPanel
			// 
			this.wordListsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.wordListsPanel.Name = "wordListsPanel";
			this.wordListsPanel.Size = new System.Drawing.Size(600, 200);
			this.statusTabPage.Controls.Add(this.statusBlazorWebView);
			this.wordTabPage.Controls.Add(this.documentsSplitContainer);
			this.wordTabPage.Controls.Add(this.audioAndTicketBlazorWebView);
			this.wordTabPage.Controls.Add(this.wordOptionsBlazorWebView);
			this.wordEditorPanel.Controls.Add(this.wordRichEditControl);
			this.wordEditorPanel.Controls.Add(this.instructionsBlazorWebView);
			this.wordEditorPanel.Controls.Add(this.wordListsPanel);
			this.wordListsPanel.Controls.Add(this.evlaLinWordListBlazorWebView);
			this.wordListsPanel.Controls.Add(this.wordListBlazorWebView);
			this.documentsSplitContainer.Panel2.Controls.Add(this.grammarCheckerBlazorWebView);
			this.documentsSplitContainer.Panel2.Controls.Add(this.ratingsRichEditControl);
			this.documentsSplitContainer.Panel2.Controls.Add(this.wordPdfViewer);
			this.jobInformationTabPage.Controls.Add(this.jobInformationBlazorWebView);
			this.jobSubmissionTabPage.Controls.Add(this.jobSubmissionBlazorWebView);
			this.templatesTabPage.Controls.Add(this.templatesBlazorWebView);
			this.addressBookTabPage.Controls.Add(this.addressBookBlazorWebView);
			this.ticketsTabPage.Controls.Add(this.ticketsBlazorWebView);
			this.trainingJobsTabPage.Controls.Add(this.trainingJobsBlazorWebView);
			this.typistTrainingJobsTabPage.Controls.Add(this.typistTrainingJobsBlazorWebView);
			this.trainingJobReviewTabPage.Controls.Add(this.trainingJobRichEditControl);
			this.trainingJobReviewTabPage.Controls.Add(this.trainingJobSideNavBlazorWebView);
			this.settingsTabPage.Controls.Add(this.settingsBlazorWebView);
			this.adminTabPage.Controls.Add(this.adminBlazorWebView);
			this.documentsSplitContainer.Panel1.Controls.Add(this.wordEditorPanel);
			// 
			// heartbeatTimer
			// 
			this.heartbeatTimer.Interval = 30000;
			this.heartbeatTimer.Tick += new System.EventHandler(this.heartbeatTimer_Tick);
			// 
			// autoSaveTimer
			// 
			this.autoSaveTimer.Interval = 60000;
			this.autoSaveTimer.Tick += new System.EventHandler(this.autoSaveTimer_Tick);
			// 
			// footPedalTimer
			// 
			this.footPedalTimer.Interval = 50;
			this.footPedalTimer.Tick += new System.EventHandler(this.footPedalTimer_Tick);
			// 
			// typingPauseTimer
			// 
			this.typingPauseTimer.Interval = 1500;
			this.typingPauseTimer.Tick += new System.EventHandler(this.typingPauseTimer_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1400, 900);
			this.Controls.Add(this.mainTabControl);
			this.KeyPreview = true;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EvvoTia";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.mainTabControl.ResumeLayout(false);
			this.documentsSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TabControl mainTabControl;
		private System.Windows.Forms.TabPage statusTabPage;
		private System.Windows.Forms.TabPage wordTabPage;
		private System.Windows.Forms.TabPage jobInformationTabPage;
		private System.Windows.Forms.TabPage jobSubmissionTabPage;
		private System.Windows.Forms.TabPage templatesTabPage;
		private System.Windows.Forms.TabPage addressBookTabPage;
		private System.Windows.Forms.TabPage ticketsTabPage;
		private System.Windows.Forms.TabPage trainingJobsTabPage;
		private System.Windows.Forms.TabPage typistTrainingJobsTabPage;
		private System.Windows.Forms.TabPage trainingJobReviewTabPage;
		private System.Windows.Forms.TabPage settingsTabPage;
		private System.Windows.Forms.TabPage adminTabPage;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView statusBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView audioAndTicketBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView wordOptionsBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView instructionsBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView wordListBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView evlaLinWordListBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView grammarCheckerBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView jobInformationBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView jobSubmissionBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView templatesBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView addressBookBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView ticketsBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView trainingJobsBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView typistTrainingJobsBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView trainingJobSideNavBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView settingsBlazorWebView;
		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView adminBlazorWebView;
		private DevExpress.XtraRichEdit.RichEditControl wordRichEditControl;
		private DevExpress.XtraRichEdit.RichEditControl ratingsRichEditControl;
		private DevExpress.XtraRichEdit.RichEditControl trainingJobRichEditControl;
		private DevExpress.XtraPdfViewer.PdfViewer wordPdfViewer;
		private System.Windows.Forms.SplitContainer documentsSplitContainer;
		private System.Windows.Forms.Panel wordEditorPanel;
		private System.Windows.Forms.Panel wordListsPanel;
		private System.Windows.Forms.Timer heartbeatTimer;
		private System.Windows.Forms.Timer autoSaveTimer;
		private System.Windows.Forms.Timer footPedalTimer;
		private System.Windows.Forms.Timer typingPauseTimer;
	}
}
