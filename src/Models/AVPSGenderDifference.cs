/*
 * A lookup row: an integer key, its text in AVPSGenderDifference1, an Active flag, and creation
 * and change stamps.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class AVPSGenderDifference
    {
        public int AVPSGenderDifferenceId { get; set; }
        public string AVPSGenderDifference1 { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
