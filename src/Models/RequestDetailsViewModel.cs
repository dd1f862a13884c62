/*
 * Declares no members, so it serializes to an empty JSON object.
 */
namespace ZenleRo.Models
{
   public class RequestDetailsViewModel
    {
    }
}
