/*
 * Shows one pending quotation taken from a summary view model and lets the user accept it, reject
 * it or phone a fixed number. The constructor fills the labels and the material list through
 * GetQoutationDetails, which also stores the quotation in _Qoutation. Both button handlers later
 * read that quotation's Id, so they depend on the constructor having run first. Accept and reject
 * post the same JSON body shape to the same status endpoint, differ only in the status value, and
 * report the outcome through alerts.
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

namespace ZenleRo {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingQoutationsDetails : ContentPage {
        /// <summary>
        /// The view model passed to the constructor replaces this initial instance before anything
        /// reads it.
        /// </summary>
        QoutationsSummaryViewModel _qoutationsSummaryViewModel = new QoutationsSummaryViewModel();
        /// <summary>
        /// Holds the displayed quotation; its Id is what the accept and reject requests send to the
        /// server.
        /// </summary>
        Qoutation _Qoutation = new Qoutation();
        List<Material> materialList = new List<Material>();
        public PendingQoutationsDetails(QoutationsSummaryViewModel qoutationsSummaryViewModel) {
            InitializeComponent();
            _qoutationsSummaryViewModel = qoutationsSummaryViewModel;
            GetQoutationDetails();
        }

        /// <summary>
        /// Copies fields from the view model's quotation and its Request into the labels. If the
        /// quotation or its Request is null, the NullReferenceException is rethrown, so creating
        /// the page fails.
        /// </summary>
        private void GetQoutationDetails() {

            try {
                _Qoutation = _qoutationsSummaryViewModel.Qoutation;
                lblProblem.Text = _Qoutation.Request.Description;
                lblAvaiDateTime.Text = _Qoutation.Request.AvalibilityTiming.ToString();
                lblReqDateTime.Text = _Qoutation.Request.VisitingTime.ToString();
                lblRemarks.Text = _Qoutation.Description;
                lblVisitingCost.Text = _Qoutation.Request.VisitingCharges.ToString();
                lblServiceCost.Text = _Qoutation.Request.Cost.ToString();
                lblMaterialCost.Text = _Qoutation.MaterialCost.ToString();
                // ToList copies Materials into a new list that becomes the list view's source; a
                // null Materials also throws here.
                materialList = _qoutationsSummaryViewModel.Materials.ToList();
                MateriallistView.ItemsSource = materialList;


            } catch (Exception) {

                throw;
            }
        }

        /// <summary>
        /// Sends the Accepted status for the displayed quotation. Because the handler is async
        /// void, any exception it does not catch would escape to the UI; the catch turns it into an
        /// alert with the exception message.
        /// </summary>
        private async void btnAccept_Clicked(object sender, System.EventArgs e) {
            try {

                ChangeQoutationStatusModel changeQoutationStatusModel = new ChangeQoutationStatusModel {
                    QoutationId = _Qoutation.Id,
                    QoutationStatus = Models.QoutationStatus.Accepted
                };

                // A malformed App.BaseUrl makes this constructor throw, and the catch below
                // reports it.
                Uri uri = new Uri(App.BaseUrl + "/api/app/ChangeQoutationStatus");
                using HttpClient httpClient = new HttpClient();
                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(changeQoutationStatusModel), Encoding.UTF8, "application/json");

                using HttpResponseMessage httpResponse = await httpClient.PostAsync(uri, httpContent);

                // Only 200 counts as success. A 404 shows the server's response text, and any
                // other status shows its enum name, for example "InternalServerError" for a 500.
                if (httpResponse.StatusCode == HttpStatusCode.OK) {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    await DisplayAlert("Accepted", "Qoutation has been accepted successfuly.", "OK");

                } else if (httpResponse.StatusCode == HttpStatusCode.NotFound) {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", result, "OK");

                } else {
                    await DisplayAlert("Error...", httpResponse.StatusCode.ToString(), "OK");
                }
            } catch (Exception ex) {
               
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Follows the same request and response flow as accept but sends Rejected, while the
        /// success alert calls the quotation cancelled.
        /// </summary>
        private async void btnCancel_Clicked(object sender, EventArgs e) {
            try {

                ChangeQoutationStatusModel changeQoutationStatusModel = new ChangeQoutationStatusModel {
                    QoutationId = _Qoutation.Id,
                    QoutationStatus = QoutationStatus.Rejected
                };

                Uri uri = new Uri(App.BaseUrl + "/api/app/ChangeQoutationStatus");
                using HttpClient httpClient = new HttpClient();
                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(changeQoutationStatusModel), Encoding.UTF8, "application/json");

                using HttpResponseMessage httpResponse = await httpClient.PostAsync(uri, httpContent);

                if (httpResponse.StatusCode == HttpStatusCode.OK) {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    await DisplayAlert("Cancelled", "Qoutation has been cancelled successfuly.", "OK");

                } else if (httpResponse.StatusCode == HttpStatusCode.NotFound) {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", result, "OK");

                } else {
                    await DisplayAlert("Error...", httpResponse.StatusCode.ToString(), "OK");
                }
            } catch (Exception ex) {

                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        private void btnPhone_Clicked(object sender, EventArgs e) {
            try {
                // Where the device cannot dial, this call throws; the catch then shows the same
                // fixed alert whatever the cause.
                PhoneDialer.Open("+925550100000");
            } catch (Exception) {

                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
        }
    }
}
