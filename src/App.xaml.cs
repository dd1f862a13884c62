using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZenleRo
{
    public partial class App : Application
    {
        /// <summary>
        /// Scheme and host of the backend; every call adds its own path to it.
        /// </summary>
        public static string BaseUrl = "https://demo.caltaro.example";

        public App()
        {
            InitializeComponent();
            // A stored "User" means sign-up is done; both pages hide the bar and push onto this
            // NavigationPage.
            if (string.IsNullOrEmpty(Preferences.Get("User", "")))
            {
                MainPage = new NavigationPage(new SignUp());
            }
            else
            {
                MainPage = new NavigationPage(new MainNavigationPage());
            }
        }
    }
}
