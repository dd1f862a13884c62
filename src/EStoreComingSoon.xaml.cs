/*
 * Xamarin.Forms page whose content comes entirely from its build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EStoreComingSoon : ContentPage
	{
		public EStoreComingSoon ()
		{
			InitializeComponent ();
		}
	}
}
