/*
 * Links one request to one service, forming a many-to-many join between Request and Services. Each
 * link adds an entry date and a boolean status flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenleRo.Models
{
   public class ServiceRequestDetails
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }


        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "dd/MM/yyyy hh:mm tt")]
        public DateTime EntryDate { get; set; }

        /// <summary>
        /// Status is a plain bool, separate from the RequestStatus enum on Request.
        /// </summary>
        public bool Status { get; set; }

        public int RequestId { get; set; }
        [ForeignKey("RequestId")]
        public virtual Request Request { get; set; }

        public int ServiceId { get; set; }
        /// <summary>
        /// Services declares no [Key], so its Id property serves as the key by naming convention.
        /// </summary>
        [ForeignKey("ServiceId")]
        public virtual Services Service { get; set; }

    }
}
