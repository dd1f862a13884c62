/*
 * Code-behind for a reusable XAML content view, with compiled XAML, whose constructor only loads
 * its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaterialCardView : ContentView
    {
        public MaterialCardView()
        {
            InitializeComponent();
        }
    }
}
