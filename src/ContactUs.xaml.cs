/*
 * Lets a signed-in user send a contact message to the server. On construction, the page reads a
 * user record stored as JSON in preferences and fills the name and email boxes from it. When the
 * send button is clicked, it builds a contact from that stored user plus the typed message and
 * POSTs it as JSON. It shows a spinner during the request and an alert chosen by the response
 * status.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;



namespace ZenleRo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactUs : ContentPage
	{
        /// <summary>
        /// A single instance is reused for every send; each send overwrites its fields.
        /// </summary>
        Models.Contact contact = new Models.Contact();
        /// <summary>
        /// This default instance is kept when nothing usable is stored under "User".
        /// </summary>
        Models.UserReturnviewModel user = new Models.UserReturnviewModel();

        public ContactUs ()
		{
			InitializeComponent ();
            IfUserExist();
		}


        public string GetUser(string key)
        {

            return Preferences.Get(key, "");
        }

        async void IfUserExist() {
            try
            {
                var check = GetUser("User");

                // If deserialization yields null, the default user is kept, so the assignments
                // below do not hit a null reference.
                user = JsonConvert.DeserializeObject<UserReturnviewModel>(check) ?? user;
                txtName.Text = user.FirstName;
                txtEmail.Text = user.Email;
            }
            catch (Exception  ex)
            {
                await DisplayAlert("Error:", ex.ToString(), "OK");
            }
        }

        async void SendMessage() {

            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;


                // Name, email and phone come from the stored user, not from the text boxes, so
                // only the message box's text reflects what is typed on the page.
                contact.Email = user.Email;
                contact.Name = user.FirstName;
                contact.Phonenumber = user.Phonenumber;
                contact.Message = txtMessage.Text;

                var uri = new Uri(App.BaseUrl + "/api/app/Contact");
                using var client = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(contact), Encoding.UTF8, "application/json");
                using var resp = await client.PostAsync(uri, content);


                // 200 and 400 have their own alerts; any other status shows its name.
                if (resp.StatusCode == HttpStatusCode.OK)
                {
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                    var ab = await resp.Content.ReadAsStringAsync();
                    await DisplayAlert("Message Sent", user.FirstName + " thanks for contact us.", "OK");

                }

                else if (resp.StatusCode == HttpStatusCode.BadRequest)
                {
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;

                    var ab = await resp.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", "All feilds are required.", "OK");

                }
                else
                {
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                    await DisplayAlert("Error...", resp.StatusCode.ToString(), "OK");
                }

            }

            catch (Exception)
            {
                // Any thrown exception, such as a network failure, ends here with a generic alert.
                // The spinner is hidden only after that alert is dismissed.
                await DisplayAlert("Error...", "Server Error...", "OK");
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
            }

        }


        void btnSendMsg_Clicked(System.Object sender, System.EventArgs e)
        {
            // The call is not awaited, so the handler returns while the request is still running.
            SendMessage();
        }
    }
}
