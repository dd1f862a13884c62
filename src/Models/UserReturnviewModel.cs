/*
 * The user record kept as JSON under the "User" preference; In_Process_Services reads only its Id.
 */
namespace ZenleRo.Models
{
   public class UserReturnviewModel
    {
        /// <summary>
        /// A string, copied into the UserId of request bodies.
        /// </summary>
        public string Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Address { get; set; }

        public string Phonenumber { get; set; }
    }
}
