/*
 * Sign-up's first page, shown without a navigation bar. Its one handler checks the number, runs
 * the SendOTP call behind the activity spinner, and then either pushes OTP_Verification or shows
 * an alert with the reply body or the exception message.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUp : ContentPage
    {
        public SignUp()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Makes a 6-digit code, has the backend text it to the number, then opens OTP_Verification
        /// with that code to compare against what the user types.
        /// </summary>
        private async void btnSendCode_Clicked(object sender, EventArgs e)
        {
            // Only null or empty text stops here; a number made of spaces still goes to the
            // backend.
            if (string.IsNullOrEmpty(txtPhoneNumber.Text))
            {
                await DisplayAlert("Warning", "Please enter your phone number.", "OK");
                return;
            }
            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;
                string phone = txtPhoneNumber.Text;
                // Next's upper bound is exclusive, so codes run from 0 to 999999; D6 left-pads, so
                // 4217 becomes 004217.
                string code = new Random().Next(0, 1000000).ToString("D6");

                var uri = new Uri(App.BaseUrl + "/api/users/SendOTP");
                using var client = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(new { PhoneNumber = phone, OTP = code }), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(uri, content);
                // The spinner is hidden before branching, so it is already off both when the next
                // page is pushed and when an alert shows.
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    await Navigation.PushAsync(new OTP_Verification(code, phone));
                }
                else
                {
                    // Shows the reply body as text, not the status code.
                    await DisplayAlert("Error...", await response.Content.ReadAsStringAsync(), "OK");
                }
            }
            catch (Exception ex)
            {
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }
    }
}
