using System.ComponentModel;

namespace EvvoTia
{
	partial class FindAndReplaceForm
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
			findAndReplaceBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.SuspendLayout();
			// 
			// findAndReplaceBlazorWebView
			// 
			this.findAndReplaceBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.findAndReplaceBlazorWebView.Location = new System.Drawing.Point(0, 0);
			this.findAndReplaceBlazorWebView.Name = "findAndReplaceBlazorWebView";
			this.findAndReplaceBlazorWebView.Size = new System.Drawing.Size(600, 420);
			this.findAndReplaceBlazorWebView.TabIndex = 0;
			this.findAndReplaceBlazorWebView.Text = "WebView2";
			// 
			// FindAndReplaceForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(600, 420);
			this.Controls.Add(this.findAndReplaceBlazorWebView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FindAndReplaceForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Find and Replace";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FindAndReplaceForm_FormClosing);
			this.ResumeLayout(false);

		}

		#endregion

		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView findAndReplaceBlazorWebView;
	}
}
