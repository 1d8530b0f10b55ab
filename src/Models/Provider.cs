/*
 * Describes one provider: name, title, mailing address, contact details, an active flag and audit
 * fields. PracticeId and StateId link to a Practice and a State. Nine collections hold the AVPS,
 * race and survey-code records tied to the provider. Data annotations give each input a label and,
 * for most of them, a "* Required" message when the input is left empty.
 */
namespace Unity_MVC6.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class Provider
    {
        /// <summary>
        /// Each of the nine collections is set to an empty HashSet so callers can add to it without
        /// a null check.
        /// </summary>
        public Provider()
        {
            this.AVPS11To12EmployeeInteraction = new HashSet<AVPS11To12EmployeeInteraction>();
            this.AVPS11To12WellVisit = new HashSet<AVPS11To12WellVisit>();
            this.AVPS16EmployeeInteraction = new HashSet<AVPS16EmployeeInteraction>();
            this.AVPS16WellVisit = new HashSet<AVPS16WellVisit>();
            this.AVPSAgeGoals = new HashSet<AVPSAgeGoal>();
            this.AVPSDemographics = new HashSet<AVPSDemographic>();
            this.AVPSDiscussions = new HashSet<AVPSDiscussion>();
            this.ProviderRaces = new HashSet<ProviderRace>();
            this.SurveyCodes = new HashSet<SurveyCode>();
        }
    
        public int ProviderId { get; set; }
        public int PracticeId { get; set; }
        /// <summary>
        /// ErrorMessage replaces the default validation text with "* Required" when the field is
        /// missing.
        /// </summary>
        [Display(Name = "Provider first name")]
        [Required (ErrorMessage="* Required")]
        public string FirstName { get; set; }
        [Display(Name = "Provider last name")]
        [Required(ErrorMessage = "* Required")]
        public string LastName { get; set; }
        [Display(Name = "Title")]
        [Required(ErrorMessage = "* Required")]
        public string Title { get; set; }
        [Display(Name = "Address line 1")]
        [Required(ErrorMessage = "* Required")]
        public string AddressLine1 { get; set; }
        /// <summary>
        /// Unlike the other address lines, AddressLine2 carries no [Required], so it may be left
        /// empty.
        /// </summary>
        [Display(Name = "Address line 2")]
        public string AddressLine2 { get; set; }
        [Display(Name = "City")]
        [Required(ErrorMessage = "* Required")]
        public string City { get; set; }
        [Display(Name = "State")]
        [Required(ErrorMessage = "* Required")]
        public int StateId { get; set; }
        [Display(Name = "Zip / Postal code")]
        [Required(ErrorMessage = "* Required")]
        public string Zip { get; set; }
        [Display(Name = "Email")]
        [Required(ErrorMessage = "* Required")]
        public string Email { get; set; }
        /// <summary>
        /// The xxx-xxx-xxxx pattern appears only in the label text; no attribute on this property
        /// checks the format.
        /// </summary>
        [Display(Name = "Work phone (xxx-xxx-xxxx)")]
        [Required(ErrorMessage = "* Required")]
        public string WorkPhone { get; set; }
        /// <summary>
        /// Active and the audit fields carry no annotations, so they get neither a label nor a
        /// required rule here.
        /// </summary>
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        public virtual ICollection<AVPS11To12EmployeeInteraction> AVPS11To12EmployeeInteraction { get; set; }
        public virtual ICollection<AVPS11To12WellVisit> AVPS11To12WellVisit { get; set; }
        public virtual ICollection<AVPS16EmployeeInteraction> AVPS16EmployeeInteraction { get; set; }
        public virtual ICollection<AVPS16WellVisit> AVPS16WellVisit { get; set; }
        public virtual ICollection<AVPSAgeGoal> AVPSAgeGoals { get; set; }
        public virtual ICollection<AVPSDemographic> AVPSDemographics { get; set; }
        public virtual ICollection<AVPSDiscussion> AVPSDiscussions { get; set; }
        /// <summary>
        /// Practice and State hold the objects for PracticeId and StateId.
        /// </summary>
        public virtual Practice Practice { get; set; }
        public virtual State State { get; set; }
        public virtual ICollection<ProviderRace> ProviderRaces { get; set; }
        public virtual ICollection<SurveyCode> SurveyCodes { get; set; }
    }
}
