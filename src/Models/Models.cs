/*
 * Plain data classes used by the web layer, with no behavior of their own: form models for survey
 * data entry, login, user, practice and provider administration, and survey listing, plus entity
 * classes that mirror survey database rows. Many form models carry DataAnnotations attributes,
 * which MVC model validation checks after binding. The table classes carry virtual navigation
 * properties for Entity Framework. Survey form models and table rows share SurveyCodeId and
 * SurveyAgeId as keys, and the provider forms are keyed by ProviderId. Nothing here converts
 * between form and table shapes, and their names and types do not always match, such as string
 * ages against int columns or bool against bool?.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace Unity_MVC6.Models
{
    #region Data Entry

    /// <summary>
    /// Holds the answers tied to one SurveyCodeId. Each question is repeated as one field per
    /// vaccine name (Tdap, MenACWY, MenB, HPV), and free or single-choice answers are held as
    /// strings.
    /// </summary>
    public class DualProviderModel
    {
        public bool HasMenB { get; set; }
        public int SurveyCodeId { get; set; }
        public int SurveyAgeId { get; set; }
        public string SurveyAge { get; set; }

        public bool TdapRecommended { get; set; }
        public bool MenACWYRecommended { get; set; }
        public bool MenBRecommended { get; set; }
        public bool HPVRecommended { get; set; }

        /// <summary>
        /// Required rejects only null, and an int can never be null, so this check passes even when
        /// the bound value stays at its default 0. It is the only validation attribute in this
        /// class.
        /// </summary>
        [Required (ErrorMessage = "Required") ]
        public int HPVDose { get; set; }
        
        public string BelieveConsent { get; set; }

        /// <summary>
        /// The Order fields are nullable, so "no value" can be told apart from 0.
        /// </summary>
        public int? TdapOrder { get; set; }
        public int? MenACWYOrder { get; set; }
        public int? MenBOrder { get; set; }
        public int? HPVOrder { get; set; }

        public string BundlesRecommended { get; set; }
        public string AllShotsRecommended { get; set; }
        public string AskProviderQuestions { get; set; }
        public string QuestionEffectiveness { get; set; }

        public bool TdapReceived { get; set; }
        public bool MenACWYReceived { get; set; }
        public bool MenBReceived { get; set; }
        public bool HPVReceived { get; set; }

        public string TdapNotReceivedReason { get; set; }
        public string MenACWYNotReceivedReason { get; set; }
        public string MenBNotReceivedReason { get; set; }
        public string HPVNotReceivedReason { get; set; }

        public string TdapVaccineNotRecommendedReason { get; set; }
        public string MenACWYVaccineNotRecommendedReason { get; set; }
        public string MenBVaccineNotRecommendedReason { get; set; }
        public string HPVVaccineNotRecommendedReason { get; set; }

        public string TdapWorriedAboutSafetyReason { get; set; }
        public string MenACWYWorriedAboutSafetyReason { get; set; }
        public string MenBWorriedAboutSafetyReason { get; set; }
        public string HPVWorriedAboutSafetyReason { get; set; }

        public string OverallHesitation { get; set; }

        /// <summary>
        /// These lists use ValueValuePair, so their keys are strings rather than the ints of
        /// KeyValuePair. They carry no validation.
        /// </summary>
        public List<ValueValuePair> QuestionEffectivenessList { get; set; }
        public List<ValueValuePair> ShotNotReceivedReasonList { get; set; }
        public List<ValueValuePair> OverallHesitationList { get; set; }
    }

    /// <summary>
    /// Has the same per-vaccine Recommended, Order, Received and NotReceivedReason fields as
    /// DualProviderModel, but no HasMenB, HPVDose or safety-reason fields. It has no validation
    /// attributes at all.
    /// </summary>
    public class DualParentModel
    {
        public int SurveyCodeId { get; set; }
        public int SurveyAgeId { get; set; }
        public string SurveyAge { get; set; }

        public bool TdapRecommended { get; set; }
        public bool MenACWYRecommended { get; set; }
        public bool MenBRecommended { get; set; }
        public bool HPVRecommended { get; set; }

        public int? TdapOrder { get; set; }
        public int? MenACWYOrder { get; set; }
        public int? MenBOrder { get; set; }
        public int? HPVOrder { get; set; }

        public string ShotRecommendation { get; set; }
        public string ShotImpression { get; set; }
        /// <summary>
        /// This is AllShotsRecommended here but AllShotsRecommendation in DualParentSurvey, so a
        /// copy that matches property names would skip this field.
        /// </summary>
        public string AllShotsRecommended { get; set; }
        public string AskProviderQuestions { get; set; }
        public string QuestionEffectiveness { get; set; }

        /// <summary>
        /// These are plain bool, while the matching DualParentSurvey columns are bool?. A null
        /// column therefore has to be turned into true or false when read into this model.
        /// </summary>
        public bool TdapReceived { get; set; }
        public bool MenACWYReceived { get; set; }
        public bool MenBReceived { get; set; }
        public bool HPVReceived { get; set; }

        public string TdapNotReceivedReason { get; set; }
        public string MenACWYNotReceivedReason { get; set; }
        public string MenBNotReceivedReason { get; set; }
        public string HPVNotReceivedReason { get; set; }

        public string EverDelayed { get; set; }
        public string CanDiscuss { get; set; }


        public List<ValueValuePair> ShotRecommendationList { get; set; }
        public List<ValueValuePair> ShotImpressionList { get; set; }
        public List<ValueValuePair> QuestionEffectivenessList { get; set; }
        public List<ValueValuePair> ShotNotReceivedReasonList { get; set; }
    }

    /// <summary>
    /// Age and the two year counts are strings capped at two characters, so "99" is the largest
    /// number they can hold. The cap checks length only, so two non-digit characters also pass.
    /// </summary>
    public class AVPSDemographicsModel
    {
        public int ProviderId { get; set; }

        public bool HasMenB { get; set; }

        [Required(ErrorMessage = "Required")]
        public int SelectedGender { get; set; }

        public List<Gender> GenderList { get; set; }


        [Required(ErrorMessage = "Required")]
        [StringLength(2, ErrorMessage = "Must 2 characters or less")]
        public string Age { get; set; }

        [Required(ErrorMessage = "Required")]
        [StringLength(2, ErrorMessage = "Must 2 characters or less")]
        public string PracticeYears { get; set; }

        [Required(ErrorMessage = "Required")]
        [StringLength(2, ErrorMessage = "Must 2 characters or less")]
        public string ClinicYears { get; set; }

        /// <summary>
        /// Race is a set of independent booleans, so any number of them may be true at once,
        /// including none. OtherExplanation is limited to 50 characters but is not required even
        /// when Other is true.
        /// </summary>
        public bool AfricanAmericanorBlack { get; set; }

        public bool AmericanIndianorAlaskaNative { get; set; }

        public bool Asian { get; set; }

        public bool HispanicorLatino { get; set; }

        public bool White { get; set; }

        public bool NativeHawaiianorotherPacificIslander { get; set; }

        public bool Other { get; set; }

        [StringLength(50, ErrorMessage = "Must 50 characters or less")]
        public string OtherExplanation { get; set; }
    }

    /// <summary>
    /// Holds one set of goal fields prefixed M and one prefixed F. Every goal except the MenB pair
    /// is a required int. The MenB goals are int? without Required, so null passes validation, and
    /// HasMenB sits beside them on the same model.
    /// </summary>
    public class AVPSAgeGoalModel
    {
        public int ProviderId { get; set; }
        public bool HasMenB { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MAgeGoal_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MAgeGoal_HPVInit { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MAgeGoal_HPVComp { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MAgeGoal_ACWY { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MAgeGoal_ACWYBoost { get; set; }

        public int? MAgeGoal_MenB { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FAgeGoal_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FAgeGoal_HPVInit { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FAgeGoal_HPVComp { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FAgeGoal_ACWY { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FAgeGoal_ACWYBoost { get; set; }

        public int? FAgeGoal_MenB { get; set; }

    }

    /// <summary>
    /// For both the M and F sets, each vaccine has three groups: Goal fields with no attribute, and
    /// Disc and Rec fields that are Required except for MenB.
    /// </summary>
    public class AVPSDiscussionModel
    {
        public int ProviderId { get; set; }
        public bool HasMenB { get; set; }

        public int MGoal_Tdap { get; set; }

        public int MGoal_HPV { get; set; }

        public int MGoal_ACWY { get; set; }

        public int MGoal_ACWYBoost { get; set; }

        /// <summary>
        /// The MenB member of every group in this class is int? and never Required.
        /// </summary>
        public int? MGoal_MenB { get; set; }

        public int FGoal_Tdap { get; set; }

        public int FGoal_HPV { get; set; }

        public int FGoal_ACWY { get; set; }

        public int FGoal_ACWYBoost { get; set; }

        public int? FGoal_MenB { get; set; }

        /// <summary>
        /// Required on these ints never fails by itself, since an int cannot be null. Errors for
        /// them come from binding, for example when the posted text is not a number.
        /// </summary>
        [Required (ErrorMessage = "Required")]
        public int MDisc_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MDisc_HPV { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MDisc_ACWY { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MDisc_ACWYBoost { get; set; }

        public int? MDisc_MenB { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FDisc_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FDisc_HPV { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FDisc_ACWY { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FDisc_ACWYBoost { get; set; }

        public int? FDisc_MenB { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MRec_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MRec_HPV { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MRec_ACWY { get; set; }

        [Required(ErrorMessage = "Required")]
        public int MRec_ACWYBoost { get; set; }

        public int? MRec_MenB { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FRec_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FRec_HPV { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FRec_ACWY { get; set; }

        [Required(ErrorMessage = "Required")]
        public int FRec_ACWYBoost { get; set; }

        public int? FRec_MenB { get; set; }
    }

    /// <summary>
    /// Combines three option lists, a grid of VaccComm booleans, and per-vaccine answers for Tdap,
    /// HPV and ACWY. Each answer group is followed by a single gender-related selection id.
    /// </summary>
    public class AVPS11To12WellVisitModel
    {
        public int ProviderId { get; set; }
        public bool HasMenB { get; set; }

        public List<AVPSVisitTime> AVPSVisitTimeList { get; set; }
        public List<AVPSGenderDifference> AVPSGenderDifferenceList { get; set; }
        public List<AVPSGenderLikelihood> AVPSGenderLikelihoodList { get; set; }

        /// <summary>
        /// The VaccComm booleans form three groups of five, one group per role name. A role flag
        /// and its four activity flags are independent, so an activity may be true while its role
        /// flag is false.
        /// </summary>
        public bool VaccComm_Receptionist { get; set; }
        public bool VaccComm_Receptionist_Provides { get; set; }
        public bool VaccComm_Receptionist_Discusses { get; set; }
        public bool VaccComm_Receptionist_Answers { get; set; }
        public bool VaccComm_Receptionist_Recommends { get; set; }

        public bool VaccComm_MedicalAssistant { get; set; }
        public bool VaccComm_MedicalAssistant_Provides { get; set; }
        public bool VaccComm_MedicalAssistant_Discusses { get; set; }
        public bool VaccComm_MedicalAssistant_Answers { get; set; }
        public bool VaccComm_MedicalAssistant_Recommends { get; set; }

        public bool VaccComm_Nurse { get; set; }
        public bool VaccComm_Nurse_Provides { get; set; }
        public bool VaccComm_Nurse_Discusses { get; set; }
        public bool VaccComm_Nurse_Answers { get; set; }
        public bool VaccComm_Nurse_Recommends { get; set; }

        /// <summary>
        /// Because this is a string, all three attributes apply. Range converts the text to an int
        /// and rejects anything outside 0 to 100, such as "150", as well as text that does not
        /// convert. StringLength stops at three characters, so "100" is the longest value that can
        /// pass.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        [Range(0, 100, ErrorMessage = "Must be between 0 and 100")]
        [StringLength(3, ErrorMessage = "Must 3 characters or less")]
        public string VaccTimePct { get; set; }

        [Required(ErrorMessage = "Required")]
        public int SelectedVaccRecTimeId { get; set; }

        /// <summary>
        /// These answers are int? with Required, so a null value here does fail validation, unlike
        /// the plain int fields.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        public int? RecomConf_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? RecomConf_HPV { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? RecomConf_ACWY { get; set; }


        /// <summary>
        /// The selected ids are nullable as well, so a null id is reported with the "Required"
        /// message.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        public int? SelectedRecomConf_GenderDiffId { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? AddrQues_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? AddrQues_HPV { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? AddrQues_ACWY { get; set; }


        [Required(ErrorMessage = "Required")]
        public int? SelectedAddrQues_GenderDiffId { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? FirstVisitRec_Tdap { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? FirstVisitRec_HPV { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? FirstVisitRec_ACWY { get; set; }


        [Required(ErrorMessage = "Required")]
        public int? SelectedFirstVisitRec_GenderLikeId { get; set; }
    }

    /// <summary>
    /// Uses the same layout as AVPS11To12WellVisitModel, but its per-vaccine answers cover only
    /// ACWY and MenB, and it adds two count fields.
    /// </summary>
    public class AVPS16WellVisitModel
    {
        public int ProviderId { get; set; }
        public List<AVPSVisitTime> AVPSVisitTimeList { get; set; }
        public List<AVPSGenderDifference> AVPSGenderDifferenceList { get; set; }
        public List<AVPSGenderLikelihood> AVPSGenderLikelihoodList { get; set; }
        public bool HasMenB { get; set; }

        /// <summary>
        /// Both counts are limited to 0 through 5. This one gives the int type and its bounds as
        /// strings, while MenBRecCt uses the int constructor, with the same result. Range treats
        /// null as valid, so MenBRecCt, which lacks Required, may be empty, whereas an empty
        /// ACWYBoostRecCt fails Required.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        [Range(typeof(int), "0", "5", ErrorMessage = "Value must be between 0 and 5")]
        public int? ACWYBoostRecCt { get; set; }

        [Range(0, 5, ErrorMessage = "Value must be between 0 and 5")]
        public int? MenBRecCt { get; set; }


        public bool VaccComm_Receptionist { get; set; }
        public bool VaccComm_Receptionist_Provides { get; set; }
        public bool VaccComm_Receptionist_Discusses { get; set; }
        public bool VaccComm_Receptionist_Answers { get; set; }
        public bool VaccComm_Receptionist_Recommends { get; set; }

        public bool VaccComm_MedicalAssistant { get; set; }
        public bool VaccComm_MedicalAssistant_Provides { get; set; }
        public bool VaccComm_MedicalAssistant_Discusses { get; set; }
        public bool VaccComm_MedicalAssistant_Answers { get; set; }
        public bool VaccComm_MedicalAssistant_Recommends { get; set; }

        public bool VaccComm_Nurse { get; set; }
        public bool VaccComm_Nurse_Provides { get; set; }
        public bool VaccComm_Nurse_Discusses { get; set; }
        public bool VaccComm_Nurse_Answers { get; set; }
        public bool VaccComm_Nurse_Recommends { get; set; }

        [Required(ErrorMessage = "Required")]
        [Range(0, 100, ErrorMessage = "Must be between 0 and 100")]
        [StringLength(3, ErrorMessage = "Must 3 characters or less")]
        public string VaccTimePct { get; set; }

        [Required(ErrorMessage = "Required")]
        public int SelectedVaccRecTimeId { get; set; }

        /// <summary>
        /// The MenB answers (RecomConf_MenB, AddrQues_MenB, FirstVisitRec_MenB) are the only
        /// per-vaccine answers in this class without Required.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        public int? RecomConf_ACWY { get; set; }

        public int? RecomConf_MenB { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? SelectedRecomConf_GenderDiffId { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? AddrQues_ACWY { get; set; }

        public int? AddrQues_MenB { get; set; }


        [Required(ErrorMessage = "Required")]
        public int? SelectedAddrQues_GenderDiffId { get; set; }

        [Required(ErrorMessage = "Required")]
        public int? FirstVisitRec_ACWY { get; set; }

        public int? FirstVisitRec_MenB { get; set; }


        [Required(ErrorMessage = "Required")]
        public int? SelectedFirstVisitRec_GenderLikeId { get; set; }
    }    
    #endregion

    #region Authentication

    /// <summary>
    /// Both fields are required. By default Required also rejects empty and whitespace-only
    /// strings.
    /// </summary>
    public class LoginModel
    {
        [Required(ErrorMessage = "Required")]
        [Display(Name = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// DataType.Password only marks the field for rendering as a password input and adds no
        /// validation. Display sets the label text.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        public string Password { get; set; }
    }

    /// <summary>
    /// LoginModel is nested as a property, so with MVC's default binding the posted fields carry a
    /// "LoginModel." prefix, such as LoginModel.Username.
    /// </summary>
    public class AuthenticationModel
    {
        public LoginModel LoginModel { get; set; }
    }

    #endregion

    #region Administration

    /// <summary>
    /// Role and Status are display strings here, not the int SelectedRole and bool Active used by
    /// the add and edit models.
    /// </summary>
    public class UserGridModel
    {
        public int UserId { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Email { get; set; }
        public string Role { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Has no validation attributes, so any field may be empty after binding. SelectedRole holds an
    /// int key, while RoleList holds webpages_Roles entries.
    /// </summary>
    public class AddUserModel
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public int SelectedRole { get; set; }
        public List<webpages_Roles> RoleList { get; set; }
    }

    /// <summary>
    /// Matches AddUserModel except that it is keyed by UserId and has no Username field.
    /// </summary>
    public class EditUserModel
    {
        public int UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public int SelectedRole { get; set; }
        public List<webpages_Roles> RoleList { get; set; }
    }

    /// <summary>
    /// Status is a string here, while AddPracticeModel and EditPracticeModel hold Active as a bool.
    /// </summary>
    public class PracticeGridModel
    {
        public int PracticeId { get; set; }
        public string Practice { get; set; }
        public string Status { get; set; }
    }

    public class AddPracticeModel
    {
        public string Practice { get; set; }
        public bool HasMenB { get; set; }
        public bool Active { get; set; }
    }

    public class EditPracticeModel
    {
        public int PracticeId { get; set; }
        public string Practice { get; set; }
        public bool HasMenB { get; set; }
        public bool Active { get; set; }
    }

    /// <summary>
    /// Practice is a name string here, not the int SelectedPractice used by EditProviderModel.
    /// </summary>
    public class ProviderGridModel
    {
        public int ProviderId { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Practice { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Has the same address fields as ProviderContactInfoModel but no Required attributes, and it
    /// adds ProviderId and Active.
    /// </summary>
    public class EditProviderModel
    {
        public int ProviderId { get; set; }
        public int SelectedPractice { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public int SelectedState { get; set; }
        public string Zip { get; set; }
        public string WorkPhone { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public List<Practice> PracticeList { get; set; }
        public List<State> StateList { get; set; }
    }

    public class SurveyAdministrationModel
    {
        public string Email { get; set; }
    }

    #endregion

    #region Surveys

    /// <summary>
    /// Holds three option lists and three selected int keys. None of them has an attribute, so a
    /// selection of 0 is not reported as missing.
    /// </summary>
    public class SurveyModel
    {
        public List<Practice> PracticeList { get; set; }
        public List<SurveyAge> AgeList { get; set; }
        public List<Provider> ProviderList { get; set; }

        public int SelectedPractice { get; set; }
        public int SelectedProvider { get; set; }
        public int SelectedAge { get; set; }
    }

    /// <summary>
    /// SurveyCode is an int separate from the SurveyCodeId key. ProviderStatus and PatientStatus
    /// arrive as ready-made strings.
    /// </summary>
    public class SurveyGridModel
    {
        public int SurveyCodeId { get; set; }
        public string User { get; set; }
        public string Practice { get; set; }
        public string Provider { get; set; }
        public int SurveyCode { get; set; }
        public string SurveyAge { get; set; }
        public string ProviderStatus { get; set; }
        public string PatientStatus { get; set; }
    }

    /// <summary>
    /// The parent and child halves mirror each other field for field. ParentAge and ChildAge are
    /// strings of at most two characters here but int columns in DualDemographic, so they must
    /// parse as numbers before storing. "12" passes both steps, while "1x" passes the length check
    /// but does not parse.
    /// </summary>
    public class DualDemographicsModel
    {
        public int SurveyCodeId { get; set; }
        public int SurveyAgeId { get; set; }
        public string SurveyAge { get; set; }

        public List<Gender> GenderList { get; set; }

        [Required(ErrorMessage = "Required")]
        public int SelectedParentGender { get; set; }

        [Required(ErrorMessage = "Required")]
        [StringLength(2, ErrorMessage = "Must 2 characters or less")]
        public string ParentAge { get; set; }

        /// <summary>
        /// The race flags are independent booleans, whereas DualParentRace and DualChildRace store
        /// race as one row per RaceId.
        /// </summary>
        public bool ParentAfricanAmericanorBlack { get; set; }
        public bool ParentAmericanIndianorAlaskaNative { get; set; }
        public bool ParentAsian { get; set; }
        public bool ParentHispanicorLatino { get; set; }
        public bool ParentWhite { get; set; }
        public bool ParentNativeHawaiianorotherPacificIslander { get; set; }
        public bool ParentOther { get; set; }

        [StringLength(50, ErrorMessage = "Must 50 characters or less")]
        public string ParentOtherExplanation { get; set; }

        [Required(ErrorMessage = "Required")]
        public int SelectedChildGender { get; set; }

        [Required(ErrorMessage = "Required")]
        [StringLength(2, ErrorMessage = "Must 2 characters or less")]
        public string ChildAge { get; set; }

        public bool ChildAfricanAmericanorBlack { get; set; }
        public bool ChildAmericanIndianorAlaskaNative { get; set; }
        public bool ChildAsian { get; set; }
        public bool ChildHispanicorLatino { get; set; }
        public bool ChildWhite { get; set; }
        public bool ChildNativeHawaiianorotherPacificIslander { get; set; }
        public bool ChildOther { get; set; }

        [StringLength(50, ErrorMessage = "Must 50 characters or less")]
        public string ChildOtherExplanation { get; set; }
    }

    /// <summary>
    /// Required rejects null, empty and whitespace-only strings, so every text field except
    /// AddressLine2 must have content. For Email, Zip and WorkPhone, presence is all these
    /// attributes check.
    /// </summary>
    public class ProviderContactInfoModel
    {
        public List<Practice> PracticeList { get; set; }
        public List<State> StateList { get; set; }

        /// <summary>
        /// SelectedPractice and SelectedState are plain ints, so their Required checks cannot fail,
        /// and a value of 0 passes.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        public int SelectedPractice { get; set; }

        [Required(ErrorMessage = "Required")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "Required")]
        public string LastName { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Title { get; set; }

        [Required(ErrorMessage = "Required")]
        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        [Required(ErrorMessage = "Required")]
        public string City { get; set; }

        [Required(ErrorMessage = "Required")]
        public int SelectedState { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Zip { get; set; }

        [Required(ErrorMessage = "Required")]
        public string WorkPhone { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Email { get; set; }
    }

    #endregion

    /// <summary>
    /// Because this class is non-generic and in this namespace, the bare name KeyValuePair here
    /// means this int-keyed class. KeyValuePair&lt;TKey, TValue&gt; still resolves to the generic
    /// struct from System.Collections.Generic.
    /// </summary>
    public class KeyValuePair
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Like KeyValuePair but with a string Key. It is the element type of the option lists in
    /// DualProviderModel and DualParentModel.
    /// </summary>
    public class ValueValuePair
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    #region Table Models

    /// <summary>
    /// Each row links one SurveyCodeId to one RaceId under its own DualChildRaceId key, so a survey
    /// code with several races takes several rows. Each row has its own OtherExplanation.
    /// </summary>
    public class DualChildRace
    {
        public int DualChildRaceId { get; set; }
        public int SurveyCodeId { get; set; }
        public int RaceId { get; set; }
        public string OtherExplanation { get; set; }
        public bool Active { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn is required while ModifiedOn is DateTime?, so a row can exist with no
        /// modification stamp.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        
        /// <summary>
        /// These navigation properties are virtual, so Entity Framework can override them in proxy
        /// types and load the related Race and SurveyCode on first access when lazy loading is
        /// enabled.
        /// </summary>
        public virtual Race Race { get; set; }
        public virtual SurveyCode SurveyCode { get; set; }        
    }

    /// <summary>
    /// Holds one set of parent and child demographics per row. Ages are ints here, though
    /// DualDemographicsModel holds them as strings.
    /// </summary>
    public class DualDemographic
    {
        public int DualDemographicsId { get; set; }
        public int SurveyCodeId { get; set; }
        public int ParentGenderId { get; set; }
        public int ParentAge { get; set; }
        public int ChildGenderId { get; set; }
        public int ChildAge { get; set; }
        public bool Active { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Two navigation properties point to Gender, matching the two keys ParentGenderId and
        /// ChildGenderId. Nothing in this class says which property name pairs with which key.
        /// </summary>
        public virtual Gender Gender { get; set; }
        public virtual Gender Gender1 { get; set; }
        public virtual SurveyCode SurveyCode { get; set; }

    }

    /// <summary>
    /// Has the same columns and navigation properties as DualChildRace, for the parent side.
    /// </summary>
    public class DualParentRace
    {
        public int DualParentRaceId { get; set; }
        public int SurveyCodeId { get; set; }
        public int RaceId { get; set; }
        public string OtherExplanation { get; set; }
        public bool Active { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        public virtual Race Race { get; set; }
        public virtual SurveyCode SurveyCode { get; set; }
    }

    /// <summary>
    /// Holds the stored form of DualParentModel's answers for one survey code. Its Recommended and
    /// Received flags are nullable, so a column can hold no answer as well as true or false.
    /// </summary>
    public class DualParentSurvey
    {
        public int DualParentSurveyId { get; set; }
        public int SurveyCodeId { get; set; }
        public int SurveyAgeId { get; set; }
        public bool? TdapRecommended { get; set; }
        public bool? MenACWYRecommended { get; set; }
        public bool? MenBRecommended { get; set; }
        public bool? HPVRecommended { get; set; }
        public int? TdapOrder { get; set; }
        public int? MenACWYOrder { get; set; }
        public int? MenBOrder { get; set; }
        public int? HPVOrder { get; set; }
        public bool? TdapReceived { get; set; }
        public bool? MenACWYReceived { get; set; }
        public bool? MenBReceived { get; set; }
        public bool? HPVReceived { get; set; }
        public string TdapNotReceivedReason { get; set; }
        public string MenACWYNotReceivedReason { get; set; }
        public string MenBNotReceivedReason { get; set; }
        public string HPVNotReceivedReason { get; set; }
        public string ShotRecommendation { get; set; }
        public string ShotImpression { get; set; }
        public string AllShotsRecommendation { get; set; }
        public string AskProviderQuestions { get; set; }
        public string QuestionEffectiveness { get; set; }
        public string EverDelayed { get; set; }
        public string CanDiscuss { get; set; }
        /// <summary>
        /// Like the other table classes, each row carries an Active flag plus Created and Modified
        /// audit columns, with only ModifiedOn nullable.
        /// </summary>
        public bool Active { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        public virtual SurveyAge SurveyAge { get; set; }
        public virtual SurveyCode SurveyCode { get; set; }
    }

    #endregion
}
