namespace Pelridex.VA
{
    public static class UrlConstants
    {
        public static string Home = "https://eyetest.example/";

        public static string Settings = "settings-explained";

        public static string AutoScoring = "auto-scoring";

        public static string PrivacyPolicy = "VisualAcuityChartsPrivacyPolicy";

        public static string PrivacyPolicySnellen = "SnellenChartPrivacyPolicy";

        public static string PrivacyPolicyE = "TumblingEChartPrivacyPolicy";

        public static string GetFullUrl(string path, string langCode)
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
