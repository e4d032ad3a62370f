/*
 * Sends short notices about app rating events to a remote feedback service. Each public rating
 * method fills a FeedbackMessage with a subject, a fixed body and a one-line device summary from
 * ComposeDeviceInfo. It then hands the message to Notify, which posts it and reports success as a
 * bool.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Pelridex.VA.FeedbackService.Client;
using Pelridex.VA.Models;

namespace Pelridex.VA.ViewModels
{
    public class FeedbackAgent
    {
        public static string ComposeDeviceInfo(IDeviceInfo info, IAppInfo appInfo, IDeviceInfoSpecial special)
        {
            var chartName = StaticConstants.ChartNames[Settings.Instance.SelectedChartIndex];
            // The chart shown is whichever one is selected in global settings when this runs.
            return $"[{appInfo.PackageName} : {appInfo.Name} @{appInfo.VersionString}] OS: {info.Platform} v {info.VersionString} Model: {special.Model} Model ID: {special.ModelIdentifier} Chart: {chartName}";
        }

        public static Task<bool> SomeoneDoesRating(IDeviceInfo deviceInfo, IAppInfo appInfo, IDeviceInfoSpecial special)
        {
            var msg = new FeedbackMessage();
            msg.Subject = "Someone does rating on " + deviceInfo.Platform + " for " + appInfo.PackageName + " : " + appInfo.Name;
            msg.Body = "Someone does rating";
            msg.DeviceInfo = ComposeDeviceInfo(deviceInfo, appInfo, special);

            return Notify(msg);
        }

        public static Task<bool> SomeoneDoesIOS103Rating(IDeviceInfo deviceInfo, IAppInfo appInfo, IDeviceInfoSpecial special)
        {
            var feedback = new FeedbackMessage
            {
                Subject = "Someone does rating with iOS 10.3 for " + appInfo.PackageName + " : " + appInfo.Name,
                Body = "Someone does rating",
                DeviceInfo = ComposeDeviceInfo(deviceInfo, appInfo, special)
            };
            return Notify(feedback);
        }

        /// <summary>
        /// Any exception, whether from building the URI or client or from the post itself, is
        /// caught and turned into false, so callers get no error detail.
        /// </summary>
        private static async Task<bool> Notify(FeedbackMessage feedback)
        {
            try
            {
                // A new HttpClient is created for each call and disposed by the using block once
                // the post finishes or throws.
                using (var client = new HttpClient() { BaseAddress = new Uri(UrlConstants.ApiBaseUrl) })
                {
                    var api = new Pelridex.VA.FeedbackService.Controllers.Client.Feedback(client);
                    await api.PostAsync(feedback);
                    // True means only that PostAsync completed without throwing.
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
