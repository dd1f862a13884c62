/*
 * Pairs a request's integer id with the RequestStatus to give it.
 */
namespace ZenleRo.Models
{
   public class ChangeServiceStatus
    {
        public RequestStatus RequestStatus { get; set; }

        public int RequestId { get; set; }
    }
}
