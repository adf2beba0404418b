namespace EvvoTia
{
	partial class ClipBoardForm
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
			this.clipboardListBox = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// clipboardListBox
			// 
			this.clipboardListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clipboardListBox.HorizontalScrollbar = true;
			this.clipboardListBox.IntegralHeight = false;
			this.clipboardListBox.ItemHeight = 15;
			this.clipboardListBox.Location = new System.Drawing.Point(0, 0);
			this.clipboardListBox.Name = "clipboardListBox";
			this.clipboardListBox.Size = new System.Drawing.Size(500, 400);
			this.clipboardListBox.TabIndex = 0;
			this.clipboardListBox.DoubleClick += new System.EventHandler(this.clipboardListBox_DoubleClick);
			this.clipboardListBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.clipboardListBox_KeyDown);
			// 
			// ClipBoardForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(500, 400);
			this.Controls.Add(this.clipboardListBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ClipBoardForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Clipboard History";
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ListBox clipboardListBox;
	}
}
