/*
 * One service request as In_Process_Services reads it from the backend's JSON list and shows it as
 * a row; a tapped row goes whole to In_Process_ServicesDetails.
 */
using System;

namespace ZenleRo.Models
{
   public class RequestModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Non-nullable, so a value missing from the JSON leaves DateTime.MinValue.
        /// </summary>
        public DateTime VisitingTime { get; set; }

        public DateTime AvalibilityTiming { get; set; }

        public double VisitingCharges { get; set; }

        public double Cost { get; set; }

        /// <summary>
        /// The names of the request's services, as one text.
        /// </summary>
        public string ServiceRequests { get; set; }

        public string Remarks { get; set; }
    }
}
