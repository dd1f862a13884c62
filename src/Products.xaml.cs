/*
 * Loads products from the app's web API and lets the user build a cart through a quantity popup.
 * The constructor used decides the source: one service's products or all products, fetched in the
 * background into ProductlistView. Tapping add-to-cart stores the row's product in CurrentProduct
 * and opens the popup. The plus and minus handlers rewrite the quantity and subtotal labels from
 * that product's price. Confirming turns those labels into a PurchasedProductModel appended to
 * ProductCartList, which the view-cart button hands to ShoppingCart.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Products : ContentPage
    {
        /// <summary>
        /// Service whose Id filters the product query and whose Name becomes the page title; it
        /// stays null when the parameterless constructor is used.
        /// </summary>
        private Models.Services services;
        /// <summary>
        /// Product whose popup is open; the quantity and add handlers read it, so it must be set by
        /// btnAddToCart_Clicked first.
        /// </summary>
        private Product CurrentProduct;
        List<Product> productList = new List<Product>();
        /// <summary>
        /// Cart entries built on this page; adding the same product twice yields two separate
        /// entries.
        /// </summary>
        List<PurchasedProductModel> ProductCartList = new List<PurchasedProductModel>();
        public Products(Models.Services _service)
        {
            InitializeComponent();
            services = _service;
            this.Title = _service.Name;
            // Runs as async void, so the constructor returns before the list is loaded, and
            // failures appear only as alerts.
            GetProductsByService();
        }
        public Products()
        {
            InitializeComponent();
            GetAllProducts();
            this.Title = "E Store";
        }
        private async void GetProductsByService()
        {
            try
            {
                int Id = services.Id;
                // With Id 5 the request is BaseUrl + "/api/app/getproductsbyservice/?ServiceId=5".
                var uri = new Uri(App.BaseUrl + "/api/app/getproductsbyservice/?ServiceId=" + Id);
                using HttpClient httpClient = new HttpClient();
                using HttpResponseMessage httpResponseMessage = await httpClient.GetAsync(uri);
                // Only a 200 response fills the list. A 404 shows the response body, any other
                // status shows its enum name, and exceptions show their message.
                if (httpResponseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string response;
                    response = await httpResponseMessage.Content.ReadAsStringAsync();
                    productList = JsonConvert.DeserializeObject<List<Product>>(response);
                    ProductlistView.ItemsSource = productList;
                }
                else
                {
                    if (httpResponseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        string result = await httpResponseMessage.Content.ReadAsStringAsync();
                        await DisplayAlert("Error...", result, "OK");
                    }
                    else
                    {
                        await DisplayAlert("Error..!!", httpResponseMessage.StatusCode.ToString(), "OK");
                    }
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");

            }

        }
        private async void GetAllProducts()
        {
            try
            {
                // Same request and error handling as the per-service load, but without a filter.
                var uri = new Uri(App.BaseUrl + "/api/app/getproducts");
                using HttpClient httpClient = new HttpClient();
                using HttpResponseMessage httpResponseMessage = await httpClient.GetAsync(uri);
                if (httpResponseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string response;
                    response = await httpResponseMessage.Content.ReadAsStringAsync();
                    productList = JsonConvert.DeserializeObject<List<Product>>(response);
                    ProductlistView.ItemsSource = null;
                    ProductlistView.ItemsSource = productList;
                }
                else
                {
                    if (httpResponseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        string result = await httpResponseMessage.Content.ReadAsStringAsync();
                        await DisplayAlert("Error...", result, "OK");
                    }
                    else
                    {
                        await DisplayAlert("Error..!!", httpResponseMessage.StatusCode.ToString(), "OK");
                    }
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");

            }

        }

        private void btnAddToCart_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter must carry the row's Product. The popup opens at
            // quantity 1, so the subtotal starts equal to the price.
            CurrentProduct = (sender as Button).CommandParameter as Product;
            popupQuantityView.IsVisible = true;
            lblSingleRate.Text = CurrentProduct.Price.ToString();
            lblQuantity.Text = "1";
            lblSingleTotalAmount.Text = CurrentProduct.Price.ToString();
        }

        private async void BtnViewCart_Clicked(object sender, EventArgs e)
        {
           // The cart list itself is passed to the pushed ShoppingCart page.
           await Navigation.PushAsync(new ShoppingCart(ProductCartList));
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Empties the cart built so far.
                ProductCartList.Clear();
            }

            catch (Exception)
            {

               throw;
            }
         }

        private void btnSubmit_Clicked(object sender, EventArgs e)
        {

        }

        private void btnAddSingleProduct_Clicked(object sender, EventArgs e)
        {
            try
            {
                PurchasedProductModel model = new PurchasedProductModel();
                model.ProductId = CurrentProduct.Id;
                model.Price = CurrentProduct.Price;
                model.Image = CurrentProduct.Image;
                // Quantity and subtotal are taken from the label text, so the labels are the only
                // record of the popup's state. Non-numeric text would make Convert throw.
                model.ProductQuantity = Convert.ToInt32(lblQuantity.Text);
                model.SubTotal = Convert.ToDouble(lblSingleTotalAmount.Text);
                ProductCartList.Add(model);
                // The popup closes only after the entry is added, so a failed conversion leaves it
                // open.
                popupQuantityView.IsVisible = false;
            }
           
            catch (Exception)
            {

                throw;
            }
        }

        private void btnCloseDialogue_Clicked(object sender, EventArgs e)
        {
            popupQuantityView.IsVisible = false;
        }

        private void btnDecreaseQty_Clicked(object sender, EventArgs e)
        {
        
        }

        private void btnIncreaseQty_Clicked(object sender, EventArgs e)
        {
            // Example: price 2.5 and label "2" give quantity 3 and subtotal 7.5.
            var Quantity = Convert.ToDouble(lblQuantity.Text);
            var Price = CurrentProduct.Price;
            Quantity ++;
            lblQuantity.Text = Quantity.ToString();
            var SubTotal = Quantity * Price;
            lblSingleTotalAmount.Text = SubTotal.ToString();
        }

        private void DecreaseQuantity_Clicked(object sender, EventArgs e)
        {
            var Quantity =Convert.ToDouble( lblQuantity.Text);
            // Quantity never drops below 1; at "1" the labels are left unchanged.
            if (Quantity <= 1)
                return;
            var Price = CurrentProduct.Price;
            Quantity--;
            lblQuantity.Text = Quantity.ToString();
            var SubTotal = Quantity * Price;
            lblSingleTotalAmount.Text = SubTotal.ToString();

        }
    }
}
