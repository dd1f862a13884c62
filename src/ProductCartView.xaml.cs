/*
 * Code-behind for a XAML-compiled content view; construction only builds its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductCartView : ContentView {
        
        public ProductCartView() {
            // Creates the XAML-declared children; without it the view stays empty.
            InitializeComponent();
        }
    }
}
