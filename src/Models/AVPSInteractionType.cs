/*
 * A lookup row whose key name, AVPSInteractionTypeId, is also a field of
 * AVPS16EmployeeInteraction; its text is in AVPSInteractionType1, with an Active flag and stamps.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class AVPSInteractionType
    {
        public int AVPSInteractionTypeId { get; set; }
        public string AVPSInteractionType1 { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
