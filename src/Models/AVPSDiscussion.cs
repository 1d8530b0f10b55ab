/*
 * Holds four parallel sets of integer values for a ProviderId, prefixed MDisc_, MRec_, FDisc_ and
 * FRec_, each with the same five suffixes, plus an Active flag and creation and change stamps; it
 * holds data only.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class AVPSDiscussion
    {
        public int AVPSDiscussionId { get; set; }
        public int ProviderId { get; set; }
        public int MDisc_Tdap { get; set; }
        public int MDisc_HPV { get; set; }
        public int MDisc_ACWY { get; set; }
        public int MDisc_ACWYBoost { get; set; }
        /// <summary>
        /// In each set only the MenB field is nullable, so an unset MenB reads null while an unset
        /// int field reads 0.
        /// </summary>
        public Nullable<int> MDisc_MenB { get; set; }
        public int MRec_Tdap { get; set; }
        public int MRec_HPV { get; set; }
        public int MRec_ACWY { get; set; }
        public int MRec_ACWYBoost { get; set; }
        public Nullable<int> MRec_MenB { get; set; }
        public int FDisc_Tdap { get; set; }
        public int FDisc_HPV { get; set; }
        public int FDisc_ACWY { get; set; }
        public int FDisc_ACWYBoost { get; set; }
        public Nullable<int> FDisc_MenB { get; set; }
        public int FRec_Tdap { get; set; }
        public int FRec_HPV { get; set; }
        public int FRec_ACWY { get; set; }
        public int FRec_ACWYBoost { get; set; }
        public Nullable<int> FRec_MenB { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
