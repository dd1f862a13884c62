/*
 * Code-behind for a compiled XAML ContentView; the constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesCardView : ContentView
	{
		public ServicesCardView ()
		{
			// Without this call, none of the XAML-declared content is created.
			InitializeComponent ();
		}
	}
}
