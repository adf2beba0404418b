/*
 * Collects an old and a new speaker name in a small modal dialog; the caller reads the two fields
 * through the getters once the dialog returns OK, which only the Rename button sets, by click or
 * by Enter as the form's AcceptButton.
 */
namespace EvvoTia;

public partial class RenameSpeakerForm : Form
{
    public RenameSpeakerForm()
    {
        InitializeComponent();
    }

    public string GetSpeakerLabel()
    {
        // Returns the field captioned Old Speaker Name, so this is the name being replaced.
        return this.speakerLabelTextBox.Text;
    }

    public string GetSpeakerName()
    {
        return this.speakerNameTextBox.Text;
    }

    private void renameButton_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
    }


    private void RenameSpeakerForm_KeyDown(object sender, KeyEventArgs e)
    {
        // Reads live keyboard state through WPF rather than e.KeyCode; the same check sits in each
        // text box handler because the form sets no KeyPreview, so this handler runs only while
        // the form itself has focus.
        if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Escape))
        {
            this.Close();
        }
    }

    private void speakerLabelTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Escape))
        {
            this.Close();
        }
    }

    private void speakerNameTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Escape))
        {
            this.Close();
        }
    }
}
