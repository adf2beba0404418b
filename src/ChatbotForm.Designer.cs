namespace EvvoTia
{
	partial class ChatbotForm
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
			this.answersTextBox = new System.Windows.Forms.TextBox();
			this.questionPanel = new System.Windows.Forms.Panel();
			this.questionTextBox = new System.Windows.Forms.TextBox();
			this.askButton = new System.Windows.Forms.Button();
			this.questionPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// answersTextBox
			// 
			this.answersTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.answersTextBox.Location = new System.Drawing.Point(0, 0);
			this.answersTextBox.Multiline = true;
			this.answersTextBox.Name = "answersTextBox";
			this.answersTextBox.ReadOnly = true;
			this.answersTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.answersTextBox.Size = new System.Drawing.Size(600, 420);
			this.answersTextBox.TabIndex = 1;
			// 
			// questionPanel
			// 
			this.questionPanel.Controls.Add(this.questionTextBox);
			this.questionPanel.Controls.Add(this.askButton);
			this.questionPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.questionPanel.Location = new System.Drawing.Point(0, 420);
			this.questionPanel.Name = "questionPanel";
			this.questionPanel.Padding = new System.Windows.Forms.Padding(4);
			this.questionPanel.Size = new System.Drawing.Size(600, 34);
			this.questionPanel.TabIndex = 0;
			// 
			// questionTextBox
			// 
			this.questionTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.questionTextBox.Location = new System.Drawing.Point(4, 4);
			this.questionTextBox.Name = "questionTextBox";
			this.questionTextBox.Size = new System.Drawing.Size(517, 23);
			this.questionTextBox.TabIndex = 0;
			// 
			// askButton
			// 
			this.askButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.askButton.Location = new System.Drawing.Point(521, 4);
			this.askButton.Name = "askButton";
			this.askButton.Size = new System.Drawing.Size(75, 26);
			this.askButton.TabIndex = 1;
			this.askButton.Text = "Ask";
			this.askButton.UseVisualStyleBackColor = true;
			this.askButton.Click += new System.EventHandler(this.askButton_Click);
			// 
			// ChatbotForm
			// 
			this.AcceptButton = this.askButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(600, 454);
			this.Controls.Add(this.answersTextBox);
			this.Controls.Add(this.questionPanel);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChatbotForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EvlaLin Chatbot";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChatbotForm_KeyDown);
			this.questionPanel.ResumeLayout(false);
			this.questionPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox answersTextBox;
		private System.Windows.Forms.Panel questionPanel;
		private System.Windows.Forms.TextBox questionTextBox;
		private System.Windows.Forms.Button askButton;
	}
}
