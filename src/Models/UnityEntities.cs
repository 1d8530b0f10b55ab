/*
 * Declares the entity classes for states, survey ages and survey codes, and an Entity Framework 6
 * context that exposes them and the other entity types as queryable sets. Each entity constructor
 * fills its collection navigation properties with empty HashSets, so related objects can be added
 * to a new entity before it is saved. The navigation properties are virtual, which lets Entity
 * Framework put in proxies that load related rows the first time they are read. The context reads
 * its model and connection from a named configuration entry instead of building a model from these
 * classes.
 */
using System;
using System.Collections.Generic;

namespace Unity_MVC6.Models
{
    public class State
    {
        /// <summary>
        /// Starts the collection empty, so callers can add to Providers without a null check.
        /// </summary>
        public State()
        {
            Providers = new HashSet<Provider>();
        }
    
        public int StateId { get; set; }
        public string State1 { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// CreatedOn is required, while ModifiedOn below is nullable and can stay unset.
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        /// <summary>
        /// Virtual so a lazy-loading proxy can fill it with the related providers the first time it
        /// is read.
        /// </summary>
        public virtual ICollection<Provider> Providers { get; set; }
    }

    public class SurveyAge
    {
        /// <summary>
        /// Starts all three collections empty for the same reason as the State constructor.
        /// </summary>
        public SurveyAge()
        {
            DualParentSurveys = new HashSet<DualParentSurvey>();
            DualProviderSurveys = new HashSet<DualProviderSurvey>();
            SurveyCodes = new HashSet<SurveyCode>();
        }
    
        public int SurveyAgeId { get; set; }
        public string SurveyAge1 { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        public virtual ICollection<DualParentSurvey> DualParentSurveys { get; set; }
        public virtual ICollection<DualProviderSurvey> DualProviderSurveys { get; set; }
        public virtual ICollection<SurveyCode> SurveyCodes { get; set; }
    }

    /// <summary>
    /// Links one practice, provider, user and survey age to the parent and provider survey rows
    /// that hang off it.
    /// </summary>
    public class SurveyCode
    {
        public SurveyCode()
        {
            DualChildRaces = new HashSet<DualChildRace>();
            DualDemographics = new HashSet<DualDemographic>();
            DualParentRaces = new HashSet<DualParentRace>();
            DualParentSurveys = new HashSet<DualParentSurvey>();
            DualProviderSurveys = new HashSet<DualProviderSurvey>();
        }
    
        /// <summary>
        /// These ids sit next to the Practice, Provider, SurveyAge and User references below, so a
        /// link can be set by id without loading the related object.
        /// </summary>
        public int SurveyCodeId { get; set; }
        public int PracticeId { get; set; }
        public int ProviderId { get; set; }
        public int UserId { get; set; }
        public int SurveyAgeId { get; set; }
        public int SurveyCode1 { get; set; }
        /// <summary>
        /// Provider and patient progress each come as a started/completed flag with its own
        /// nullable time. Nothing here keeps a flag and its time in step, so code that sets one has
        /// to set the other.
        /// </summary>
        public bool ProviderStarted { get; set; }
        public Nullable<System.DateTime> ProviderStartedTime { get; set; }
        public bool ProviderCompleted { get; set; }
        public Nullable<System.DateTime> ProviderCompletedTime { get; set; }
        public bool PatientStarted { get; set; }
        public Nullable<System.DateTime> PatientStartedTime { get; set; }
        public bool PatientCompleted { get; set; }
        public Nullable<System.DateTime> PatientCompletedTime { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    
        public virtual ICollection<DualChildRace> DualChildRaces { get; set; }
        public virtual ICollection<DualDemographic> DualDemographics { get; set; }
        public virtual ICollection<DualParentRace> DualParentRaces { get; set; }
        public virtual ICollection<DualParentSurvey> DualParentSurveys { get; set; }
        public virtual ICollection<DualProviderSurvey> DualProviderSurveys { get; set; }
        /// <summary>
        /// Single references, virtual for the same lazy loading as the collections above.
        /// </summary>
        public virtual Practice Practice { get; set; }
        public virtual Provider Provider { get; set; }
        public virtual SurveyAge SurveyAge { get; set; }
        public virtual User User { get; set; }
    }

