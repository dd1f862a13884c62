/*
 * A page whose content is defined entirely in its XAML; the constructor only loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Terms_Conditions : ContentPage
    {
        public Terms_Conditions()
        {
            InitializeComponent();
        }
    }
}
