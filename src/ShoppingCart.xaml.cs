/*
 * Shows a cart of purchased products handed in by the caller, keeps a count label and a net-total
 * label in step with that list, and lets the user remove items, edit one item's quantity in a
 * popup, or post the whole order to the server. Editing starts in btnEditList_Clicked, which
 * stores the tapped item in CurrentProduct and fills the popup. The plus and minus handlers then
 * recompute the popup's quantity and line total from that item's price.
 * btnAddSingleProduct_Clicked replaces the item with one built from the popup's labels, and
 * checkout reads the user id from preferences and the total from the label text.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingCart : ContentPage
    {
        /// <summary>
        /// Item currently open in the quantity popup. It is set only by btnEditList_Clicked and
        /// read by the popup handlers, so those handlers assume an edit has been opened first.
        /// </summary>
        PurchasedProductModel CurrentProduct;
        List<PurchasedProductModel> _ListProductModels = new List<PurchasedProductModel>();
        List<PurchasedProductModel> ProductCartList = new List<PurchasedProductModel>();
        public ShoppingCart(List<PurchasedProductModel> ListProductModels)
        {
            InitializeComponent();
            // The caller's list is kept by reference, so removals and edits here also change the
            // list the caller passed in.
            _ListProductModels = ListProductModels;
            lblCount.Text = _ListProductModels.Count.ToString();
            lblTotalNetAmount.Text = _ListProductModels.Sum(s => s.SubTotal).ToString();
            CartlistView.ItemsSource = _ListProductModels;
        }

        private void btnRemoveProduct_Clicked(object sender, EventArgs e)
        {
            // This local shadows the CurrentProduct field, so removing an item leaves the popup's
            // stored item untouched.
            var CurrentProduct = (sender as Button).CommandParameter as PurchasedProductModel;
            _ListProductModels.Remove(CurrentProduct);
            lblCount.Text = "";
            lblTotalNetAmount.Text = "";
            lblCount.Text = _ListProductModels.Count.ToString();
            lblTotalNetAmount.Text = _ListProductModels.Sum(s => s.SubTotal).ToString();
            // List<T> raises no change notifications, so clearing and resetting ItemsSource makes
            // the ListView re-read the changed list.
            CartlistView.ItemsSource = null;
            CartlistView.ItemsSource = _ListProductModels;
        }

        private void btnIncreaseProduct_Clicked(object sender, EventArgs e)
        {

        }

        private void btnReduceProduct_Clicked(object sender, EventArgs e)
        {

        }

        private void btnAddSingleProduct_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The old entry is removed and the rebuilt one is appended, so an edited item
                // moves to the end of the cart.
                _ListProductModels.Remove(this.CurrentProduct);
                var model = new PurchasedProductModel
                {
                    ProductId = this.CurrentProduct.ProductId,
                    Price = this.CurrentProduct.Price,
                    Image = this.CurrentProduct.Image,
                    ProductQuantity = Convert.ToInt32(lblQuantity.Text),
                    SubTotal = Convert.ToDouble(lblSingleTotalAmount.Text)

                };
                _ListProductModels.Add(model);
                CartlistView.ItemsSource = null;
                CartlistView.ItemsSource = _ListProductModels;
                lblTotalNetAmount.Text = _ListProductModels.Sum(s => s.SubTotal).ToString();
                lblCount.Text = _ListProductModels.Count.ToString();
                popupQuantityView.IsVisible = false;

            }
            catch (Exception)
            {
                throw;
            }
        }

        private void btnFinalIncreaseQty_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The quantity is parsed from the label and the line total is recomputed from
                // scratch. For example, 2 at price 15 becomes 3 with a total of 45.
                var quantity = Convert.ToDouble(lblQuantity.Text);
                var rate = CurrentProduct.Price;
                quantity++;
                lblQuantity.Text = quantity.ToString();
                var total = quantity * rate;
                lblSingleTotalAmount.Text = total.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void btnFinalDecreaseQuantity_Clicked(object sender, EventArgs e)
        {
            try
            {
                var quantity = Convert.ToDouble(lblQuantity.Text);
                var rate = CurrentProduct.Price;
                // Quantity never drops below 1. At 1 the label stays 1 and the total stays equal
                // to the price.
                if (quantity > 1)
                    quantity--;
                lblQuantity.Text = quantity.ToString();
                var total = quantity * rate;
                lblSingleTotalAmount.Text = total.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void btnCloseDialogue_Clicked(object sender, EventArgs e)
        {
            try
            {
                popupQuantityView.IsVisible = false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public string GetUser(string key)
        {
            return Preferences.Get(key, "");
        }

        private string GetUserID()
        {
            // The "User" preference is expected to hold the JSON of a UserReturnviewModel. GetUser
            // falls back to an empty string when no value is stored.
            return JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User")).Id;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                var CreatePurchase = new CreatePurchaseModel()
                {
                    UserId = GetUserID(),
                    TotalAmount = Convert.ToDouble(lblTotalNetAmount.Text),
                    PurchasedItems = _ListProductModels
                };
                Uri uri = new Uri(App.BaseUrl + "/api/app/CreatePurchase");
                using HttpClient client = new HttpClient();
                var values = JsonConvert.SerializeObject(CreatePurchase);
                HttpContent content = new StringContent(values, Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await client.PostAsync(uri, content);


                // Only 200 and 404 produce an alert. Any other status code ends the handler with
                // no message shown.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var ObjectResult = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Order Placed", "Thank you for shopping at Caltaro", "OK");
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var ObjectResult = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Error", "There is an error while placing order.", "OK");
                }

            }
            catch (Exception ex)
            {
                // Any failure while building or sending the order, such as a parse or network
                // error, is shown as an alert with the exception message.
                await DisplayAlert("Error...!", ex.Message, "OK");

            }

        }

        private void btnEditList_Clicked(object sender, EventArgs e)
        {
            try
            {
                CurrentProduct = (sender as Button).CommandParameter as PurchasedProductModel;
                popupQuantityView.IsVisible = true;
                lblSingleRate.Text = CurrentProduct.Price.ToString();
                lblQuantity.Text = CurrentProduct.ProductQuantity.ToString();
                // The popup's starting line total is price times the stored quantity, for example
                // 12.5 × 2 = 25.
                lblSingleTotalAmount.Text = (CurrentProduct.Price * CurrentProduct.ProductQuantity).ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
