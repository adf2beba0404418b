using System.ComponentModel;

namespace EvvoTia
{
	partial class LoginForm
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
			loginBlazorWebView = new Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView();
			this.SuspendLayout();
			// 
			// loginBlazorWebView
			// 
			this.loginBlazorWebView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.loginBlazorWebView.Location = new System.Drawing.Point(0, 0);
			this.loginBlazorWebView.Name = "loginBlazorWebView";
			this.loginBlazorWebView.Size = new System.Drawing.Size(460, 400);
			this.loginBlazorWebView.TabIndex = 0;
			this.loginBlazorWebView.Text = "WebView2";
			// 
			// LoginForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(460, 400);
			this.Controls.Add(this.loginBlazorWebView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EvvoTia Login";
			this.ResumeLayout(false);

		}

		#endregion

		private Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView loginBlazorWebView;
	}
}
