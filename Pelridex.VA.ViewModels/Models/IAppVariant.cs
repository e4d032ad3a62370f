/*
 * Contract that Android fills with Pelridex.E.Droid.AppVariantImplementation through
 * DependencyService.
 */
namespace Pelridex.VA.Models
{
    public interface IAppVariant
    {
        string Title { get; }

        string Name { get; }
    }
}
