/*
 * Holds a name, an integer age and a System.Drawing.Color value named HasVote.
 */
using System.Drawing;

namespace ZenleRo.Models
{
    public class Users
    {
        public string Name { get; set; }
     
       public int Age { get; set; }

       public System.Drawing.Color HasVote { get; set; }

    }
}
