/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RateUs : ContentPage
	{
		public RateUs ()
		{
			// Builds the controls declared in the page's XAML markup.
			InitializeComponent ();
		}
	}
}
