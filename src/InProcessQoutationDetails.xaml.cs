/*
 * Shows one in-process quotation from the summary view model given to the constructor: labels get
 * the request details and costs, and a list view gets its materials. Two buttons post a status
 * change for that quotation to the ChangeQoutationStatus endpoint, one with Completed and one with
 * Disputed, and show the result in an alert. A third button opens the phone dialer. Both status
 * buttons read _Qoutation.Id, which GetQoutationDetails sets during construction.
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
    public partial class InProcessQoutationDetails : ContentPage
    {
        /// <summary>
        /// The constructor replaces this with the caller's view model, so the initial instance is
        /// held only until then.
        /// </summary>
        QoutationsSummaryViewModel _qoutationsSummaryViewModel = new QoutationsSummaryViewModel();
        Qoutation _Qoutation = new Qoutation();
        List<Material> materialList=new List<Material>();
        public InProcessQoutationDetails(QoutationsSummaryViewModel qoutationsSummaryViewModel)
        {
            // InitializeComponent has to run before GetQoutationDetails because that method writes
            // to the XAML labels and list view, which are not created until this call.
            InitializeComponent();
            _qoutationsSummaryViewModel = qoutationsSummaryViewModel;
            GetQoutationDetails();
        }
        /// <summary>
        /// Each value is turned into text with ToString, so dates and numbers use the current
        /// culture's default format. Any exception here, such as one from a null Request, leaves
        /// the constructor, so the page is not created.
        /// </summary>
        private void GetQoutationDetails()
        {
            try
            {
                _Qoutation = _qoutationsSummaryViewModel.Qoutation;
                lblProblem.Text = _Qoutation.Request.Description;
                lblAvaiDateTime.Text = _Qoutation.Request.AvalibilityTiming.ToString();
                lblReqDateTime.Text = _Qoutation.Request.VisitingTime.ToString();
                lblRemarks.Text = _Qoutation.Description;
                lblVisitingCost.Text = _Qoutation.Request.VisitingCharges.ToString();
                lblServiceCost.Text = _Qoutation.Request.Cost.ToString();
                lblMaterialCost.Text = _Qoutation.MaterialCost.ToString();
                // ToList copies the material references into a new list, so items later added to
                // or removed from the view model's collection do not appear in the list view.
                materialList = _qoutationsSummaryViewModel.Materials.ToList();
                MateriallistView.ItemsSource = materialList;
            }
            catch (Exception)
            {
                throw;

            }

        }
        /// <summary>
        /// Serializes the quotation Id with the Completed status as JSON and posts it. Only 200 OK
        /// counts as success. A 404 shows the server's response body as the message, and any other
        /// status shows its enum name. Exceptions from building or sending the request are caught
        /// and shown in an alert.
        /// </summary>
        private async void btnComplete_Clicked(object sender, EventArgs e)
        {
            try
            {
                ChangeQoutationStatusModel model = new ChangeQoutationStatusModel()
                {
                    QoutationId = _Qoutation.Id,
                    QoutationStatus = QoutationStatus.Completed
                };
                var uri = new Uri(App.BaseUrl + "/api/app/ChangeQoutationStatus");
                using HttpClient httpClient = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await httpClient.PostAsync(uri, content);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Completed", "Qoutation has been completed successfuly.", "OK");
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", result, "OK");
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

        /// <summary>
        /// Uses the same request and response handling as the Complete button but sends the
        /// Disputed status, so reporting an issue marks the quotation as disputed on the server.
        /// </summary>
        private async void btnReport_Clicked(object sender, EventArgs e)
        {
            try
            {
                ChangeQoutationStatusModel model = new ChangeQoutationStatusModel()
                {
                    QoutationId = _Qoutation.Id,
                    QoutationStatus = QoutationStatus.Disputed
                };
                var uri = new Uri(App.BaseUrl + "/api/app/ChangeQoutationStatus");
                using HttpClient httpClient = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await httpClient.PostAsync(uri, content);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Issue Reported", "Your Issue has been sent successfuly.", "OK");
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", result, "OK");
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

        /// <summary>
        /// PhoneDialer.Open can throw, for example when the device has no dialer. The catch then
        /// shows an alert, and that alert's task is not awaited.
        /// </summary>
        private void btnPhone_Clicked(object sender, EventArgs e)
        {
            try
            {
                PhoneDialer.Open("+920000000000");
            }
            catch (Exception )
            {
                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
            
        }
    }
}
