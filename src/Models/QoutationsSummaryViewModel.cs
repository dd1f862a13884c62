/*
 * Combines one quotation with a sequence of Material entries for display.
 */
using System.Collections.Generic;

namespace ZenleRo.Models
{
   public class QoutationsSummaryViewModel
    {

        public virtual Qoutation Qoutation { get; set; }


        public IEnumerable<Material> Materials { get; set; }

    }
}
