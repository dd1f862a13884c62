/*
 * Pairs a material name with an integer quantity, like DetailsViewModel.
 */
namespace ZenleRo.Models
{
   public class Material
    {
        public string MaterialName { get; set; }

        public int MaterialQuantity { get; set; }
    }
}
