/*
 * Home page that loads the list of services from the server's getservices endpoint when it is
 * constructed, and whose handlers open a service page on tap, open the multiple-services and store
 * pages, start a phone call or a chat through the OpenWhatsApp library, and ask for confirmation
 * before exiting on back. The fetch is started but not awaited, so the list fills in after the
 * page appears, and failures show up only as alerts.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.OpenWhatsApp;
using Xamarin.Forms.Xaml;
using System.Diagnostics;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        private List<Models.Services> services = new List<Models.Services>();
        public Home()
        {
            InitializeComponent();
            // Not awaited, so the constructor returns before the fetch completes, and because the
            // method is async void any exception has to be caught inside it.
            SetServicesData();
        }


        /// <summary>
        /// Shows the spinner while fetching, then fills the list. Network or parse failures, and any
        /// status but 200, show an alert and hide the spinner.
        /// </summary>
        private async void SetServicesData()
        {
            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;
                // The Uri is built inside the try, so a malformed BaseUrl ends in the generic
                // server-error alert.
                var uri = new Uri(App.BaseUrl + "/api/app/getservices"); //get services
                using var client = new HttpClient();
                using var response = await client.GetAsync(uri);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // A JSON null body yields a null ItemsSource and so an empty list, while
                    // malformed JSON throws into the catch below.
                    var servicesList = JsonConvert.DeserializeObject<List<Models.Services>>(content);
                    listView.ItemsSource = servicesList;

                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
                else
                {
                    // Only the status name is shown, for example NotFound for a 404.
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
            }

            catch (Exception)
            {
                // Every exception, whether network, parse or Uri, gets this same connectivity
                // message.
                await DisplayAlert("Server Error", "Check your internet connection.", "OK");
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
            }

        }

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast gives null if the selection is not a Services, and NewService then receives
            // null.
            Models.Services services = listView.SelectedItem as Models.Services;
            await Navigation.PushAsync(new NewService(services));
        }

        private void CallDialer_Clicked(object sender, EventArgs e)
        {
            try
            {
                PhoneDialer.Open("+15550100000");
            }
            catch (Exception)
            {
                // Not awaited because the handler is synchronous, and Xamarin.Essentials throws
                // FeatureNotSupportedException where no dialer exists.
                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
        }

        private async void whatsappCall_Clicked(object sender, EventArgs e)
        {
            try
            {
                Chat.Open("+15550100000", "Welcome to CaltaRo");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        private async void btnSendMultiple_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MultipleNewServices());
        }

        private async void EStore_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new EStoreComingSoon());
        }
                
        private void btnLogOut_Clicked(object sender, EventArgs e)
        {

        }

        protected override bool OnBackButtonPressed()
        {
            // The alert is asynchronous but this override must return at once, so the prompt is
            // queued on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert("Alert", "Do you really want to exit?", "Yes", "No");
                if (answer)
                {
                    Process.GetCurrentProcess().Kill();
                }
            });
            // Returning true cancels the default back navigation, so the app leaves only if the
            // user confirms and the process is killed.
            return true;

        }



        
    }
}
