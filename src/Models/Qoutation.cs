/*
 * Stores a quotation raised against a request, with its status, material cost, description and
 * timestamps. It links to the request through a foreign key, and the database assigns the key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenleRo.Models
{
   public class Qoutation
    {

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        public QoutationStatus QoutationStatus { get; set; }


            /// <summary>
            /// Required cannot fail on a non-nullable decimal, so a missing cost arrives as 0
            /// rather than as a validation error.
            /// </summary>
            [Required]
            
            public decimal MaterialCost { get; set; }


         /// <summary>
         /// The format uses a 12-hour clock with an AM/PM designator, and it applies in edit forms
         /// too.
         /// </summary>
         [Required]
         [DataType(DataType.DateTime)]
         [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "dd/MM/yyyy hh:mm tt")]
         public DateTime EntryDate { get; set; }

        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "dd/MM/yyyy hh:mm tt")]
        public DateTime LastModified { get; set; }


        [Required]
        public string Description { get; set; }



        public int RequestId { get; set; }
        /// <summary>
        /// Many quotations may reference the same request through RequestId.
        /// </summary>
        [ForeignKey("RequestId")]
        public virtual Request Request { get; set; }



    }

    /// <summary>
    /// Values run Accepted = 1 through Disputed = 7 in declared order. Reordering members would
    /// change what the stored numbers mean.
    /// </summary>
    public enum QoutationStatus { Accepted = 1,Reqoutation,Rejected,Pending,Completed,InProcess, Disputed  };
}
