/*
 * In_Process_Services serializes this to JSON to ask for one user's requests with one status.
 */
namespace ZenleRo.Models
{
   public class GetRequestViewModel
    {
        public string UserId { get; set; }

        public RequestStatus Status { get; set; }
    }
}
