/*
 * Android IAppReview whose iOS version check returns false and whose RequestReview does nothing.
 */
using Pelridex.VA.Models;

namespace Pelridex.VA.Droid
{
    public class AppReviewImp : IAppReview
    {
        public bool iOSGreaterThan10Dot3()
        {
            return false;
        }

        public void RequestReview()
        {
        }
    }
}
