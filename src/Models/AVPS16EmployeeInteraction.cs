/*
 * Pairs a ProviderId with an AVPSEmployeeTypeId and an AVPSInteractionTypeId, with an Active flag
 * and creation and change stamps; it holds data only.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class AVPS16EmployeeInteraction
    {
        public int AVPS16EmployeeInteractionId { get; set; }
        public int ProviderId { get; set; }
        public int AVPSEmployeeTypeId { get; set; }
        public int AVPSInteractionTypeId { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
