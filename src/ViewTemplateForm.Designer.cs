namespace EvvoTia
{
	partial class ViewTemplateForm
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
			this.templateRichEditControl = new DevExpress.XtraRichEdit.RichEditControl();
			this.buttonsPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.insertInNewSectionButton = new System.Windows.Forms.Button();
			this.insertAtEndButton = new System.Windows.Forms.Button();
			this.buttonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// templateRichEditControl
			// 
			this.templateRichEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.templateRichEditControl.Location = new System.Drawing.Point(0, 0);
			this.templateRichEditControl.Name = "templateRichEditControl";
			this.templateRichEditControl.ReadOnly = true;
			this.templateRichEditControl.Size = new System.Drawing.Size(900, 660);
			this.templateRichEditControl.TabIndex = 1;
			// 
			// buttonsPanel
			// 
			this.buttonsPanel.Controls.Add(this.cancelButton);
			this.buttonsPanel.Controls.Add(this.insertInNewSectionButton);
			this.buttonsPanel.Controls.Add(this.insertAtEndButton);
			this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonsPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.buttonsPanel.Location = new System.Drawing.Point(0, 660);
			this.buttonsPanel.Name = "buttonsPanel";
			this.buttonsPanel.Padding = new System.Windows.Forms.Padding(4);
			this.buttonsPanel.Size = new System.Drawing.Size(900, 40);
			this.buttonsPanel.TabIndex = 0;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(100, 28);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// insertInNewSectionButton
			// 
			this.insertInNewSectionButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.insertInNewSectionButton.Name = "insertInNewSectionButton";
			this.insertInNewSectionButton.Size = new System.Drawing.Size(160, 28);
			this.insertInNewSectionButton.TabIndex = 1;
			this.insertInNewSectionButton.Text = "Insert in New Section";
			this.insertInNewSectionButton.UseVisualStyleBackColor = true;
			// 
			// insertAtEndButton
			// 
			this.insertAtEndButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.insertAtEndButton.Name = "insertAtEndButton";
			this.insertAtEndButton.Size = new System.Drawing.Size(160, 28);
			this.insertAtEndButton.TabIndex = 0;
			this.insertAtEndButton.Text = "Insert at End";
			this.insertAtEndButton.UseVisualStyleBackColor = true;
			// 
			// ViewTemplateForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(900, 700);
			this.Controls.Add(this.templateRichEditControl);
			this.Controls.Add(this.buttonsPanel);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "ViewTemplateForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Template";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewTemplateForm_KeyDown);
			this.buttonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private DevExpress.XtraRichEdit.RichEditControl templateRichEditControl;
		private System.Windows.Forms.FlowLayoutPanel buttonsPanel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button insertInNewSectionButton;
		private System.Windows.Forms.Button insertAtEndButton;
	}
}
