using System;
using System.Net.Http;
using System.Threading.Tasks;
using Pelridex.VA.FeedbackService.Client;
using Pelridex.VA.Models;

namespace Pelridex.VA.ViewModels
{
    public class FeedbackAgent
    {
        public static string ComposeDeviceInfo(IDeviceInfo info)
        {
            var chartName = StaticConstants.ChartNames[Settings.Instance.SelectedChartIndex];
            var s = $"[{info.PackageName} : {info.AppName} @{info.AppVersionName}] OS: {info.OSName} v {info.VersionName} Model: {info.Model} Model ID: {info.ModelIdentifier} Chart: {chartName}";
            return s;
        }

        public static Task<bool> SomeoneDoesRating(IDeviceInfo deviceInfo)
        {
            var msg = new FeedbackMessage();
            msg.Subject = "Someone does rating on " + deviceInfo.OSName + " for " + deviceInfo.PackageName + " : " + deviceInfo.AppName;
            msg.Body = "Someone does rating";
            msg.DeviceInfo = ComposeDeviceInfo(deviceInfo);

            return Notify(msg);
        }

        public static Task<bool> SomeoneDoesIOS103Rating(IDeviceInfo deviceInfo)
        {
            var feedback = new FeedbackMessage
            {
                Subject = "Someone does rating with iOS 10.3 for " + deviceInfo.PackageName + " : " + deviceInfo.AppName,
                Body = "Someone does rating",
                DeviceInfo = ComposeDeviceInfo(deviceInfo)
            };
            return Notify(feedback);
        }

        private static async Task<bool> Notify(FeedbackMessage feedback)
        {
            try
            {
                using (var client = new HttpClient() { BaseAddress = new Uri("https://api.example") })
                {
                    var c = new Pelridex.VA.FeedbackService.Controllers.Client.Feedback(client);
                    await c.PostAsync(feedback);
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
