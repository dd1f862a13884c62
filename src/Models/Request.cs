/*
 * Records a service request: its title, description, location, timing, charges and the requesting
 * user's id. The database assigns the key, and quotations and service links refer to it by
 * RequestId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenleRo.Models
{
   public class Request
    {

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        public string Title { get; set; }

        public RequestStatus RequestStatus { get; set; }

        [Required]
        public string Description { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Latitude and Longitude default to 0 when unset, which is a real coordinate, not an
        /// absent one.
        /// </summary>
        public double Latitude { get; set; }

        public double Longitude { get; set; }


        /// <summary>
        /// EntryDate is not Required and is a non-nullable DateTime, so an unset value becomes
        /// DateTime.MinValue.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "dd/MM/yyyy hh:mm tt")]
        public DateTime EntryDate { get; set; }


        /// <summary>
        /// Required never rejects a non-nullable DateTime, so this attribute does not catch a
        /// missing visiting time.
        /// </summary>
        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "dd/MM/yyyy hh:mm tt")]
        public DateTime VisitingTime { get; set; }


        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "dd/MM/yyyy hh:mm tt")]
        public DateTime AvalibilityTiming { get; set; }


        public double VisitingCharges { get; set; }

        public double Cost { get; set; }

        public string UserId { get; set; }

    }

    /// <summary>
    /// Completed = 1, Canceled = 2, InProgress = 3, Initiated = 4, Pendding = 5, Accepted = 6,
    /// Disputed = 7. The numbers do not follow a workflow order, so comparing statuses by value is
    /// not meaningful.
    /// </summary>
    public enum RequestStatus { Completed = 1,  Canceled, InProgress ,Initiated , Pendding, Accepted, Disputed };
}
