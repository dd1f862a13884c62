/*
 * Describes one purchase: its amounts, its date, the owning user's id and its status. The database
 * assigns the key. PurchaseDetail rows point back here through PurchaseId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenleRo.Models
{
   public class Purchase
    {

        /// <summary>
        /// Identity generation means the key is set on insert, so a new Purchase can leave Id as 0.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        public double PurchaseAmount { get; set; }

        public double TotalAmount { get; set; }

        public DateTime PurchaseDate { get; set; }

        [Display(Name = "Shipping Charges")]
        public double ShippingAmount { get; set; }


        public string UserId { get; set; }

        public PurchaseStatus Status { get; set; }

    }

    /// <summary>
    /// Numbering starts at 1, so Pending = 1, Completed = 2 and Cancaled = 3. An unset Status
    /// defaults to 0, which matches no named member.
    /// </summary>
    public enum PurchaseStatus { Pending = 1, Completed, Cancaled };
}
