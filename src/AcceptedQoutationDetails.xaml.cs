/*
 * Shows the details of one accepted quotation, taken from the view model given to the constructor,
 * and lets the user reject it or place a phone call. The constructor copies the view model's
 * Qoutation and Materials into labels and a list view. The reject handler later posts that cached
 * quotation's Id to the server with a Rejected status. The phone button opens the device dialer
 * with a fixed number.
 */
using ZenleRo.Models;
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
    public partial class AcceptedQoutationDetails : ContentPage
    {
        QoutationsSummaryViewModel _qoutationsSummaryViewModel = new QoutationsSummaryViewModel();
        Qoutation _Qoutation = new Qoutation();
        List<Material> materialList = new List<Material>();
        /// <summary>
        /// InitializeComponent must run before GetQoutationDetails, because that method writes to
        /// the named labels and the list view that it creates.
        /// </summary>
        public AcceptedQoutationDetails(QoutationsSummaryViewModel qoutationsSummaryViewModel)
        {
            InitializeComponent();
            _qoutationsSummaryViewModel = qoutationsSummaryViewModel;
            GetQoutationDetails();
        }

        private void GetQoutationDetails()
        {
            try
            {
                // The quotation is kept in a field so that btnReject_Clicked can read its Id
                // later.
                _Qoutation = _qoutationsSummaryViewModel.Qoutation;

                lblProblem.Text = _Qoutation.Request.Description;
                lblAvaiDateTime.Text = _Qoutation.Request.AvalibilityTiming.ToString();
                lblReqDateTime.Text = _Qoutation.Request.VisitingTime.ToString();
                lblRemarks.Text = _Qoutation.Description;
                lblVisitingCost.Text = _Qoutation.Request.VisitingCharges.ToString();
                lblServiceCost.Text = _Qoutation.Request.Cost.ToString();
                lblMaterialCost.Text = _Qoutation.MaterialCost.ToString();
                // ToList builds a new list, so the list view shows the materials as they were when
                // the page opened.
                materialList = _qoutationsSummaryViewModel.Materials.ToList();
                MateriallistView.ItemsSource = materialList;
            }
            catch (Exception)
            {

                throw;
            }


        }

        private async void btnReject_Clicked(object sender, EventArgs e)
        {
            try
            {

                ChangeQoutationStatusModel changeQoutationStatusModel = new Models.ChangeQoutationStatusModel
                { QoutationId = _Qoutation.Id,
                    QoutationStatus = Models.QoutationStatus.Rejected
                };
                Uri uri = new Uri(App.BaseUrl + "/api/app/ChangeQoutationStatus");

                using HttpClient client = new HttpClient();

                // The model is sent as a UTF-8 JSON body serialized with Newtonsoft.
                var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(changeQoutationStatusModel), Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await client.PostAsync(uri, content);
                // Only 200 counts as success. A 404 shows the server's response text, and any
                // other code shows its enum name, such as InternalServerError.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Cancelled", "Qoutation has been cancelled successfuly.", "OK");
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", result, "OK");

                }
                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");

                }
            }
            catch (Exception ex)
            {

                // Network or serialization failures are caught here and shown as an alert instead
                // of escaping the async void handler.
                await DisplayAlert("Error...!", ex.Message, "OK");

            }
        }

        private void btnPhone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Any exception from opening the dialer, for example on a device without one, goes
                // to the catch below.
                PhoneDialer.Open("+920000000000");
            }
            catch (Exception)
            {

                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");

            }
        }
    }
}
