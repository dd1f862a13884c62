/*
 * Shows the details of a cancelled quotation and lets the user ask for a re-quote or place a phone
 * call. The constructor stores the caller's view model, then fills the labels and the materials
 * list from it. That fill also sets _Qoutation, whose Id the re-quote handler later posts to the
 * server's status-change endpoint. Each outcome is reported to the user through an alert.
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
    public partial class CancelledQoutationDetails : ContentPage
    {
        /// <summary>
        /// Replaced in the constructor by the view model the caller passes in.
        /// </summary>
        QoutationsSummaryViewModel _qoutationsSummaryViewModel = new QoutationsSummaryViewModel();
        /// <summary>
        /// Overwritten by GetQoutationDetails, and btnReQoute_Clicked reads its Id afterwards.
        /// </summary>
        Qoutation _Qoutation = new Qoutation();
        List<Material> materialList = new List<Material>();
        public CancelledQoutationDetails(QoutationsSummaryViewModel qoutationsSummaryViewModel)
        {
            InitializeComponent();
            _qoutationsSummaryViewModel = qoutationsSummaryViewModel;
            // Runs after InitializeComponent so the labels exist, and after the assignment so the
            // view model is set.
            GetQoutationDetails();
        }

        /// <summary>
        /// Formats each value with ToString. Because the catch rethrows, a null Request or
        /// Materials makes the constructor itself throw.
        /// </summary>
        void GetQoutationDetails()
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
                // ToList copies the materials into a new list, so the list view shows them as they
                // were when the page opened.
                materialList = _qoutationsSummaryViewModel.Materials.ToList();
                MateriallistView.ItemsSource = materialList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private async void btnReQoute_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Asks the server to move this quotation to the Reqoutation status.
                var statusChangeData = new ChangeQoutationStatusModel
                {
                    QoutationId = _Qoutation.Id,
                    QoutationStatus = QoutationStatus.Reqoutation,
                };

                Uri uri = new Uri(App.BaseUrl + "/api/app/ChangeQoutationStatus");
                using var client = new HttpClient();
                HttpContent contentPost = new StringContent(JsonConvert.SerializeObject(statusChangeData), Encoding.UTF8, "application/json");
                using var responsePost = await client.PostAsync(uri, contentPost);
                // Only 200 counts as success. A code such as 201 or 204 goes to the else branch
                // and is shown by its status name.
                if (responsePost.StatusCode == HttpStatusCode.OK)
                {
                    var rawJsonString = await responsePost.Content.ReadAsStringAsync();
                    await DisplayAlert("Reqoute", "Your request for reqoutation has been sent successfuly.", "OK");
                }
                else
                {
                    // For 404, the response body is shown as the error text.
                    if (responsePost.StatusCode == HttpStatusCode.NotFound)
                    {
                        var message = await responsePost.Content.ReadAsStringAsync();
                        await DisplayAlert("Error...", message, "OK");
                    }
                    else
                    {
                        await DisplayAlert("Error...", responsePost.StatusCode.ToString(), "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                // Network and serialization failures are shown here, so the async void handler
                // does not crash the app.
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        private void btnPhone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // PhoneDialer.Open throws when the device cannot place calls, and that failure
                // ends up in the alert below.
                PhoneDialer.Open("+15555550100");
            }
            catch (Exception)
            {
                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
        }
    }
}
