/*
 * Loads the signed-in user's accepted quotations from the server and lists them; tapping one opens
 * a details page. The constructor starts GetAcceptedQoutations without awaiting it. That method
 * reads the stored user JSON from Preferences to get the user Id, posts a status request, and
 * keeps both the full summaries and their extracted Qoutation objects. The tap handler searches
 * the kept summaries by Id, so it relies on the load having finished.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcceptedQoutations : ContentPage
    {
        /// <summary>
        /// Holds only the Qoutation part of each summary and is bound as the list's items source.
        /// </summary>
        List<Qoutation> lstQoutations = new List<Qoutation>();

       
        /// <summary>
        /// Full server summaries, kept so a tapped Qoutation can be traced back to its whole
        /// summary for the details page.
        /// </summary>
        private List<QoutationsSummaryViewModel>ListViewQoutation = new List<QoutationsSummaryViewModel>();
        public AcceptedQoutations()
        {
            InitializeComponent();
            // Not awaited, so the page appears before the data arrives; any failure is reported by
            // an alert inside the method.
            GetAcceptedQoutations();
        }
        public string GetUser(string key)
        {
            // Gives an empty string when the key has never been stored.
            return Preferences.Get(key, "");

        }
        private string GetUserID()
        {
            // If the stored text deserializes to null, reading Id throws; the caller's catch turns
            // that into an alert.
            UserReturnviewModel user = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
            return user.Id;
        }

        private async void GetAcceptedQoutations()
        {
            
            try
            {
                var qoutationByStatusModel = new QoutationByStatusModel()
                {
                    UserId = GetUserID(),
                    QoutationStatus = QoutationStatus.Accepted

                };
                Uri uri = new Uri(App.BaseUrl + "/api/app/GetQoutationsByStatus");
                using var httpClient = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(qoutationByStatusModel), Encoding.UTF8, "application/json");
                using var response = await httpClient.PostAsync(uri, content);
                // Only 200 fills the list; 404 means there are no accepted quotations, and any
                // other status is shown by name.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    ListViewQoutation = JsonConvert.DeserializeObject<List<QoutationsSummaryViewModel>>(result);

                    foreach (var item in ListViewQoutation)
                    {
                        lstQoutations.Add(item.Qoutation);
                    }

                    listView.ItemsSource = lstQoutations;
                }
                else
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        var tempError = await response.Content.ReadAsStringAsync();
                        await DisplayAlert("Not Found...", "There are no Accepted Qoutations", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                    }


                }




            }
            catch (Exception ex)
            {

                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = listView.SelectedItem as Qoutation;
            // Matches on Qoutation Id; viewItem is null when nothing matches.
            var viewItem = ListViewQoutation.Where(viewModel => viewModel.Qoutation.Id == item.Id).FirstOrDefault();
            await Navigation.PushAsync(new AcceptedQoutationDetails(viewItem));
            
        }
    }
}
