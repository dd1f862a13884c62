/*
 * Shows a completed quotation's request details, costs and materials, taken from the summary view
 * model passed to the constructor. It also lets the user report an issue or place a call. The
 * constructor stores the view model and fills the labels and material list straight away, so
 * _Qoutation holds the shown quotation before any button is pressed. The cancel handler posts that
 * quotation's id with a Disputed status to the server as JSON and reports the outcome in an alert.
 * The phone handler opens the dialer with a fixed number.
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
    public partial class CompletedQoutationDetails : ContentPage
    {
        /// <summary>
        /// The constructor replaces this with the passed view model, so the initial instance is
        /// discarded.
        /// </summary>
        QoutationsSummaryViewModel _qoutationsSummaryViewModel = new QoutationsSummaryViewModel();
        Qoutation _Qoutation = new Qoutation();
        List<Material> materialList = new List<Material>();

        public CompletedQoutationDetails(QoutationsSummaryViewModel qoutationsSummaryViewModel)
        {
            InitializeComponent();
            _qoutationsSummaryViewModel = qoutationsSummaryViewModel;
            GetQoutationDetails();
        }

        private void GetQoutationDetails()
        {
            try
            {
                // Stored so btnCancel_Clicked can read its Id later; if Qoutation or its Request
                // is null, the label lines throw and the exception leaves the constructor.
                _Qoutation = _qoutationsSummaryViewModel.Qoutation;

                lblProblem.Text = _Qoutation.Request.Description;
                lblAvaiDateTime.Text = _Qoutation.Request.AvalibilityTiming.ToString();
                lblReqDateTime.Text = _Qoutation.Request.VisitingTime.ToString();
                lblRemarks.Text = _Qoutation.Description;
                lblVisitingCost.Text = _Qoutation.Request.VisitingCharges.ToString();
                lblServiceCost.Text = _Qoutation.Request.Cost.ToString();
                lblMaterialCost.Text = _Qoutation.MaterialCost.ToString();
                // ToList takes a snapshot, so later changes to the view model's Materials don't
                // reach the list view.
                materialList = _qoutationsSummaryViewModel.Materials.ToList();
                MateriallistView.ItemsSource = materialList;

            }
            catch (Exception)
            {

                throw;
            }
        }

        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Reporting an issue is done by moving the quotation to Disputed status.
                ChangeQoutationStatusModel changeQoutationStatusModel = new ChangeQoutationStatusModel()
                {
                    QoutationId = _Qoutation.Id,
                    QoutationStatus = QoutationStatus.Disputed
                };

                Uri uri = new Uri(App.BaseUrl + "/api/app/ChangeQoutationStatus");
                using var httpClient = new HttpClient();
                HttpContent content = new StringContent(JsonConvert.SerializeObject(changeQoutationStatusModel), Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await httpClient.PostAsync(uri, content);

                // Only 200 counts as success; any other 2xx code falls to the last branch, which
                // shows the status name.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Issue Reported", "Your Issue has been  reported successfuly.", "OK");
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    // For 404 the response body text is shown as the alert message.
                    await DisplayAlert("Error...", result, "OK");

                }
                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                // Request failures, such as no network or a malformed URL, end here and show the
                // exception message.
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        private void btnPhone_Clicked(object sender, EventArgs e)
        {
            try
            {
                PhoneDialer.Open("+925550100100");
            }
            catch (Exception)
            {

                // DisplayAlert isn't awaited, so the handler returns before the alert is closed.
                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
        }
    }
}
