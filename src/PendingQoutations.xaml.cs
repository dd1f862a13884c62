/*
 * Shows the signed-in user's pending quotations. On construction it posts the user id and the
 * Pending status to the server, keeps the returned summaries, and binds only their quotation
 * objects to the list view. Tapping a row finds the summary with the same quotation Id and opens a
 * details page with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using ZenleRo.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingQoutations : ContentPage
    {
        /// <summary>
        /// Source bound to listView; items are only appended, so each load adds to what is already
        /// here.
        /// </summary>
        private List<Qoutation> lstQoutations = new List<Qoutation>();
        /// <summary>
        /// Full summaries kept so the tap handler can find the one behind a tapped quotation.
        /// </summary>
        List<QoutationsSummaryViewModel> ListViewQoutation = new List<QoutationsSummaryViewModel>();
        public PendingQoutations()
        {
            InitializeComponent();
            // Runs as async void, so the constructor returns before the data arrives; failures
            // surface as alerts, not exceptions.
            GetPendingQoutations();
        }
        public string GetUser(string key)
        {

            // Returns an empty string when the key has never been stored.
            return Preferences.Get(key, "");
        }

        private string GetUserID()
        {
            // Called inside the try in GetPendingQoutations, so a failure here becomes an error
            // alert.
            return JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User")).Id;
            
        }

        private async void GetPendingQoutations()
        {
            try{
                var qoutationByStatusModel = new QoutationByStatusModel();
                qoutationByStatusModel.UserId = GetUserID();
                qoutationByStatusModel.QoutationStatus = QoutationStatus.Pending;
                Uri uri = new Uri(App.BaseUrl + "/api/app/GetQoutationsByStatus");
                using HttpClient client = new HttpClient();
                HttpContent contentPost = new StringContent(JsonConvert.SerializeObject(qoutationByStatusModel), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(uri, contentPost);
                // Only a 200 response fills the list; 404 is treated as having no pending
                // quotations.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ListViewQoutation = JsonConvert.DeserializeObject<List<QoutationsSummaryViewModel>>(await response.Content.ReadAsStringAsync());
                    foreach (var viewModel in ListViewQoutation)
                    {
                        lstQoutations.Add(viewModel.Qoutation);
                    }
                    // Set after the loop, so the view receives the complete list at once.
                    listView.ItemsSource = lstQoutations;
                    
                }

                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var message1 = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Not Found...", "There are no pending Qoutations", "OK");
                }

                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception e)
            {
                await DisplayAlert("Error...!", e.Message, "OK");
            }
        }

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = listView.SelectedItem as Qoutation;
            var selectedVM =
                ListViewQoutation.Where(viewModel => viewModel.Qoutation.Id == item.Id).FirstOrDefault();
            await Navigation.PushAsync(new PendingQoutationsDetails(selectedVM));
        }
    }
}
