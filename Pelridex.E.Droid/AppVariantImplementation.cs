/*
 * Implements IAppVariant for the E build, giving shared code its title and name from one localized
 * resource and a fixed review identifier.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.Content;

namespace Pelridex.E.Droid
{
    public class AppVariantImplementation : Pelridex.VA.Models.IAppVariant
    {
        public string Title { get => Pelridex.VA.Languages.AppResources.AppName_E; }
        public string Name { get => Pelridex.VA.Languages.AppResources.AppName_E; }

        /// <summary>
        /// Hard-coded rather than localized, so it stays the same in every language.
        /// </summary>
        public string IdForReview { get => "com.pelridex.E"; }
    }
}
