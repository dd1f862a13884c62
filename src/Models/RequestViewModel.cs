using System.Collections.Generic;

namespace ZenleRo.Models
{
   public class RequestViewModel
    {

        public virtual Request Request { get; set; }


        /// <summary>
        /// Groups the services chosen for this request.
        /// </summary>
        public List<Services> Services { get; set; }

    }
}
