/*
 * Holds integer values for a ProviderId in two parallel sets, MAgeGoal_ and FAgeGoal_, each with
 * one field per suffix, plus an Active flag and creation and change stamps.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class AVPSAgeGoal
    {
        public int AVPSAgeGoalId { get; set; }
        public int ProviderId { get; set; }
        public int MAgeGoal_Tdap { get; set; }
        public int MAgeGoal_HPVInit { get; set; }
        public int MAgeGoal_HPVComp { get; set; }
        public int MAgeGoal_ACWY { get; set; }
        public int MAgeGoal_ACWYBoost { get; set; }
        /// <summary>
        /// Only the MenB field of each set is nullable; the rest read 0 when unset.
        /// </summary>
        public Nullable<int> MAgeGoal_MenB { get; set; }
        public int FAgeGoal_Tdap { get; set; }
        public int FAgeGoal_HPVInit { get; set; }
        public int FAgeGoal_HPVComp { get; set; }
        public int FAgeGoal_ACWY { get; set; }
        public int FAgeGoal_ACWYBoost { get; set; }
        public Nullable<int> FAgeGoal_MenB { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
