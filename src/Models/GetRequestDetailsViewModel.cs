/*
 * Pairs a user id string with an integer request id.
 */
namespace ZenleRo.Models
{
   public class GetRequestDetailsViewModel
    {
        public string UserId { get; set; }

        public int RequestId { get; set; }
    }
}
