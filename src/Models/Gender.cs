/*
 * Stores one gender option with its label, an active flag and audit fields, and lists the
 * demographic records that reference it.
 */
namespace Unity_MVC6.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class Gender
    {
        /// <summary>
        /// Starting each collection as an empty HashSet lets callers add related records without a
        /// null check.
        /// </summary>
        public Gender()
        {
            this.AVPSDemographics = new HashSet<AVPSDemographic>();
            this.DualDemographics = new HashSet<DualDemographic>();
            this.DualDemographics1 = new HashSet<DualDemographic>();
        }
    
        public int GenderId { get; set; }
        [Display(Name = "Gender")]
        public string Gender1 { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        public virtual ICollection<AVPSDemographic> AVPSDemographics { get; set; }
        public virtual ICollection<DualDemographic> DualDemographics { get; set; }
        /// <summary>
        /// DualDemographics1 is a second, separate collection of DualDemographic, kept apart from
        /// DualDemographics.
        /// </summary>
        public virtual ICollection<DualDemographic> DualDemographics1 { get; set; }
    }
}
