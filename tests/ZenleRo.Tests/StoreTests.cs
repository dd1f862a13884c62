/*
 * Checks the store pages, reached from row 4 of the menu, and My Purchases, reached from row 5.
 * Most tests tap products into the cart and read named labels on the top page through Text. The
 * totals follow from the catalogue's prices of 250 and 300. Checkout must write one purchase with
 * the shipping amount of 150 added, plus one detail row for each product left in the cart.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xunit;
using ZenleRo.Models;

namespace ZenleRo.Tests
{
    public class StoreTests
    {
        const string StoreRow = "tap navigationList 4";

        static Session SignedIn() => new Session(TestData.Catalogue(TestData.Ann()), TestData.Ann());

        /// <summary>
        /// Reads the label's text from the page now on top, so it must be called while that page is
        /// showing.
        /// </summary>
        static string Text(Session session, string label) => session.Top.FindByName<Label>(label).Text;

        [Fact]
        public void StoreShowsCategoriesTheirProductsAndTheWholeStore()
        {
            using (var session = SignedIn())
            {
                string shown = session.Do(StoreRow);
                Assert.Contains("  2. Electrical", shown);
                // Row 1 is Plumbing, so only the product whose ServiceId is 1 is listed.
                shown = session.Do("tap ServiceslistView 1");
                Assert.Contains("== Plumbing", shown);
                Assert.Contains("Water Tap", shown);
                Assert.DoesNotContain("LED Bulb", shown);
                // Back returns to the category list, whose whole-store button lists every product.
                shown = session.Do("back", "tap btnWholeStore");
                Assert.Contains("Water Tap", shown);
                Assert.Contains("LED Bulb", shown);
            }
        }

        [Fact]
        public void ProductQuantityStepsTheTotalAndClearCartEmptiesTheCart()
        {
            using (var session = SignedIn())
            {
                session.Do(StoreRow, "tap btnWholeStore", "tap btnAddToCart 1");
                // A product opens at quantity 1, and its line total is price times quantity: 1 ×
                // 250.
                Assert.Equal(("1", "250"), (Text(session, "lblQuantity"), Text(session, "lblSingleTotalAmount")));
                session.Do("tap btnIncreaseQty", "tap btnIncreaseQty");
                // Two increases give 3 × 250 = 750.
                Assert.Equal(("3", "750"), (Text(session, "lblQuantity"), Text(session, "lblSingleTotalAmount")));
                session.Do("tap DecreaseQuantity", "tap DecreaseQuantity", "tap DecreaseQuantity");
                // Three decreases from 3 end at 1, not 0, so a decrease at quantity 1 leaves the
                // quantity unchanged.
                Assert.Equal(("1", "250"), (Text(session, "lblQuantity"), Text(session, "lblSingleTotalAmount")));
                session.Do("tap Add to Cart", "tap Clear Cart", "tap View Cart");
                // After Clear Cart the cart page shows a count of 0 and a net total of 0.
                Assert.Equal(("0", "0"), (Text(session, "lblCount"), Text(session, "lblTotalNetAmount")));
            }
        }

        [Fact]
        public void CartEditsRemovesAndChecksOut()
        {
            using (var session = SignedIn())
            {
                // The cart holds two Water Taps (2 × 250 = 500) and one LED Bulb (300).
                session.Do(StoreRow, "tap btnWholeStore", "tap btnAddToCart 1", "tap btnIncreaseQty", "tap Add to Cart",
                    "tap btnAddToCart 2", "tap Add to Cart", "tap View Cart");
                Assert.IsType<ShoppingCart>(session.Top);
                // lblCount counts distinct products, not units: 2 products, 500 + 300 = 800.
                Assert.Equal(("2", "800"), (Text(session, "lblCount"), Text(session, "lblTotalNetAmount")));

                // Row 2 is the LED Bulb; up, up and down take it from 1 to 2, so its line becomes
                // 600 and the total 500 + 600 = 1100.
                session.Do("tap btnEditList 2", "tap btnFinalIncreaseQty", "tap btnFinalIncreaseQty", "tap btnFinalDecreaseQuantity", "tap Add to Cart");
                Assert.Equal(("2", "1100"), (Text(session, "lblCount"), Text(session, "lblTotalNetAmount")));
                session.Do("tap btnRemoveProduct 1");
                // Removing row 1 drops the taps, leaving one product worth 600.
                Assert.Equal(("1", "600"), (Text(session, "lblCount"), Text(session, "lblTotalNetAmount")));

                Assert.Contains("ALERT Order Placed: Thank you for shopping at Caltaro [OK]", session.Do("tap Checkout"));
                var purchase = Assert.Single(session.Data.Purchases);
                // The total is the purchase amount plus the catalogue's shipping: 600 + 150 = 750.
                Assert.Equal((600.0, 150.0, 750.0, "u-ann"), (purchase.PurchaseAmount, purchase.ShippingAmount, purchase.TotalAmount, purchase.UserId));
                var item = Assert.Single(session.Data.PurchaseDetails);
                Assert.Equal((2, 2, 600.0), (item.ProductId, item.Quantity, item.SubTotal));
            }
        }

        [Fact]
        public void CheckoutTakesATotalWithCents()
        {
            var data = TestData.Catalogue(TestData.Ann());
            // A price with cents checks that checkout keeps fractions and does not round the
            // amount to a whole number.
            data.Products[0].Price = 12.5;
            using (var session = new Session(data, TestData.Ann()))
            {
                session.Do(StoreRow, "tap btnWholeStore", "tap btnAddToCart 1", "tap Add to Cart", "tap View Cart");
                Assert.Contains("ALERT Order Placed: Thank you for shopping at Caltaro [OK]", session.Do("tap Checkout"));
                Assert.Equal(12.5, Assert.Single(session.Data.Purchases).PurchaseAmount);
            }
        }

        [Fact]
        public void MyPurchasesListsThePurchasesAndTheirDetails()
        {
            var data = TestData.Catalogue(TestData.Ann());
            // The purchase is seeded with its figures already set, so the test checks only how
            // they are displayed.
            data.Purchases.Add(new Purchase { Id = 3, UserId = "u-ann", PurchaseAmount = 1000, ShippingAmount = 250, TotalAmount = 1250, Status = PurchaseStatus.Pending, PurchaseDate = new DateTime(2026, 12, 1) });
            data.PurchaseDetails.Add(new PurchaseDetail { Id = 1, PurchaseId = 3, ProductId = 1, Quantity = 4, Price = 250, SubTotal = 1000 });
            using (var session = new Session(data, TestData.Ann()))
            {
                string shown = session.Do("tap navigationList 5");
                // The list row shows the stored TotalAmount.
                Assert.Contains("Total Amount: | 1250", shown);
                shown = session.Do("tap listView 1");
                Assert.IsType<MyPurchaseDetails>(session.Top);
                // The detail labels print the whole-number amounts without decimals, and the
                // status is printed by its enum name.
                Assert.Equal(("1000", "250", "1250", "Pending"), (Text(session, "lblPurchaseAmount"), Text(session, "lblShippingCharges"), Text(session, "lblTotalAmount"), Text(session, "lblPurchaseStatus")));
                // The detail line's ProductId of 1 is shown as that product's name.
                Assert.Contains("Water Tap", shown);
            }
        }
    }
}
