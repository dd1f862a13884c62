/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseDetails : ContentView
    {
        public PurchaseDetails()
        {

            // Builds the XAML-defined children before anything uses them.
            InitializeComponent();
        }   
    }
}
