/*
 * Content page compiled from XAML whose constructor loads its markup, with a public field holding
 * a menu list.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainNavigationPageMaster : ContentPage
    {
        public List<MenuItems> menu;

        public MainNavigationPageMaster()
        {
            InitializeComponent();
        }
    }
}
