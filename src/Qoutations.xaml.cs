/*
 * Serves as a menu page: each button handler creates a new page for one quotation status and
 * pushes it onto the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Qoutations : ContentPage
    {

            public Qoutations()
        {
            // Builds the page's controls from its compiled XAML, which must happen before the page
            // is shown.
            InitializeComponent();
        }

      

        async void btnPending_Clicked(object sender, EventArgs e)
        {
            // A new page is created on every tap, so nothing carries over between visits.
            await Navigation.PushAsync(new PendingQoutations());
        }

        async void btnInProcess_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new InProcessQoutations());
        }

        async void btnCompleted_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CompletedQoutations());

        }

        async void btnCancelled_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CancelledQoutations());
        }

        async void btnAccepted_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AcceptedQoutations());
        }
    }
}
