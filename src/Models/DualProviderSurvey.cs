/*
 * Holds one set of survey answers, tied by SurveyCodeId and SurveyAgeId to a SurveyCode and a
 * SurveyAge, which are reachable through the two navigation properties at the end. For each of
 * four vaccines it records whether the vaccine was recommended, its order, whether it was received
 * and free-text reasons. It also carries an active flag and creation and modification audit
 * fields.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class DualProviderSurvey
    {
        public int DualProviderSurveyId { get; set; }
        public int SurveyCodeId { get; set; }
        public int SurveyAgeId { get; set; }
        /// <summary>
        /// Nullable bools keep an unanswered question (null) apart from an explicit no (false).
        /// </summary>
        public Nullable<bool> TdapRecommended { get; set; }
        public Nullable<bool> MenACWYRecommended { get; set; }
        public Nullable<bool> MenBRecommended { get; set; }
        public Nullable<bool> HPVRecommended { get; set; }
        public Nullable<int> HPVRecommendedDose { get; set; }
        public string BelieveConsent { get; set; }
        /// <summary>
        /// Order values are nullable ints, so a vaccine can have no position at all.
        /// </summary>
        public Nullable<int> TdapOrder { get; set; }
        public Nullable<int> MenACWYOrder { get; set; }
        public Nullable<int> MenBOrder { get; set; }
        public Nullable<int> HPVOrder { get; set; }
        public string BundlesRecommendation { get; set; }
        public string AllShotsRecommendation { get; set; }
        public string AskProviderQuestions { get; set; }
        public string QuestionEffectiveness { get; set; }
        public Nullable<bool> TdapReceived { get; set; }
        public Nullable<bool> MenACWYReceived { get; set; }
        public Nullable<bool> MenBReceived { get; set; }
        public Nullable<bool> HPVReceived { get; set; }
        public string TdapNotReceivedReason { get; set; }
        public string MenACWYNotReceivedReason { get; set; }
        public string MenBNotReceivedReason { get; set; }
        public string HPVNotReceivedReason { get; set; }
        public string TdapVaccineNotRecommendedReason { get; set; }
        public string TdapWorriedAboutSafetyReason { get; set; }
        public string MenACWYVaccineNotRecommendedReason { get; set; }
        public string MenACWYWorriedAboutSafetyReason { get; set; }
        public string MenBVaccineNotRecommendedReason { get; set; }
        public string MenBWorriedAboutSafetyReason { get; set; }
        public string HPVVaccineNotRecommendedReason { get; set; }
        public string HPVWorriedAboutSafetyReason { get; set; }
        public string OverallHesitation { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// CreatedOn is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null, while ModifiedOn below may be null.
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        /// <summary>
        /// Because these navigation properties are virtual, a derived type can override them; they
        /// hold the objects for SurveyAgeId and SurveyCodeId.
        /// </summary>
        public virtual SurveyAge SurveyAge { get; set; }
        public virtual SurveyCode SurveyCode { get; set; }
    }
}
