/*
 * Pairs a material's name with an integer quantity, the same shape as Material.
 */
namespace ZenleRo.Models
{
   public class DetailsViewModel
    {
        public string MaterialName { get; set; }

        public int MaterialQuantity { get; set; }
    }
}
