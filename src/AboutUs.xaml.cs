/*
 * Fetches company branding from the server when the page is built and shows its splash image and
 * tagline, with an alert if the request or parsing fails.
 */
using System;
using System.Net.Http;
using ZenleRo.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUs : ContentPage
    {
        public AboutUs()
        {
            InitializeComponent();
            // Not awaited, so the page shows at once and the image and tagline appear later, once
            // the request finishes.
            GetImage();
        }
        private async void GetImage()
        {
            try
            {
                Uri uri = new Uri(App.BaseUrl + "/api/app/getAppIcons");
                using HttpClient client = new HttpClient();
                using HttpResponseMessage response = await client.GetAsync(uri);
                // Any other status leaves the logo and tagline unchanged, with no alert.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string content =  await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<Company>(content);
                    ImgLogo.Source = result.SplashImage;
                    txtTagLine.Text = result.Tagline;

                }
            }
            catch (Exception)
            {
                // Network errors, bad JSON and a null result all lead here.
                await DisplayAlert("Error", "Internal Server Eror. ","OK");
            }
        }
    }
}
