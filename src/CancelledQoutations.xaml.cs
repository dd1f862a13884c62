/*
 * Loads the signed-in user's rejected quotations from the server and shows them in a list; tapping
 * one opens its details page. The user's Id comes from a JSON user record kept in the app's
 * preferences. The server's summaries are saved whole, and only their inner Qoutation objects are
 * bound to the list. On a tap, the chosen Qoutation is matched back to its summary by Id, and that
 * summary is passed to the details page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using ZenleRo.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CancelledQoutations : ContentPage
    {
        /// <summary>
        /// Holds the Qoutation taken from each summary and serves as the list view's item source.
        /// </summary>
        List<Qoutation> lstQoutations = new List<Qoutation>();
        /// <summary>
        /// Keeps the full summaries so a tapped item can be matched back to its summary.
        /// </summary>
        List<QoutationsSummaryViewModel> ListViewQoutation = new List<QoutationsSummaryViewModel>();
        public CancelledQoutations()
        {
            InitializeComponent();
            // Runs without being awaited, so the request finishes after the constructor returns.
            GetCancelledQoutations();
        }
        public string GetUser(string key)
        {
            return Xamarin.Essentials.Preferences.Get(key, "");
        }
        private string GetUserID()
        {
            // Preferences returns an empty string when no "User" entry is stored.
            string Authenticated_User = GetUser("User");

            UserReturnviewModel user = JsonConvert.DeserializeObject<UserReturnviewModel>(Authenticated_User);
            return user.Id;
        }
        private async void GetCancelledQoutations()
        {
            try
            {
                // Asks for quotations with Rejected status, which this page shows as cancelled.
                QoutationByStatusModel qoutation = new QoutationByStatusModel
                {
                    UserId = GetUserID(),
                    QoutationStatus = QoutationStatus.Rejected
                };
                var uri = new Uri(App.BaseUrl + "/api/app/GetQoutationsByStatus");
                using var client = new HttpClient();
                var json = JsonConvert.SerializeObject(qoutation);
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(uri, content);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // A 200 reply carries a JSON array of summaries.
                    ListViewQoutation = JsonConvert.DeserializeObject<List<QoutationsSummaryViewModel>>(await response.Content.ReadAsStringAsync());
                    foreach(var item in ListViewQoutation)
                    {
                        lstQoutations.Add(item.Qoutation);
                    }
                    listView.ItemsSource = lstQoutations;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var error = await response.Content.ReadAsStringAsync();
                    // A 404 reply means the user has no rejected quotations.
                    await DisplayAlert("Not Found...", "There are no Cancelled Qoutations", "OK");
                }
                else
                {
                    // Any other status code is shown by its name.
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                // Errors from reading the user, sending the request or parsing the reply all end
                // up in this alert.
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Qoutation selectedItem = listView.SelectedItem as Qoutation;
            // Finds the tapped item's summary by Id; FirstOrDefault returns null if none matches.
            var selectedViewModel = ListViewQoutation.Where(viewModel => viewModel.Qoutation.Id == selectedItem.Id).FirstOrDefault();
            await Navigation.PushAsync(new CancelledQoutationDetails(selectedViewModel), true);
        }
    }
}
