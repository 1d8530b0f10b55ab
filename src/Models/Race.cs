/*
 * Stores one race option with its label and audit fields, and lists the child, parent and provider
 * race records that point to it.
 */
namespace Unity_MVC6.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class Race
    {
        /// <summary>
        /// Starting the three collections as empty HashSets lets code add linked records without
        /// first checking for null.
        /// </summary>
        public Race()
        {
            this.DualChildRaces = new HashSet<DualChildRace>();
            this.DualParentRaces = new HashSet<DualParentRace>();
            this.ProviderRaces = new HashSet<ProviderRace>();
        }
    
        public int RaceId { get; set; }
        [Display(Name = "Race")]
        public string Race1 { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        public virtual ICollection<DualChildRace> DualChildRaces { get; set; }
        public virtual ICollection<DualParentRace> DualParentRaces { get; set; }
        public virtual ICollection<ProviderRace> ProviderRaces { get; set; }
    }
}
