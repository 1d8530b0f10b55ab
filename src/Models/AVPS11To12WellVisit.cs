/*
 * Holds one set of integer answers for a ProviderId, plus an Active flag and who created or last
 * modified it and when; it has no logic and checks no ranges.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class AVPS11To12WellVisit
    {
        public int AVPS11To12WellVisitId { get; set; }
        public int ProviderId { get; set; }
        public int VaccTimePct { get; set; }
        public int VaccRecTimeId { get; set; }
        public int RecomConf_Tdap { get; set; }
        public int RecomConf_HPV { get; set; }
        public int RecomConf_ACWY { get; set; }
        public int RecomConf_GenderDiffId { get; set; }
        public int AddrQues_Tdap { get; set; }
        public int AddrQues_HPV { get; set; }
        public int AddrQues_ACWY { get; set; }
        public int AddrQues_GenderDiffId { get; set; }
        public int FirstVisitRec_Tdap { get; set; }
        public int FirstVisitRec_HPV { get; set; }
        public int FirstVisitRec_ACWY { get; set; }
        public int FirstVisitRec_GenderLikeId { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// CreatedOn is not nullable, so it reads DateTime.MinValue if never set, while ModifiedOn
        /// may be null.
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
