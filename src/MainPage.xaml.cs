using System.ComponentModel;
using Xamarin.Forms;

namespace ZenleRo
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Builds the XAML layout; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
