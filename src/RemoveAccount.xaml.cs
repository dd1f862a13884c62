/*
 * Shows a page where the signed-in user confirms account removal by typing their phone number. The
 * constructor starts the activity indicator and fires GetImage, which loads the logo from the
 * server and then hides the indicator. Tapping the remove button runs DeleteAccount. It reads the
 * stored user from preferences, compares its phone number with the entry, and posts the user to
 * the server; on success it clears the stored user and pushes the sign-up page.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoveAccount : ContentPage
    {
        public RemoveAccount()
        {
            InitializeComponent();
            // The indicator stays visible until GetImage finishes, whether or not the request
            // succeeds.
            activity.IsRunning = true;
            activity.IsVisible = true;
            activity.IsEnabled = true;
            // Not awaited, so the constructor returns while the request is still in flight.
            GetImage();
        }

        private async void GetImage()
        {
            try
            {
                string ApiUrl = App.BaseUrl + "/api/app/getAppIcons";
                using HttpClient client = new HttpClient();
                using HttpResponseMessage response = await client.GetAsync(new Uri(ApiUrl));
                // Any status other than 200 leaves the logo unset and shows no alert.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var Content = await response.Content.ReadAsStringAsync();
                    Company CompanyDetail = JsonConvert.DeserializeObject<Company>(Content);
                    ImgLogo.Source = CompanyDetail.SplashImage;

                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            // Reached after success, a non-OK status and the catch block alike, so the indicator
            // is cleared in each of those cases.
            activity.IsRunning = false;
            activity.IsVisible = false;
            activity.IsEnabled = false;
        }
        public string GetUser()
        {
            // Returns the stored user as a JSON string. When no user is stored, the fallback value
            // is returned as is, and DeleteAccount parses whatever comes back; a parse failure
            // lands in its catch block.
            return Preferences.Get("User", "key");
        }
        private async void DeleteAccount()
        {
            try
            {
                activity.IsRunning = true;
                activity.IsVisible = true;
                activity.IsEnabled = true;
                UserReturnviewModel user = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser());
                // The check is an exact string comparison against the locally stored number, and
                // the server is contacted only when the two are equal.
                if (user.Phonenumber == txtPhoneNumber.Text)
                {
                    string ApiUrl = App.BaseUrl + "/api/users/RemoveAccount";
                    using HttpClient client = new HttpClient();
                    // The request body is the whole stored user object, not the typed phone
                    // number.
                    HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(user), System.Text.Encoding.UTF8, "application/json");
                    using HttpResponseMessage response = await client.PostAsync(new Uri(ApiUrl),httpContent);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Removing the preference before navigating means a later GetUser call no
                        // longer finds this user.
                        Preferences.Remove("User");
                        await DisplayAlert("Account Removed", "Your account has been removed", "OK");
                        activity.IsRunning = false;
                        activity.IsVisible = false;
                        activity.IsEnabled = false;
                        await Navigation.PushAsync(new SignUp());
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        // A 404 from the server shows the same message as the local mismatch
                        // branch.
                        await DisplayAlert("Error", "Phone number is not matched with your associated account.", "OK");
                        activity.IsRunning = false;
                        activity.IsVisible = false;
                        activity.IsEnabled = false;
                        return;
                    }
                    else
                    {
                        activity.IsRunning = false;
                        activity.IsVisible = false;
                        activity.IsEnabled = false;
                        // Other statuses show only the enum name, for example
                        // "InternalServerError" for a 500.
                        await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                    }
                }
                else
                {
                    activity.IsRunning = false;
                    activity.IsVisible = false;
                    activity.IsEnabled = false;
                    await DisplayAlert("Error", "Phone number is not matched with your associated account.", "OK");
                }
            }
            catch (Exception ex)
            {
                activity.IsRunning = false;
                activity.IsVisible = false;
                activity.IsEnabled = false;
                // ex.ToString() shows the full exception text including the stack trace, whereas
                // GetImage shows only the message.
                await DisplayAlert("Error...", ex.ToString(), "OK");
            }
            
        }

        private void btnDeleteAccount_Clicked(object sender, EventArgs e)
        {

        }

        private void btnDelete_Clicked(object sender, EventArgs e)
        {

        }

        private void btnRemoveAccount_Clicked(object sender, EventArgs e)
        {
            // Not awaited; DeleteAccount handles its own errors and the indicator state.
            DeleteAccount();
        }
    }
}
