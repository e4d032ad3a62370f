using System.Globalization;
using System.Resources;

[assembly: NeutralResourcesLanguage("en-US")]

namespace Pelridex.VA.Languages
{
    public static class LangResourcesHelper
    {
        /// <summary>
        /// Null first, for the device's language, then the language of the neutral resources and each culture with resources of its own.
        /// </summary>
        public static List<CultureInfo> GetSupportedCultureInfoList()
        {
            var list = new List<CultureInfo> { null, new CultureInfo("en-US") };
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                if (!string.IsNullOrEmpty(culture.Name) && !list.Contains(culture) && AppResources.ResourceManager.GetResourceSet(culture, true, false) != null)
                {
                    list.Add(culture);
                }
            }

            return list;
        }

        public static List<string> GetSupportedLangNames()
        {
            return GetSupportedCultureInfoList().Select(d => d?.NativeName).ToList();
        }
    }
}
