/*
 * Holds a company's name, tagline and splash image, all plain strings.
 */
namespace ZenleRo.Models
{
   public class Company
    {
        public string Name { get; set; }

        public string Tagline { get; set; }

        public string SplashImage { get; set; }
    }
}
