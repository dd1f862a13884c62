/*
 * Builds the app's side-menu page. The constructor starts a background fetch of branding data,
 * fills the menu with fixed option names and shows Home as the detail page. Tapping an option
 * matches its name to a page. Most options push that page onto this page's navigation stack, while
 * Home replaces the detail page, and every matched option closes the menu. The branding fetch
 * fills the logo, company name and tagline when the server answers with 200, or shows an alert if
 * anything throws.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using ZenleRo.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainNavigationPage
        : MasterDetailPage
    {
        /// <summary>
        /// Each OptionName added here must match a case in navigationList_ItemTapped exactly, or
        /// tapping it does nothing.
        /// </summary>
        public List<MenuItems> menu;
        public MainNavigationPage()
        {
            // Hides the bar of any outer NavigationPage for this page only; the detail pages get
            // their own NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // GetImage is async void, so the constructor does not wait for it. It must run after
            // InitializeComponent because it writes to ImgLogo and the labels created there.
            GetImage();
            menu = new List<MenuItems>();
            menu.Add(new MenuItems()
            {
                OptionName = "Home",
            });
            menu.Add(new MenuItems()
            {
                OptionName = "Services",
            });
            menu.Add(new MenuItems()
            {
                OptionName = "Quotations",
            });
            menu.Add(new MenuItems()
            {
                OptionName = "E-Store",
            });
            menu.Add(new MenuItems()
            {
                OptionName = "My Purchases",
            });
            menu.Add(new MenuItems()
            {
                OptionName = "Profile",
            });
            menu.Add(new MenuItems()
            {
                OptionName = "Feedback",
            });
            menu.Add(new MenuItems()
            {
                OptionName = "About Us",
            });

            menu.Add(new MenuItems()
            {
                OptionName = "Terms & Conditions",
            });

            menu.Add(new MenuItems()
            {
                OptionName = "Remove Account",
            });
            // Assigned once the list is complete; later changes to a List do not refresh the view.
            navigationList.ItemsSource = menu;
            Detail = new NavigationPage(new Home());

        }
        void navigationList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // If the tapped item is not a MenuItems, the cast yields null and the resulting
                // exception is caught below, so nothing happens.
                switch ((e.Item as MenuItems).OptionName)
                {
                    case "Profile":
                        // PushAsync is not awaited, so the menu closes while the push is still
                        // running.
                        Navigation.PushAsync(new Profile());
                        IsPresented = false;
                        break;
                    case "About Us":
                        Navigation.PushAsync(new AboutUs());
                        IsPresented = false;
                        break;
                    case "Feedback":
                        Navigation.PushAsync(new ContactUs());
                        IsPresented = false;
                        break;
                    case "Services":
                        Navigation.PushAsync(new Services());
                        IsPresented = false;
                        break;
                    case "Quotations":
                        Navigation.PushAsync(new Qoutations());
                        IsPresented = false;
                        break;
                    case "E-Store":
                        Navigation.PushAsync(new EStore());
                        IsPresented = false;
                        break;
                    case "My Purchases":
                        Navigation.PushAsync(new MyPurchases());
                        IsPresented = false;
                        break;
                    case "Terms & Conditions":
                        Navigation.PushAsync(new Terms_Conditions());
                        IsPresented = false;
                        break;
                    case "Remove Account":
                        Navigation.PushAsync(new RemoveAccount());
                        IsPresented = false;
                        break;
                    case "Home":
                        // A new NavigationPage replaces the detail, so any pages stacked inside
                        // the old detail are dropped.
                        Detail = new NavigationPage(new Home());
                        IsPresented = false;
                        break;
                }
            }
            catch (Exception)
            {

            }
        }
        async void GetImage()
        {
            try
            {
                Uri uri = new Uri(App.BaseUrl + "/api/app/getAppIcons");
                using HttpClient client = new HttpClient();
                using HttpResponseMessage response = await client.GetAsync(uri);
                // Any status other than 200 leaves the XAML defaults in place without an alert.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    var data = JsonConvert.DeserializeObject<Company>(responseString);
                    ImgLogo.Source = data.SplashImage;
                    lblCompanyName.Text = data.Name;
                    lblTagline.Text = data.Tagline;
                }
            }
            catch (Exception)
            {
                // Any exception shows this same connectivity message, including a bad URI or a
                // JSON parse error.
                await DisplayAlert("Error", "Check your internet connection.", "OK");
            }
        }
    }
}
