/*
 * Loads the signed-in user's in-process quotations from the server when the page is built, lists
 * them, and opens a details page for a tapped one. GetInProcessQoutations reads the user Id from
 * stored preferences, posts a status query and fills two lists. ListViewQoutation keeps the full
 * summaries, while lstQoutations holds only their Qoutation parts as the list's items. The tap
 * handler maps a selected quotation back to its summary by Id.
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
    public partial class InProcessQoutations : ContentPage
    {
        /// <summary>
        /// Items shown in listView, one per summary returned by the server, in the same order.
        /// </summary>
        List<Qoutation> lstQoutations = new List<Qoutation>();
        /// <summary>
        /// Full server response, kept so a tapped quotation can be matched back to its summary.
        /// </summary>
        List<QoutationsSummaryViewModel> ListViewQoutation = new List<QoutationsSummaryViewModel>();
        public InProcessQoutations()
        {
            InitializeComponent();
            // This is an async void call, so the constructor returns before the request finishes
            // and the list fills later.
            this.GetInProcessQoutations();
        }
        public string GetUser(string key)
        {
            return Preferences.Get(key, "");
        }
        private string GetUserID()
        {
            // The "User" preference holds the user as JSON. If nothing is stored, the empty
            // default yields no user, and the failure reaches the caller's catch as an alert.
            var CurrentUser = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
            return CurrentUser.Id;
        }
        async void GetInProcessQoutations()
        {
            try
            {
                var qoutationByStatusModel = new QoutationByStatusModel()
                {
                    UserId = GetUserID(),
                    QoutationStatus = QoutationStatus.InProcess
                };

                Uri requestUri = new Uri(App.BaseUrl + @"/api/app/GetQoutationsByStatus");

                using var client = new HttpClient();
                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(qoutationByStatusModel), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(requestUri, httpContent);
                // Only 200 fills the list. A 404 means there are no in-process quotations, and any
                // other status is shown by its code name.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    ListViewQoutation = JsonConvert.DeserializeObject<List<QoutationsSummaryViewModel>>(await response.Content.ReadAsStringAsync());
                    foreach (var item in ListViewQoutation)
                    {
                        lstQoutations.Add(item.Qoutation);
                    }
                    // ItemsSource is set once, after every item has been added.
                    listView.ItemsSource = lstQoutations;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var Resp = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Not Found...", "There are no In-Process Qoutations", "OK");
                }
                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        async void IListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {

        }

        void IListView_ItemTapped_1(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {

        }

        async void listView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var qoutation = listView.SelectedItem as Qoutation;
            // Matches by Id, and yields null when no summary has that Id.
            var selectedQoutationViewModel = ListViewQoutation.Where(viewModel => viewModel.Qoutation.Id == qoutation.Id).FirstOrDefault();

            await Navigation.PushAsync(new InProcessQoutationDetails(selectedQoutationViewModel));
        }
    }
}
