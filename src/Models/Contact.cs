/*
 * Holds a name, email, phone number and message as strings, with no checks.
 */
namespace ZenleRo.Models
{
   public class Contact
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string Phonenumber { get; set; }

        public string Message { get; set; }
    }
}
