/*
 * Carries a user id together with a quotation status as one input.
 */
namespace ZenleRo.Models
{
   public class QoutationByStatusModel
    {

           public string UserId { get; set; }

        public QoutationStatus QoutationStatus { get; set; }


    }
}
