/*
 * Shows a topmost window for free-form notes: the caller passes text in with SetNotes and reads it
 * back with GetNotes, and Escape in the form or its text box closes it. A size saved in
 * UserMetadata is used only when both width and height are positive; otherwise the designer's size
 * stays.
 */
using DevExpress.XtraEditors;
using System.Windows.Input;
using EvvoTia.Models;
using EvvoTia.Pages;
using EvvoTia.Services;
using Keyboard = System.Windows.Input.Keyboard;

namespace EvvoTia
{
    public partial class NotesForm : System.Windows.Forms.Form
    {
        public NotesForm(UserMetadata userMetadata)
        {
            InitializeComponent();
            if (userMetadata != null)
            {
                if (userMetadata.NotesWindowHeight > 0 && userMetadata.NotesWindowWidth > 0)
                {
                    Width = userMetadata.NotesWindowWidth;
                    Height = userMetadata.NotesWindowHeight;
                }
            }
        }

        public void SetNotes(string notes)
        {
            notesTextBox.Text = notes;
            notesTextBox.Select();
            // Clears any selection, then moves the caret after the last character (position 3 for
            // "abc") so typing continues at the end; empty or null notes leave the caret at the
            // start.
            notesTextBox.SelectionLength = 0;
            if (!string.IsNullOrEmpty(notes))
            {
                notesTextBox.SelectionStart = notes.Length;
            }
        }

        public string GetNotes()
        {
            return notesTextBox.Text;
        }
        private void NotesForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Escape))
            {
                Close();
            }
        }

        private void notesTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Escape))
                Close();
        }
    }
}
