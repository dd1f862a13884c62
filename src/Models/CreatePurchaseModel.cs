/*
 * Groups a user id, a double total and the purchased items; nothing here sums the items.
 */
using System.Collections.Generic;

namespace ZenleRo.Models
{
   public class CreatePurchaseModel
    {
        public string UserId { get; set; }

        public double TotalAmount { get; set; }

        public List<PurchasedProductModel> PurchasedItems { get; set; }
    }
}
