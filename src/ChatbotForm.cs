/*
 * Lets the typist ask the EvlaLin chatbot questions. Each question typed in the box is sent with
 * Ask (or Enter) to ApiService.GetAnswerFromEvlaLinChatBot and the question and its answer are
 * added to the answers box, newest last. The button stays disabled while a question is on its way,
 * a blank question is not sent, and a failed call is tracked and shown in place of the answer.
 * Escape closes the form.
 */
using System;
using System.Windows.Forms;
using EvvoTia.Services;

namespace EvvoTia
{
	public partial class ChatbotForm : System.Windows.Forms.Form
	{
		private readonly NotificationService _notificationService;

		public ChatbotForm(NotificationService notificationService)
		{
			InitializeComponent();
			_notificationService = notificationService;
		}

		private async void askButton_Click(object sender, EventArgs e)
		{
			var question = questionTextBox.Text.Trim();
			if (question.Length == 0)
			{
				return;
			}

			askButton.Enabled = false;
			string answer;
			try
			{
				answer = await _notificationService.ApiService.GetAnswerFromEvlaLinChatBot(question);
			}
			catch (Exception exception)
			{
				ApplicationInsightsService.TrackException(_notificationService.MainForm.Typist.User.EmailAddress, exception);
				answer = "Error: " + exception.Message;
			}

			if (IsDisposed)
			{
				return;
			}
			answersTextBox.AppendText("You: " + question + Environment.NewLine + "Chatbot: " + answer + Environment.NewLine + Environment.NewLine);
			answersTextBox.ScrollToCaret();
			questionTextBox.Clear();
			askButton.Enabled = true;
			questionTextBox.Select();
		}

		private void ChatbotForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}
	}
}
