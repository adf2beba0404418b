namespace EvvoTia;

partial class RenameSpeakerForm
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
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameSpeakerForm));
        this.renameButton = new System.Windows.Forms.Button();
        this.speakerNameTextBox = new System.Windows.Forms.TextBox();
        this.speakerNameLabel = new System.Windows.Forms.Label();
        this.speakerLabelTextBox = new System.Windows.Forms.TextBox();
        this.speakerLabel = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // renameButton
        // 
        this.renameButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.renameButton.Location = new System.Drawing.Point(7, 70);
        this.renameButton.Name = "renameButton";
        this.renameButton.Size = new System.Drawing.Size(75, 23);
        this.renameButton.TabIndex = 9;
        this.renameButton.Text = "Rename";
        this.renameButton.UseVisualStyleBackColor = true;
        this.renameButton.Click += new System.EventHandler(this.renameButton_Click);
        // 
        // speakerNameTextBox
        // 
        this.speakerNameTextBox.Location = new System.Drawing.Point(132, 41);
        this.speakerNameTextBox.Name = "speakerNameTextBox";
        this.speakerNameTextBox.Size = new System.Drawing.Size(191, 23);
        this.speakerNameTextBox.TabIndex = 8;
        this.speakerNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.speakerNameTextBox_KeyDown);
        // 
        // speakerNameLabel
        // 
        this.speakerNameLabel.AutoSize = true;
        this.speakerNameLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.speakerNameLabel.Location = new System.Drawing.Point(5, 45);
        this.speakerNameLabel.Name = "speakerNameLabel";
        this.speakerNameLabel.Size = new System.Drawing.Size(121, 15);
        this.speakerNameLabel.TabIndex = 7;
        this.speakerNameLabel.Text = "New Speaker Name:";
        // 
        // speakerLabelTextBox
        // 
        this.speakerLabelTextBox.Location = new System.Drawing.Point(133, 13);
        this.speakerLabelTextBox.Name = "speakerLabelTextBox";
        this.speakerLabelTextBox.Size = new System.Drawing.Size(191, 23);
        this.speakerLabelTextBox.TabIndex = 6;
        this.speakerLabelTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.speakerLabelTextBox_KeyDown);
        // 
        // speakerLabel
        // 
        this.speakerLabel.AutoSize = true;
        this.speakerLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.speakerLabel.Location = new System.Drawing.Point(4, 16);
        this.speakerLabel.Name = "speakerLabel";
        this.speakerLabel.Size = new System.Drawing.Size(114, 15);
        this.speakerLabel.TabIndex = 5;
        this.speakerLabel.Text = "Old Speaker Name:";
        // 
        // RenameSpeakerForm
        // 
        this.AcceptButton = this.renameButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(336, 107);
        this.Controls.Add(this.renameButton);
        this.Controls.Add(this.speakerNameTextBox);
        this.Controls.Add(this.speakerNameLabel);
        this.Controls.Add(this.speakerLabelTextBox);
        this.Controls.Add(this.speakerLabel);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "RenameSpeakerForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Rename Speaker";
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RenameSpeakerForm_KeyDown);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Button renameButton;
    private System.Windows.Forms.TextBox speakerNameTextBox;
    private System.Windows.Forms.Label speakerNameLabel;
    private System.Windows.Forms.TextBox speakerLabelTextBox;
    private System.Windows.Forms.Label speakerLabel;
}
