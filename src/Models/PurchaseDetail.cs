/*
 * Holds one line item of a purchase. Each row joins a Product and a Purchase through foreign keys
 * and stores the quantity, unit price and subtotal.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenleRo.Models
{
   public class PurchaseDetail
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        public int Quantity { get; set; }

        public double Price { get; set; }

        /// <summary>
        /// Stored as given; nothing here computes it from Quantity and Price.
        /// </summary>
        public double SubTotal { get; set; }


        public int ProductId { get; set; }
        /// <summary>
        /// Ties the Product navigation to the ProductId column instead of letting a separate key be
        /// inferred.
        /// </summary>
        [ForeignKey("ProductId")]
        public virtual Product Product { get; set; }


        public int PurchaseId { get; set; }
        /// <summary>
        /// Binds the Purchase navigation to PurchaseId, so several detail rows can share one
        /// purchase.
        /// </summary>
        [ForeignKey("PurchaseId")]
        public virtual Purchase Purchase { get; set; }

    }
}
