/*
 * The app's .NET MAUI Shell, built from its paired XAML markup when the constructor calls
 * InitializeComponent.
 */
namespace Pelridex.VA
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
