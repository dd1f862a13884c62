/*
 * Bundles one purchase with a sequence of purchase detail rows for display.
 */
using System.Collections.Generic;

namespace ZenleRo.Models
{
   public class PurchaseDetailsViewModel
    {

        public virtual Purchase Purchase { get; set; }


        public IEnumerable<PurchaseDetail> PurchaseDetail { get; set; }

    }
}
