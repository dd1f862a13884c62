/*
 * Shows one finished service request: the constructor fills labels from the passed RequestModel,
 * then asks the server for the materials recorded against it. The request's Id is used by both the
 * material lookup and the report button, which posts a status change marking the request as
 * disputed. The user id sent with the lookup is read from JSON saved in app preferences under
 * "User", so that entry must exist before this page loads. A phone button opens the device dialer.
 */
using ZenleRo.Models;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CompletedServicesDetails : ContentPage
    {
        /// <summary>
        /// Kept after construction so the report button can reuse the request Id.
        /// </summary>
        RequestModel _Request;
        public CompletedServicesDetails(RequestModel request)
        {
            InitializeComponent();
            _Request = request;
            Title = "Completed Service";
            lblAvailableDateTime.Text = _Request.AvalibilityTiming.ToString();
            lblRequestedDateTime.Text = _Request.VisitingTime.ToString();
            lblCost.Text = _Request.Cost.ToString();
            lblServices.Text = _Request.ServiceRequests;
            lblVisitingCharges.Text= _Request.VisitingCharges.ToString();
             // The total is computed here as visiting charges plus cost; for example 500 + 1200
             // shows 1700.
             lblTotalAmount.Text = (_Request.VisitingCharges+ _Request.Cost).ToString();
            // GetRequestDetails is async void, so the constructor returns before the material list
            // arrives and the list fills in later.
            GetRequestDetails();

        }
        public string GetUser(string key)
        {
            // Returns the stored string, or an empty string when the key is absent.
            return Preferences.Get(key, "");
        }
        private string GetUserID()
        {
            // Parses the saved user JSON on every call instead of caching it.
            UserReturnviewModel user = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
            return user.Id;
        }

       
            //Method for get request material details
            private async void GetRequestDetails()
        {
            
            try
            {
               
                GetRequestDetailsViewModel request = new GetRequestDetailsViewModel
                {
                    UserId=GetUserID(),RequestId=_Request.Id
                };
                Uri uri = new Uri(App.BaseUrl + "/api/app/GetRequestDetailsById");
                using HttpClient client = new HttpClient();
                HttpContent content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(uri, content);
                // Materials arrive only on 302 Found. A 404 means none were recorded, so the list
                // is hidden and an info label shown in its place. Any other status appears as its
                // raw name in an alert.
                if (response.StatusCode == HttpStatusCode.Found)
                {
                    List<DetailsViewModel> list = JsonConvert.DeserializeObject<List<DetailsViewModel>>(await response.Content.ReadAsStringAsync());
                    MateriallistView.ItemsSource = list;
                }
                else if(response.StatusCode == HttpStatusCode.NotFound)
                {
                    MateriallistView.IsVisible = false;
                    lblmaterialinfo.IsVisible = true;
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


        private async void btnReport_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Posts this request's Id with status Disputed. Only 200 counts as success, a 404
                // shows the server's message body, and other statuses get a generic error. Network
                // and serialization failures reach the catch below.
                ChangeServiceStatus model = new ChangeServiceStatus
                {
                    RequestStatus = RequestStatus.Disputed,
                    RequestId = _Request.Id
                };
                Uri uri = new Uri(App.BaseUrl + "/api/app/ChangeRequestStatus");
                using HttpClient client = new HttpClient();
                HttpContent content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(uri, content);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    string message = await response.Content.ReadAsStringAsync();

                    await DisplayAlert("Issue Reported", "Your issue has been reported successfuly.", "OK");
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    string message = await response.Content.ReadAsStringAsync();

                    await DisplayAlert("Error...", message, "OK");

                }
                else
                {
                    await DisplayAlert("Error...", "Internal Server Error,Please try again.", "OK");

                }


            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        private void btnPhone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Dialer errors, for example on devices without phone support, are caught and
                // shown as an alert so the page does not crash.
                PhoneDialer.Open("+920000000000");
            }
            catch (Exception exception)
            {
                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
        }
    }
}
