/*
 * Links one Provider to one Race through ProviderId and RaceId, with optional free text in
 * OtherExplanation and the usual active flag and audit fields.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class ProviderRace
    {
        public int ProviderRaceId { get; set; }
        public int ProviderId { get; set; }
        public int RaceId { get; set; }
        public string OtherExplanation { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        public virtual Provider Provider { get; set; }
        public virtual Race Race { get; set; }
    }
}
