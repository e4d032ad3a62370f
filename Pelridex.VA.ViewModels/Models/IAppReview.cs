/*
 * Contract that MainApplication registers with AppReviewImp on Android through DependencyService.
 */
namespace Pelridex.VA.Models
{
    public interface IAppReview
    {
        bool iOSGreaterThan10Dot3();

        void RequestReview();
    }
}
