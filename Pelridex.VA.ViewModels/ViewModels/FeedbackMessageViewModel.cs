/*
 * Collects a message from the user and posts it, with device details, to the feedback service.
 * SendAsync reports the outcome as a string rather than by throwing, and an empty string means the
 * message was sent.
 */
using Pelridex.VA.FeedbackService.Client;
using Pelridex.VA.FeedbackService.Controllers.Client;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Pelridex.VA.ViewModels
{
    /// <summary>
    /// A message to the developer, sent to the feedback service.
    /// </summary>
    public class FeedbackMessageViewModel : BaseViewModel
    {
        public FeedbackMessageViewModel()
        {
            Title = AppResources.SendMessageToDev;
        }

        public string SenderName { get; set; }

        public string SenderEmail { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string SenderNameLabel => AppResources.YourName;

        public string SenderEmailLabel => AppResources.Email;

        public string SubjectLabel => AppResources.Subject;

        public string BodyLabel => AppResources.Message;

        public string SendLabel => AppResources.Send;

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <returns>Empty when sent, otherwise the warning to show.</returns>
        public async Task<string> SendAsync()
        {
            // A blank or whitespace-only body is refused before any network call. The name, email
            // and subject are not checked.
            if (string.IsNullOrWhiteSpace(Body))
            {
                return AppResources.MessageEmpty;
            }

            var message = new FeedbackMessage
            {
                SenderName = SenderName,
                SenderEmail = SenderEmail,
                Subject = Subject,
                Body = Body,
                DeviceInfo = FeedbackAgent.ComposeDeviceInfo(DeviceInfo.Current, AppInfo.Current, DependencyService.Get<IDeviceInfoSpecial>())
            };
            try
            {
                // A new client is made for each send, and the using block disposes it once the
                // post ends.
                using (var client = new HttpClient() { BaseAddress = new Uri(UrlConstants.ApiBaseUrl) })
                {
                    await new Feedback(client).PostAsync(message).ConfigureAwait(true);
                    return string.Empty;
                }
            }
            catch (HttpRequestException)
            {
                // HttpRequestException covers requests that fail. A TaskCanceledException, which
                // HttpClient throws when a request times out, gets the same network warning. Any
                // other exception propagates to the caller.
                return AppResources.NetworkProblem;
            }
            catch (TaskCanceledException)
            {
                return AppResources.NetworkProblem;
            }
        }
    }
}