    public class UnityEntities : System.Data.Entity.DbContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework look the connection string up only in
        /// configuration and fail if it is missing, instead of treating the text as a database
        /// name.
        /// </summary>
        public UnityEntities()
            : base("name=UnityEntities")
        {
        }
    
        /// <summary>
        /// Entity Framework calls this only when it would build the model from the classes by
        /// convention. Throwing stops that path, so a connection string without model metadata
        /// fails at once instead of quietly producing a different model.
        /// </summary>
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            throw new System.Data.Entity.Infrastructure.UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each set is virtual, so a derived context can replace it. Queries through a set run
        /// against whatever table the loaded model maps to that entity type.
        /// </summary>
        public virtual System.Data.Entity.DbSet<AVPS11To12EmployeeInteraction> AVPS11To12EmployeeInteraction { get; set; }
        public virtual System.Data.Entity.DbSet<AVPS11To12WellVisit> AVPS11To12WellVisit { get; set; }
        public virtual System.Data.Entity.DbSet<AVPS16EmployeeInteraction> AVPS16EmployeeInteraction { get; set; }
        public virtual System.Data.Entity.DbSet<AVPS16WellVisit> AVPS16WellVisit { get; set; }
        public virtual System.Data.Entity.DbSet<AVPSAgeGoal> AVPSAgeGoals { get; set; }
        public virtual System.Data.Entity.DbSet<AVPSDemographic> AVPSDemographics { get; set; }
        public virtual System.Data.Entity.DbSet<AVPSDiscussion> AVPSDiscussions { get; set; }
        public virtual System.Data.Entity.DbSet<AVPSEmployeeType> AVPSEmployeeTypes { get; set; }
        public virtual System.Data.Entity.DbSet<AVPSGenderDifference> AVPSGenderDifferences { get; set; }
        public virtual System.Data.Entity.DbSet<AVPSGenderLikelihood> AVPSGenderLikelihoods { get; set; }
        public virtual System.Data.Entity.DbSet<AVPSInteractionType> AVPSInteractionTypes { get; set; }
        public virtual System.Data.Entity.DbSet<AVPSVisitTime> AVPSVisitTimes { get; set; }
        public virtual System.Data.Entity.DbSet<DualChildRace> DualChildRaces { get; set; }
        public virtual System.Data.Entity.DbSet<DualDemographic> DualDemographics { get; set; }
        public virtual System.Data.Entity.DbSet<DualParentRace> DualParentRaces { get; set; }
        public virtual System.Data.Entity.DbSet<DualParentSurvey> DualParentSurveys { get; set; }
        public virtual System.Data.Entity.DbSet<DualProviderSurvey> DualProviderSurveys { get; set; }
        public virtual System.Data.Entity.DbSet<Gender> Genders { get; set; }
        public virtual System.Data.Entity.DbSet<Practice> Practices { get; set; }
        public virtual System.Data.Entity.DbSet<Provider> Providers { get; set; }
        public virtual System.Data.Entity.DbSet<ProviderRace> ProviderRaces { get; set; }
        public virtual System.Data.Entity.DbSet<Race> Races { get; set; }
        public virtual System.Data.Entity.DbSet<State> States { get; set; }
        public virtual System.Data.Entity.DbSet<SurveyAge> SurveyAges { get; set; }
        public virtual System.Data.Entity.DbSet<SurveyCode> SurveyCodes { get; set; }
        public virtual System.Data.Entity.DbSet<User> Users { get; set; }
        public virtual System.Data.Entity.DbSet<webpages_Membership> webpages_Membership { get; set; }
        public virtual System.Data.Entity.DbSet<webpages_OAuthMembership> webpages_OAuthMembership { get; set; }
        public virtual System.Data.Entity.DbSet<webpages_Roles> webpages_Roles { get; set; }
    }
}
