/*
 * Describes a service offering with a name, description, icon string and boolean status flag.
 */
namespace ZenleRo.Models
{
   public  class Services
    {

     public int Id { get; set; }

     public string Name { get; set; }

     public string Description { get; set; }

     public bool Status { get; set; }

     public string Icon { get; set; }
    }
}
