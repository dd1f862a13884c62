/*
 * Holds a product's integer id, name, description, double price and image string.
 */
namespace ZenleRo.Models
{
   public class Product
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public double Price { get; set; }

        public string Image { get; set; }
    }
}
