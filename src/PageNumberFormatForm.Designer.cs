using System.ComponentModel;

namespace EvvoTia
{
	partial class PageNumberFormatForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageNumberFormatForm));
			pageNumberFormatBlazorWebView = new EvvoTia.CustomFilesBlazorWebView();
			this.SuspendLayout();
			// 
			// pageNumberFormatBlazorWebView
			// 
			this.pageNumberFormatBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageNumberFormatBlazorWebView.Location = new System.Drawing.Point(0, 0);
			this.pageNumberFormatBlazorWebView.Name = "pageNumberFormatBlazorWebView";
			this.pageNumberFormatBlazorWebView.Size = new System.Drawing.Size(605, 519);
			this.pageNumberFormatBlazorWebView.TabIndex = 0;
			this.pageNumberFormatBlazorWebView.Text = "WebView2";
			// 
			// PageNumberFormatForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(605, 519);
			this.Controls.Add(this.pageNumberFormatBlazorWebView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PageNumberFormatForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Page Number Format";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PageNumberFormatForm_FormClosing);
			this.ResumeLayout(false);

		}

		#endregion

		private CustomFilesBlazorWebView pageNumberFormatBlazorWebView;
	}
}
