/*
 * Stores one practice, a flag for whether it has MenB, and the providers and survey codes linked
 * to it.
 */
namespace Unity_MVC6.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class Practice
    {
        /// <summary>
        /// Both collections start empty rather than null, so adding to them needs no check.
        /// </summary>
        public Practice()
        {
            this.Providers = new HashSet<Provider>();
            this.SurveyCodes = new HashSet<SurveyCode>();
        }
    
        public int PracticeId { get; set; }
        [Display(Name = "Practice")]
        public string Practice1 { get; set; }
        /// <summary>
        /// The Display names set the labels shown for these fields in forms.
        /// </summary>
        [Display(Name = "Has MenB")]
        public bool HasMenB { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        public virtual ICollection<Provider> Providers { get; set; }
        public virtual ICollection<SurveyCode> SurveyCodes { get; set; }
    }
}
