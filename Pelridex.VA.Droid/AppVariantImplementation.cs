/*
 * Supplies the app variant's labels from localized AppResources strings: Title gives the visual
 * acuity text and Name gives the app name.
 */
using Pelridex.VA.Languages;
using Pelridex.VA.Models;

namespace Pelridex.E.Droid
{
    public class AppVariantImplementation : IAppVariant
    {
        public string Title
        {
            get
            {
                return AppResources.VisualAcuity;
            }
        }

        public string Name
        {
            get
            {
                return AppResources.AppName;
            }
        }
    }
}
