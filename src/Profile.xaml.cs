/*
 * Collects a user's first name, last name, email and address, posts them to the backend as JSON,
 * and caches the server's JSON reply in Xamarin.Essentials Preferences under the key "User". Built
 * with a model, the page edits that model. Built without one, it labels the button "Update" and
 * fills the entries from the cached reply. The click handler picks the path from the button text:
 * the registration step posts to RegisterUserSecondStep and expects 201 Created, while the update
 * path validates the entries first, then posts to UpdateUserProfile and expects 200 OK. Both paths
 * write the entries into the shared ReturnviewModel field before serializing it, and both push
 * MainNavigationPage on success.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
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
    public partial class Profile : ContentPage
    {
        /// <summary>
        /// Replaced by either constructor, so the save paths write into the model that came in or
        /// was loaded; this blank one stays only when nothing was stored.
        /// </summary>
        public UserReturnviewModel ReturnviewModel = new UserReturnviewModel();
        /// <summary>
        /// Leaves the button text as the XAML sets it, so the click handler routes by that text.
        /// The passed object becomes the field itself, so saves change the caller's instance, and
        /// any properties not bound to entries are posted unchanged.
        /// </summary>
        public Profile(UserReturnviewModel userReturnviewModel)
        {
            InitializeComponent();
            ReturnviewModel = userReturnviewModel;
        }
       
        /// <summary>
        /// Used for a user already cached on the device; the update path then posts the loaded
        /// model, so properties not shown in entries survive.
        /// </summary>
        public Profile()
        {
            InitializeComponent();
            // Must be set before any click, because btnSaveProfile_Clicked compares this exact
            // string to choose UpdateProfile.
            btnSendMsg.Text = "Update";
            // Called without awaiting; since the try body contains no await, the entries are
            // filled before the constructor returns unless it throws.
            IfUserExist();
        }
        public string GetUser(string key)
        {
            // Returns an empty string when the key was never set, rather than null.
            return Preferences.Get(key, "");
        }
        private async void IfUserExist()
        {
            try
            {
                // Reads the raw JSON that SaveProfile or UpdateProfile stored under the same
                // "User" key.
                string value = GetUser("User");
                // If nothing was stored under "User", no object comes back and the blank model is
                // kept.
                UserReturnviewModel objUserReturnviewModel = JsonConvert.DeserializeObject<UserReturnviewModel>(value) ?? ReturnviewModel;
                ReturnviewModel = objUserReturnviewModel;
                // Copies only the four edited fields into the entries; other properties stay in
                // ReturnviewModel for the next post.
                txtFName.Text = objUserReturnviewModel.FirstName;
                txtLName.Text = objUserReturnviewModel.LastName;
                txtEmail.Text = objUserReturnviewModel.Email;
                txtAddress.Text = objUserReturnviewModel.Address;
            }
            catch (Exception ex)
            {
                // Shows the full exception text, including its stack trace, rather than only the
                // message.
                await DisplayAlert("Error:", ex.ToString(), "OK");
            }

        }
        /// <summary>
        /// Overwrites any earlier value for the key; the save paths use it to replace the cached
        /// user wholesale.
        /// </summary>
        public void AddValue(string key, string value)
        {
            Preferences.Set(key, value);
        }
        /// <summary>
        /// Both constructors route the button here: "Save" (a new user from sign-up) finishes the
        /// registration, "Update" (the stored user) updates the profile.
        /// </summary>
        public void btnSaveProfile_Clicked(object sender,EventArgs e)
        {
            // The comparison is exact and case-sensitive, so any other text, including null, goes
            // to SaveProfile.
            if (btnSendMsg.Text == "Update")
                UpdateProfile();
            else
                SaveProfile();
        }
        private async void SaveProfile()
        {
            try
            {
                // The indicator is switched off on every failure branch but left running after
                // successful navigation.
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;
                // Copies all four entries, including Email, without the checks UpdateProfile
                // applies.
                ReturnviewModel.FirstName = txtFName.Text;
                ReturnviewModel.LastName = txtLName.Text;
                ReturnviewModel.Email = txtEmail.Text;
                ReturnviewModel.Address = txtAddress.Text;

                // App.BaseUrl is concatenated directly, so it must not end with a slash to avoid a
                // double slash.
                var url = new Uri(App.BaseUrl + "/api/users/RegisterUserSecondStep");
                using HttpClient client = new HttpClient();
                HttpContent content = new StringContent(JsonConvert.SerializeObject(ReturnviewModel), Encoding.UTF8, "application/json");

                using HttpResponseMessage result = await client.PostAsync(url, content);
                // Only 201 counts as success; a 200 reply falls to the generic error branch.
                if (result.StatusCode == HttpStatusCode.Created)
                {
                    string resultContent = await result.Content.ReadAsStringAsync();
                    UserReturnviewModel objUserReturnviewModel = JsonConvert.DeserializeObject<UserReturnviewModel>(resultContent);
                    // Stores the raw response body, not the request model, so the cache holds
                    // whatever shape the server returned.
                    AddValue("User", resultContent);
                    await Navigation.PushAsync(new MainNavigationPage());
                }
                else if (result.StatusCode == HttpStatusCode.BadRequest)
                {
                    // The server's body text is shown as the message, for example a validation
                    // error.
                    string resultContent = await result.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", resultContent, "OK");
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
                else
                {
                    // Covers every status other than 201 and 400, not only server errors.
                    await DisplayAlert("Error...!", "Internel Server Error...", "OK");
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                // Catches network failures and invalid URIs, showing only the exception message.
                await DisplayAlert("Error...!", ex.Message, "OK");
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
            }
        }

        /// <summary>
        /// Rejects names that contain digits, requires first name, last name and address to be
        /// non-null, then posts; Email is sent only if its entry is non-null.
        /// </summary>
        private async void UpdateProfile()
        {
            try
            {
                var firstName = txtFName.Text;
                // A null first-name entry throws here and lands in the outer catch, which shows
                // the generic server-error alert.
                var containsNumFName = firstName.Any(char.IsDigit);

                var lastName = txtLName.Text;
                // Null-guarded, so a null last name passes this check and is rejected by the null
                // checks below.
                var containsNumLName = lastName != null && lastName.Any(char.IsDigit);

                // char.IsDigit accepts any Unicode decimal digit; "Ann2" in either name goes to
                // the numeric warning.
                if (!containsNumFName && !containsNumLName)
                {
                    // With Email null and the other three set, e.g. "Ann", "Lee", "Main St", this
                    // branch posts without touching ReturnviewModel.Email, so the loaded or passed
                    // address is kept. Empty strings are not null and pass.
                    if (txtEmail.Text==null && txtFName.Text!=null && txtLName.Text!=null && txtAddress.Text!= null)
                    {
                        try
                        {
                            activity.IsEnabled = true;
                            activity.IsVisible = true;
                            activity.IsRunning = true;
                            ReturnviewModel.FirstName = txtFName.Text;
                            ReturnviewModel.LastName = txtLName.Text;
                            ReturnviewModel.Address = txtAddress.Text;

                                var url = new Uri(App.BaseUrl + "/api/users/UpdateUserProfile");
                                using HttpClient client = new HttpClient();
                                HttpContent content = new StringContent(JsonConvert.SerializeObject(ReturnviewModel), Encoding.UTF8, "application/json");

                                using HttpResponseMessage result = await client.PostAsync(url, content);
                                // Only 200 counts as success here, unlike the 201 that SaveProfile
                                // expects.
                                if (result.StatusCode == HttpStatusCode.OK)
                                {
                                    string resultContent = await result.Content.ReadAsStringAsync();
                                    UserReturnviewModel objUserReturnviewModel = JsonConvert.DeserializeObject<UserReturnviewModel>(resultContent);

                                    // Replaces the cached user so IfUserExist shows the updated
                                    // values next time.
                                    AddValue("User", resultContent);
                                    // The greeting uses the first name from the server's reply,
                                    // not from the entry.
                                    await DisplayAlert("Profile Updated", objUserReturnviewModel.FirstName + "'s info updated.", "OK");
                                    await Navigation.PushAsync(new MainNavigationPage());
                                }
                                else if (result.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    string resultContent = await result.Content.ReadAsStringAsync();
                                    await DisplayAlert("Error...", resultContent, "OK");
                                    activity.IsEnabled = false;
                                    activity.IsVisible = false;
                                    activity.IsRunning = false;
                                }
                                else if (result.StatusCode == HttpStatusCode.NotFound)
                                {
                                    // Not found is handled separately but shows the body exactly
                                    // like the bad request branch.
                                    string resultContent = await result.Content.ReadAsStringAsync();
                                    await DisplayAlert("Error...", resultContent, "OK");
                                    activity.IsEnabled = false;
                                    activity.IsVisible = false;
                                    activity.IsRunning = false;
                                }
                                else
                                {
                                    // Shows the status enum name, e.g. "InternalServerError".
                                    await DisplayAlert("Error...", result.StatusCode.ToString(), "OK");
                                    activity.IsEnabled = false;
                                    activity.IsVisible = false;
                                    activity.IsRunning = false;
                                }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Error...!", ex.Message, "OK");
                            activity.IsEnabled = false;
                            activity.IsVisible = false;
                            activity.IsRunning = false;
                            // Ends the method after the alert; nothing follows the branch anyway.
                            return;
                        }
                    }
                    else if (txtFName.Text != null && txtLName.Text != null && txtAddress.Text != null)
                    {
                        // Reached when Email is non-null, or when Email is null and a required
                        // field is also null, in which case the checks fail and the warning branch
                        // runs.
                        try
                        {
                            activity.IsEnabled = true;
                            activity.IsVisible = true;
                            activity.IsRunning = true;
                            ReturnviewModel.FirstName = txtFName.Text;
                            ReturnviewModel.LastName = txtLName.Text;
                            // Unlike the first branch, this overwrites the model's Email, even
                            // with an empty string.
                            ReturnviewModel.Email = txtEmail.Text;
                            ReturnviewModel.Address = txtAddress.Text;

                                var url = new Uri(App.BaseUrl + "/api/users/UpdateUserProfile");
                                using HttpClient client = new HttpClient();
                                HttpContent content = new StringContent(JsonConvert.SerializeObject(ReturnviewModel), Encoding.UTF8, "application/json");

                                using HttpResponseMessage result = await client.PostAsync(url, content);
                                if (result.StatusCode == HttpStatusCode.OK)
                                {
                                    string resultContent = await result.Content.ReadAsStringAsync();
                                    UserReturnviewModel objUserReturnviewModel = JsonConvert.DeserializeObject<UserReturnviewModel>(resultContent);

                                    AddValue("User", resultContent);
                                    await DisplayAlert("Profile Updated", objUserReturnviewModel.FirstName + "'s info updated.", "OK");
                                    await Navigation.PushAsync(new MainNavigationPage());
                                }
                                else if (result.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    string resultContent = await result.Content.ReadAsStringAsync();
                                    await DisplayAlert("Error...", resultContent, "OK");
                                    activity.IsEnabled = false;
                                    activity.IsVisible = false;
                                    activity.IsRunning = false;
                                }
                                else if (result.StatusCode == HttpStatusCode.NotFound)
                                {
                                    string resultContent = await result.Content.ReadAsStringAsync();
                                    await DisplayAlert("Error...", resultContent, "OK");
                                    activity.IsEnabled = false;
                                    activity.IsVisible = false;
                                    activity.IsRunning = false;
                                }
                                else
                                {
                                    await DisplayAlert("Error...", result.StatusCode.ToString(), "OK");
                                    activity.IsEnabled = false;
                                    activity.IsVisible = false;
                                    activity.IsRunning = false;
                                }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Error...!", ex.Message, "OK");
                            activity.IsEnabled = false;
                            activity.IsVisible = false;
                            activity.IsRunning = false;
                            return;
                        }
                    }
                    else
                    {
                        // Reached when the first name, the last name or the address entry is null.
                        await DisplayAlert("Warning", "First Name ,Last Name and Address is compulsory.", "OK");
                        // Resets an indicator that was never started on this path, which is
                        // harmless.
                        activity.IsEnabled = false;
                        activity.IsVisible = false;
                        activity.IsRunning = false;
                        return;
                    }

                }
                else
                {
                    // Shown when either name contains a digit; no request is sent and the model is
                    // left unchanged.
                    await DisplayAlert("Warning", "First Name and Last Name should not contain any numeric value", "OK");
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
            }
            catch (Exception)
            {
                // Catches exceptions from validation, such as the null first name, and reports
                // them as a server error, hiding the real message.
                await DisplayAlert("Error", "Internal server error, please try again.", "OK");
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
            }
        }
    }
}
