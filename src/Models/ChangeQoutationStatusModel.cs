/*
 * Pairs a quotation id with the status that quotation should take.
 */
namespace ZenleRo.Models
{
   public class ChangeQoutationStatusModel
    {

        public int QoutationId { get; set; }

        public QoutationStatus QoutationStatus { get; set; }
    }
}
