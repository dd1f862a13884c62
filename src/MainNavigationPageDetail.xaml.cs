/*
 * A Xamarin.Forms content page whose constructor builds its build-time-compiled XAML layout by
 * calling InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainNavigationPageDetail : ContentPage
    {
        public MainNavigationPageDetail()
        {
            InitializeComponent();
        }
    }
}
