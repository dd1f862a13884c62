/*
 * Holds the id, price, image string, quantity and subtotal of one purchased product. It has no key
 * or mapping attributes.
 */
using Xamarin.Essentials;

namespace ZenleRo.Models
{
   public class PurchasedProductModel
    {
        public int ProductId { get; set; }


        public double Price { get; set; }

        public string Image { get; set; }

        public int ProductQuantity { get; set; }

        public double SubTotal { get; set; }
    }
}
