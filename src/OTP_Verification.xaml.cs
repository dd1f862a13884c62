/*
 * Checks a code typed into six single-character boxes against the code given to the constructor
 * and, when they match, registers the phone number with the server. The constructor stores the
 * expected code and phone number and shows the number. The verify handler turns on the activity
 * indicator and builds the typed code. It then posts the phone number, push player id and code as
 * JSON, and branches on the response status. Every branch, including the catch, turns the
 * indicator off again. The six TextChanged handlers move focus forward one box at a time so the
 * code can be typed without tapping each box.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using System.Net.Http;
using Newtonsoft.Json;
using ZenleRo.Models;
using System.Net;
using Xamarin.Forms.Xaml;
using Com.OneSignal;
using Com.OneSignal.Abstractions;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTP_Verification : ContentPage
    {
        /// <summary>
        /// Expected code, compared by plain string equality with the six boxes joined in order.
        /// </summary>
        public string OTP;
        public string PhoneNumber;
        /// <summary>
        /// Starts empty and is only set from the OneSignal callback. The request sends whatever
        /// value the field holds when the view model is built.
        /// </summary>
        string PlayerId = "";
        public OTP_Verification(string _OTP,string phone)
        {
            InitializeComponent();
            OTP = _OTP;
            PhoneNumber = phone;
            txtMobileNumber.Text = PhoneNumber;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        async void btnVerify_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;
                // Concatenating a null Text adds nothing, so boxes "1", "2", "3", "4", "5" and an
                // untouched sixth give "12345".
                string OTPEntered = txtDigit1.Text + txtDigit2.Text + txtDigit3.Text + txtDigit4.Text + txtDigit5.Text + txtDigit6.Text;
                if(OTP == OTPEntered)
                {
                    OneSignal.Current.IdsAvailable(
                   (playerID, pushToken) =>
                   {
                       // Writes the shared field rather than a local, so the id is read later when
                       // the request body is built.
                       PlayerId = playerID;
                   });

                    using var client = new HttpClient();

                    Uri RestUrl = new Uri(App.BaseUrl + "/api/users/RegisterUserFirstStep");

                    var mydata = new FirstRegisterViewModel()
                    {
                        PhoneNumber = PhoneNumber,
                        TokenId = PlayerId,
                        OTP = OTPEntered
                    };

                    // Serializes the view model to a UTF-8 JSON body for the POST.
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(mydata), Encoding.UTF8, "application/json");
                    using var result = await client.PostAsync(RestUrl, content);
                    // Only 201 Created counts as success. A 400 shows the raw response body as the
                    // message, and any other status gets a generic error.
                    if (result.StatusCode == HttpStatusCode.Created)
                    {
                        var response = await result.Content.ReadAsStringAsync();
                        var user = JsonConvert.DeserializeObject<UserReturnviewModel>(response);
                        await DisplayAlert("Welcome to Caltaro", "Thanks for choosing us to serve you the best.", "OK");
                        activity.IsEnabled = false;
                        activity.IsVisible = false;
                        activity.IsRunning = false;
                        // PushAsync keeps this page on the navigation stack beneath the profile
                        // page.
                        await Navigation.PushAsync(new Profile(user));
                    }
                    else if (result.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var response = await result.Content.ReadAsStringAsync();
                        await DisplayAlert("Error...", response, "OK");
                        activity.IsEnabled = false;
                        activity.IsVisible = false;
                        activity.IsRunning = false;
                    }
                    else
                    {
                        await DisplayAlert("Error...!!!", "Internal server error,please try again", "OK");
                        activity.IsEnabled = false;
                        activity.IsVisible = false;
                        activity.IsRunning = false;
                    }
                }
                else
                {
                    await DisplayAlert("Error...", "OTP didn't match.", "OK");
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
            }catch(Exception ex)
            {
                // Catches network, JSON and other failures from the try block and shows only the
                // exception message.
                await DisplayAlert("Error...!", ex.Message, "OK");
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
            }
        }

        void txtDigit1_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Focus moves only when a character is entered. Clearing a box leaves focus where it
            // is.
            if (txtDigit1.Text.Length == 1)
            {
                txtDigit2.Focus();
            }
        }

        void txtDigit2_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (txtDigit2.Text.Length == 1)
            {
                txtDigit3.Focus();
            }
        }

        void txtDigit3_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (txtDigit3.Text.Length == 1)
            {
                txtDigit4.Focus();
            }
        }

        void txtDigit4_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (txtDigit4.Text.Length == 1)
            {
                txtDigit5.Focus();
            }
        }

        void txtDigit5_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (txtDigit5.Text.Length == 1)
            {
                txtDigit6.Focus();
            }
        }

        void txtDigit6_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (txtDigit6.Text.Length == 1)
            {
                // The last box hands focus to the verify button but does not press it.
                btnVerify.Focus();
            }
        }
    }
}
