/*
 * Shows one purchase's details: the constructor takes a view model, copies its purchase and line
 * items into fields, writes the purchase's date, amounts and status into labels, and binds the
 * items to the list view.
 */
using ZenleRo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPurchaseDetails : ContentPage
    {
        /// <summary>
        /// These initial objects are replaced by the constructor with the view model's data.
        /// </summary>
        Purchase _purchase = new Purchase();
        List<PurchaseDetail> _purchaseDetailsList = new List<PurchaseDetail>();
        PurchaseDetailsViewModel _purchaseDetailsViewModel = new PurchaseDetailsViewModel();
        public MyPurchaseDetails(PurchaseDetailsViewModel purchaseDetailsViewModel)
        {
            InitializeComponent();
            _purchaseDetailsViewModel = purchaseDetailsViewModel;
            _purchase = _purchaseDetailsViewModel.Purchase;
            // ToList builds a new list, so items added to the view model's collection later won't
            // appear in the list view.
            _purchaseDetailsList = _purchaseDetailsViewModel.PurchaseDetail.ToList();
            lblPurchaseDate.Text = _purchase.PurchaseDate.ToString();
            lblPurchaseAmount.Text = _purchase.PurchaseAmount.ToString();
            lblPurchaseStatus.Text = _purchase.Status.ToString();
            lblShippingCharges.Text = _purchase.ShippingAmount.ToString();
            // Total is recomputed here rather than read from the purchase, e.g. 1000 + 250 shows
            // 1250.
            lblTotalAmount.Text = Convert.ToString(_purchase.PurchaseAmount + _purchase.ShippingAmount);
            MateriallistView.ItemsSource = _purchaseDetailsList;
        }
    }
}
