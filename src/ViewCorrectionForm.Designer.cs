namespace EvvoTia
{
	partial class ViewCorrectionForm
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
			this.correctionRichEditControl = new DevExpress.XtraRichEdit.RichEditControl();
			this.SuspendLayout();
			// 
			// correctionRichEditControl
			// 
			this.correctionRichEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.correctionRichEditControl.Location = new System.Drawing.Point(0, 0);
			this.correctionRichEditControl.Name = "correctionRichEditControl";
			this.correctionRichEditControl.ReadOnly = true;
			this.correctionRichEditControl.Size = new System.Drawing.Size(900, 700);
			this.correctionRichEditControl.TabIndex = 0;
			// 
			// ViewCorrectionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(900, 700);
			this.Controls.Add(this.correctionRichEditControl);
			this.KeyPreview = true;
			this.Name = "ViewCorrectionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Training Job Corrections";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCorrectionForm_KeyDown);
			this.ResumeLayout(false);

		}

		#endregion

		private DevExpress.XtraRichEdit.RichEditControl correctionRichEditControl;
	}
}
