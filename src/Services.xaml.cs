/*
 * Serves as a menu page whose buttons each open a separate service-list page (pending, in process,
 * completed, cancelled, accepted, requested) by pushing a new instance onto the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Services : ContentPage
    {

        public Services()
        {
            InitializeComponent();
            // Shows the navigation bar when this page sits inside a NavigationPage, which gives
            // the pushed pages a visible back path.
            NavigationPage.SetHasNavigationBar(this, true);
        }
        /// <summary>
        /// Each click builds a fresh page, so repeated taps stack duplicates; PushAsync needs this
        /// page hosted in a NavigationPage.
        /// </summary>
        async void btnPending_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new Pending_Services());
        }

        async void btnInProcess_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new In_Process_Services());

        }

        async void btnCompleted_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new CompletedServices());

        }

        async void btnCancelled_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new CancelledServices());

        }
        async void btnAccepted_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new AcceptedServices());

        }

        /// <summary>
        /// Like the other handlers, this is async void, so an exception from the push is not
        /// returned to the caller.
        /// </summary>
        async void btnRequested_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new RequestedServices());

        }
    }
}
