namespace Pelridex.VA
{
    public static class UrlConstants
    {
        public static string Home = "https://eyetest.example/";

        /// <summary>
        /// The feedback and scores service; the environment variable PELRIDEX_API_URL points it elsewhere.
        /// </summary>
        public static string ApiBaseUrl = Environment.GetEnvironmentVariable("PELRIDEX_API_URL") ?? "https://api.example";

        /// <summary>
        /// The device information service; the environment variable PELRIDEX_SERVICE_URL points it elsewhere.
        /// </summary>
        public static string ServiceBaseUrl = Environment.GetEnvironmentVariable("PELRIDEX_SERVICE_URL") ?? "https://service.example/";

        public static string Settings = "settings-explained";

        public static string AutoScoring = "auto-scoring";

        public static string PrivacyPolicy = "VisualAcuityChartsPrivacyPolicy";

        public static string PrivacyPolicySnellen = "SnellenChartPrivacyPolicy";

        public static string PrivacyPolicyE = "TumblingEChartPrivacyPolicy";

        public static string GetFullUrl(string path, string langCode = null)
        {
            if (string.IsNullOrEmpty(langCode) || langCode.Equals("en-us", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return Home + path;
            }
            else
            {
                return string.Format(Home + "{0}/" + path, langCode);
            }
        }
    }
}
