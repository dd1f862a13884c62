/*
 * Xamarin.Forms page whose constructor only builds its XAML layout, which is compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingServicesDetails : ContentPage {
        public PendingServicesDetails() {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
