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
        public string OTP;
        public string PhoneNumber;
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
                string OTPEntered = lbl1.Text + lbl2.Text + lbl3.Text + lbl4.Text + lbl5.Text + lbl6.Text;
                if(OTP == OTPEntered)
                {
                    OneSignal.Current.IdsAvailable(
                   (playerID, pushToken) =>
                   {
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

                    HttpContent content = new StringContent(JsonConvert.SerializeObject(mydata), Encoding.UTF8, "application/json");
                    using var result = await client.PostAsync(RestUrl, content);
                    if (result.StatusCode == HttpStatusCode.Created)
                    {
                        var response = await result.Content.ReadAsStringAsync();
                        var user = JsonConvert.DeserializeObject<UserReturnviewModel>(response);
                        await DisplayAlert("Welcome to Caltaro", "Thanks for choosing us to serve you the best.", "OK");
                        activity.IsEnabled = false;
                        activity.IsVisible = false;
                        activity.IsRunning = false;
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
                await DisplayAlert("Error...!", ex.Message, "OK");
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
            }
        }

        void lbl1_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (lbl1.Text.Length == 1)
            {
                lbl2.Focus();
            }
        }

        void lbl2_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (lbl2.Text.Length == 1)
            {
                lbl3.Focus();
            }
        }

        void lbl3_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (lbl3.Text.Length == 1)
            {
                lbl4.Focus();
            }
        }

        void lbl4_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (lbl4.Text.Length == 1)
            {
                lbl5.Focus();
            }
        }

        void lbl5_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (lbl5.Text.Length == 1)
            {
                lbl6.Focus();
            }
        }

        void lbl6_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (lbl6.Text.Length == 1)
            {
                btnVerify.Focus();
            }
        }
    }
}
