namespace ZenleRo.Models
{
   public class FirstRegisterViewModel
    {
        public string PhoneNumber { get; set; }

        public string TokenId { get; set; }

        /// <summary>The code typed in; the server checks it against the one it texted.</summary>
        public string OTP { get; set; }
    }
}
