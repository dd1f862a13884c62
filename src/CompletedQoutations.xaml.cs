/*
 * Loads the signed-in user's completed quotations from the server when the page is built, shows
 * them in the list, and opens a detail page for the tapped entry. The user id comes from a JSON
 * user record kept in preferences. The server's summaries are kept in ListViewQoutation, but only
 * their inner Qoutation objects feed the list, so a tap is mapped back to its summary by Id. A 404
 * status, any other status, or an exception each ends in an alert.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletedQoutations : ContentPage
    {
        /// <summary>
        /// Serves as the list's ItemsSource. Entries are only appended here, never cleared.
        /// </summary>
        List<Qoutation> lstQoutations = new List<Qoutation>();
        List<QoutationsSummaryViewModel> ListViewQoutation = new List<QoutationsSummaryViewModel>();
        public CompletedQoutations()
        {
            InitializeComponent();
            // This call is async void and is not awaited, so the constructor returns before the
            // request finishes and the list fills in later.
            GetCompletedQoutations();
        }

        
        public string GetUser(string key)
        {
            return Preferences.Get(key, "");
        }
        private string GetUserID()
        {

            var json = GetUser("User");
            // Expects the stored value to be the JSON of a UserReturnviewModel.
            var user = JsonConvert.DeserializeObject<UserReturnviewModel>(json);
            return user.Id;
        }
        private async void GetCompletedQoutations()
        {
            try
            {
                QoutationByStatusModel qoutationByStatusModel = new QoutationByStatusModel()
                {
                    UserId = GetUserID(),
                    QoutationStatus = QoutationStatus.Completed
                };
                var uri = new Uri(App.BaseUrl + "/api/app/GetQoutationsByStatus");
                using var client = new HttpClient();

                HttpContent content = new StringContent(JsonConvert.SerializeObject(qoutationByStatusModel), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(uri, content);

                // Only a 200 response fills the list. A 404 is read as meaning the user has no
                // completed quotations.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    ListViewQoutation = JsonConvert.DeserializeObject<List<QoutationsSummaryViewModel>>(result);
                    foreach (var q in ListViewQoutation)
                    {
                        lstQoutations.Add(q.Qoutation);
                    }
                    // The source is assigned after every add, so the list shows the whole set at
                    // once.
                    listView.ItemsSource = lstQoutations;
                }
                else
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Not Found...", "There are no Completed Qoutations", "OK");
                }
                else
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }
        private async void IListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {


        }
        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = listView.SelectedItem as Qoutation;

            // Matches on Id, not on the object reference. FirstOrDefault returns null when no
            // summary has that Id.
            QoutationsSummaryViewModel selectedViewModel = ListViewQoutation.Where(viewModel => viewModel.Qoutation.Id == item.Id).FirstOrDefault();

            await Navigation.PushAsync(new CompletedQoutationDetails(selectedViewModel));

        }


    }
}
