/*
 * Holds a ProviderId's GenderId, Age, PracticeYears and ClinicYears as plain integers, with an
 * Active flag and creation and change stamps; nothing here bounds the values.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class AVPSDemographic
    {
        public int AVPSDemographicsId { get; set; }
        public int ProviderId { get; set; }
        public int GenderId { get; set; }
        public int Age { get; set; }
        public int PracticeYears { get; set; }
        public int ClinicYears { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
