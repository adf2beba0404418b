using System.ComponentModel;

namespace EvvoTia
{
	partial class AutoCorrectForm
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
			autoCorrectBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.SuspendLayout();
			// 
			// autoCorrectBlazorWebView
			// 
			this.autoCorrectBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.autoCorrectBlazorWebView.Location = new System.Drawing.Point(0, 0);
			this.autoCorrectBlazorWebView.Name = "autoCorrectBlazorWebView";
			this.autoCorrectBlazorWebView.Size = new System.Drawing.Size(900, 700);
			this.autoCorrectBlazorWebView.TabIndex = 0;
			this.autoCorrectBlazorWebView.Text = "WebView2";
			// 
			// AutoCorrectForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(900, 700);
			this.Controls.Add(this.autoCorrectBlazorWebView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutoCorrectForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Auto Correct";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoCorrectForm_FormClosing);
			this.ResumeLayout(false);

		}

		#endregion

		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView autoCorrectBlazorWebView;
	}
}
