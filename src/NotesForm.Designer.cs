namespace EvvoTia
{
	partial class NotesForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotesForm));
			this.notesTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// notesTextBox
			// 
			this.notesTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.notesTextBox.Location = new System.Drawing.Point(0, 0);
			this.notesTextBox.Name = "notesTextBox";
			this.notesTextBox.Size = new System.Drawing.Size(800, 450);
			this.notesTextBox.TabIndex = 0;
			this.notesTextBox.Text = "";
			this.notesTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.notesTextBox_KeyDown);
			// 
			// NotesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 450);
			this.Controls.Add(this.notesTextBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NotesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Notes";
			this.TopMost = true;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(NotesForm_KeyDown);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.RichTextBox notesTextBox;
	}
}
