/*
 * Shows one in-process service request. The constructor fills the labels from the passed
 * RequestModel, then starts GetRequestDetails, which posts the stored user's Id and the request Id
 * and either binds the returned material list or shows an info label instead. btnReport posts a
 * status change that marks the request Disputed, and btnPhone opens the dialer with a fixed
 * number. _Request is set in the constructor before any of these run, and it is the only state
 * they share. Both network calls report non-success codes and exceptions through alerts instead of
 * throwing.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class In_Process_ServicesDetails: ContentPage
	{
		private RequestModel _Request;
		private RequestDetailsViewModel DetailsViewModel = new RequestDetailsViewModel();
		List<Material> materialList = new List<Material>();
		public In_Process_ServicesDetails(RequestModel request)
		{
			InitializeComponent ();
			_Request = request;

			Title = "In Process Service";



			lblAvailableDateTime.Text = _Request.AvalibilityTiming.ToString();
			lblRequestedDateTime.Text = _Request.VisitingTime.ToString();
			lblCost.Text = _Request.Cost.ToString();
			lblVisitingCharges.Text = _Request.VisitingCharges.ToString();
			// The total is the sum of the two charges, e.g. VisitingCharges 200 and Cost 500 show
			// 700.
			lblTotalAmount.Text = (_Request.VisitingCharges + _Request.Cost).ToString() ;
			lblServices.Text = _Request.ServiceRequests;

			// The call is not awaited, so the constructor returns and the page appears before the
			// list arrives.
			GetRequestDetails();
		}
		public string GetUser(string key)
		{
			// Returns an empty string when the key was never saved.
			return Preferences.Get(key, "");
		}
		private string GetUserID()
		{
			// The "User" preference holds the logged-in user as JSON. A failure here lands in the
			// caller's catch and is shown as an alert.
			UserReturnviewModel user = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
			return user.Id;

		}

		private async void GetRequestDetails()
		{
			try
			{
				GetRequestDetailsViewModel GetRequestModel = new GetRequestDetailsViewModel { UserId = GetUserID(), RequestId = _Request.Id };
				Uri uri = new Uri(App.BaseUrl + "/api/app/GetRequestDetailsById");
				using HttpClient client = new HttpClient();
				HttpContent content = new StringContent(JsonConvert.SerializeObject(GetRequestModel), Encoding.UTF8, "application/json");

				using HttpResponseMessage response = await client.PostAsync(uri, content);

				// Here a 302 Found response, not 200 OK, is what carries the material list.
				if (response.StatusCode == System.Net.HttpStatusCode.Found)
				{
					var ResponseContent = await response.Content.ReadAsStringAsync();

					var Response = JsonConvert.DeserializeObject<List<DetailsViewModel>>(ResponseContent);
					MateriallistView.ItemsSource = Response;

				}
				else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
				{

					// A 404 means there are no materials, so the list is hidden and the info label
					// takes its place.
					MateriallistView.IsVisible = false;
					lblmaterialinfo.IsVisible = true;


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

		private async void btnReport_Clicked(object sender, EventArgs e)
		{
			try
			{
				// Reporting an issue only changes the request's status to Disputed, and nothing
				// else is sent.
				ChangeServiceStatus changeRequestStatus = new ChangeServiceStatus { RequestStatus = RequestStatus.Disputed, RequestId = _Request.Id };
				Uri uri = new Uri(App.BaseUrl + "/api/app/ChangeRequestStatus");
				using HttpClient client = new HttpClient();
				HttpContent content = new StringContent(JsonConvert.SerializeObject(changeRequestStatus), Encoding.UTF8, "application/json");

				using HttpResponseMessage response = await client.PostAsync(uri, content);

				if (response.StatusCode == System.Net.HttpStatusCode.OK)
				{
					var ResponseContent = await response.Content.ReadAsStringAsync();
					await DisplayAlert("Issue Reported", "Your requested has been reported successfuly.", "OK");


				}

				else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
				{

					var ResponseContent = await response.Content.ReadAsStringAsync();
					// On a 404 the response body is shown as the alert message.
					await DisplayAlert("Error...", ResponseContent, "OK");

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

		private void btnPhone_Clicked(object sender, EventArgs e)
		{
			try
			{
				string number = "+925550100100";
				PhoneDialer.Open(number);
			}
			catch (Exception)
			{
				// Any exception from opening the dialer is shown as this alert.
				DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");

			}
		}
	}
}
