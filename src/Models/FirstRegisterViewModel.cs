namespace ZenleRo.Models
{
   public class FirstRegisterViewModel
    {
        public string PhoneNumber { get; set; }

        public string TokenId { get; set; }
    }
}
