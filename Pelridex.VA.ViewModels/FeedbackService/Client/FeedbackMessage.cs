/*
 * Holds the sender, subject, body and device details that Feedback.PostAsync sends as JSON.
 */
namespace Pelridex.VA.FeedbackService.Client
{
	public class FeedbackMessage
	{
		public string Body { get; set; }
		public string DeviceInfo { get; set; }
		public string SenderEmail { get; set; }
		public string SenderName { get; set; }
		public string Subject { get; set; }

	}
}
