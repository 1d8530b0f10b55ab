/*
 * Static data-access layer over the UnityEntities Entity Framework context, grouped into nested
 * classes by operation: single-row lookups, inserts, updates, status-filtered list queries, a few
 * special queries, and a change-tracker rollback helper. Apart from RoleForUser, which asks the
 * ASP.NET role provider, each public method creates its own context, runs one query or one
 * SaveChanges, and disposes that context before returning. Failures are reported through the out
 * ErrorMessage string, and an empty ErrorMessage is how a caller tells success from failure. No
 * state is shared between calls, so the methods can be called in any order. Inserts stamp
 * CreatedBy/CreatedOn, updates stamp ModifiedBy/ModifiedOn from WebSecurity's current user and the
 * server's local clock, and every failed save is handed to EntityRollBack before disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebMatrix.WebData;
using System.Web.Security;
namespace Unity_MVC6.Models
{
    /// <summary>
    /// Container only: it holds the Status filter enum and the nested static classes, and has no
    /// fields or instance members, so nothing is cached from one call to the next.
    /// </summary>
    public class Repository
    {
        /// <summary>
        /// Filter passed to the GetAll list methods and to GetCustom.ProvidersByPractice. Most of
        /// them map Active to rows whose Active flag is true, Inactive to rows where it is false,
        /// and All to no filter. GetAll.SurveyCodes maps the values to survey completion instead.
        /// </summary>
        public enum Status
        {
            Active,
            Inactive,
            /// <summary>
            /// The methods test these values in two different orders. Those that test All first
            /// treat any other value as Inactive. Those that test Active and then Inactive treat
            /// any other value as All. For the three defined values both orders give the same
            /// result; they differ only for a value cast from an out-of-range integer.
            /// </summary>
            All
        }
        /// <summary>
        /// Single-row lookups. Each method returns the entity or null, and a null result always
        /// comes with a non-empty ErrorMessage: either the method's own not-found text or the
        /// message of whatever the query threw.
        /// </summary>
        public static class Get
        {

            /// <summary>
            /// Gets User by userid
            /// </summary>
            /// <param name="UserId"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static User User(int UserId, out string ErrorMessage)
            {
                // A fresh context per call, disposed before returning. The returned User is not
                // tracked by any live context, so editing it saves nothing. To persist a change,
                // pass it to Update.User, which reloads the row by UserId and copies the values
                // across.
                UnityEntities q = new UnityEntities();
                // This placeholder is always replaced by the query result or by null, so callers
                // never receive an empty new User.
                User u = new User();
                ErrorMessage = String.Empty;
                try
                {
                    // FirstOrDefault yields null when no row has this UserId. The comparison runs
                    // in the database, not in memory.
                    u = q.Users.Where(x => x.UserId == UserId).FirstOrDefault();
                    // Not-found is turned into an exception so that it and any database error go
                    // through the single catch below. That catch is what fills ErrorMessage and
                    // forces the null result.
                    if (u == null) { throw new Exception("User Not Found"); }
                }
                catch (Exception ex)
                {
                    // Example: UserId 999 with no matching row returns null with ErrorMessage
                    // "User Not Found". A failed connection also returns null, with the provider's
                    // own message instead.
                    ErrorMessage = ex.Message;
                    u = null;
                }
                // Dispose sits outside the try but is still reached on every path, because the
                // catch handles every exception and does not rethrow.
                q.Dispose();
                return u;
            }

            /// <summary>
            /// Get Role by rolename
            /// </summary>
            /// <param name="RoleName"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static webpages_Roles Role(string RoleName, out string ErrorMessage)
            {
                // Same shape as Get.User: one context per call, and null plus ErrorMessage on
                // failure. Lookup is by role name rather than id.
                UnityEntities q = new UnityEntities();
                webpages_Roles u = new webpages_Roles();
                ErrorMessage = String.Empty;
                try
                {
                    // The name comparison runs in the database, so case sensitivity follows the
                    // database's comparison rules. If several roles shared a name, FirstOrDefault
                    // would return whichever row the database yields first.
                    u = q.webpages_Roles.Where(r => r.RoleName == RoleName).FirstOrDefault();
                    // The not-found text here is "Role not found", with a lower-case n, unlike the
                    // User and Practice lookups. Code that compares ErrorMessage text has to match
                    // exactly.
                    if (u == null) { throw new Exception("Role not found"); }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    u = null;
                }
                q.Dispose();
                return u;
            }

            /// <summary>
            /// Get Role by roleid
            /// </summary>
            /// <param name="RoleId"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static webpages_Roles Role(int RoleId, out string ErrorMessage)
            {
                // Overload of Role taking the integer RoleId. C# chooses between the two Role
                // methods by argument type, so Role("x", out e) and Role(3, out e) run different
                // queries but report failure the same way.
                UnityEntities q = new UnityEntities();
                webpages_Roles u = new webpages_Roles();
                ErrorMessage = String.Empty;
                try
                {
                    // Matches on RoleId only. A missing id gives null with "Role not found",
                    // exactly as the by-name overload does.
                    u = q.webpages_Roles.Where(r => r.RoleId == RoleId).FirstOrDefault();
                    if (u == null) { throw new Exception("Role not found"); }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    u = null;
                }
                q.Dispose();
                return u;
            }

            /// <summary>
            /// Get practice by id
            /// </summary>
            /// <param name="PracticeId"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static Practice Practice(int PracticeId, out string ErrorMessage)
            {
                // Looks up a practice by PracticeId. Both active and inactive practices can be
                // returned, because no Active filter is applied.
                UnityEntities q = new UnityEntities();
                Practice u = new Practice();
                ErrorMessage = String.Empty;
                try
                {
                    // No Active test here, unlike GetAll.Practices(Status.Active), so a
                    // deactivated practice is still found by id.
                    u = q.Practices.Where(p => p.PracticeId == PracticeId).FirstOrDefault();
                    // Example: PracticeId 0 with no such row returns null and "Practice Not
                    // Found".
                    if (u == null) { throw new Exception("Practice Not Found"); }
                }
                catch(Exception ex)
                {
                    ErrorMessage = ex.Message;
                    u = null;
                }
                q.Dispose();
                return u;
            }

            /// <summary>
            /// Get Survey Age by Id
            /// </summary>
            /// <param name="SurveyAgeId"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static SurveyAge SurveyAge(int SurveyAgeId, out string ErrorMessage)
            {
                // Looks up one SurveyAge row by id, regardless of its Active flag. Follows the
                // same null-plus-message failure contract as the other Get methods.
                UnityEntities q = new UnityEntities();
                SurveyAge u = new SurveyAge();
                ErrorMessage = String.Empty;
                try
                {
                    // The lambda variable sa is only the row being tested. Any SurveyAge whose
                    // SurveyAgeId equals the argument matches.
                    u = q.SurveyAges.Where(sa => sa.SurveyAgeId == SurveyAgeId).FirstOrDefault();
                    if (u == null) { throw new Exception("Survey Age Not Found"); }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    u = null;
                }
                q.Dispose();
                return u;
            }

            /// <summary>
            /// Get Survey Code by id
            /// </summary>
            /// <param name="SurveyCodeId"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static SurveyCode SurveyCode(int SurveyCodeId, out string ErrorMessage)
            {
                // Looks up one survey code by id. No filter on its started or completed flags is
                // applied, so finished codes are returned too.
                UnityEntities q = new UnityEntities();
                SurveyCode u = new SurveyCode();
                ErrorMessage = String.Empty;
                try
                {
                    // Matches on SurveyCodeId alone. The user, practice and provider columns that
                    // CheckForCodeDuplicate tests play no part here.
                    u = q.SurveyCodes.Where(sc => sc.SurveyCodeId == SurveyCodeId).FirstOrDefault();
                    if (u == null) { throw new Exception("Survey Code Not Found"); }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    u = null;
                }
                q.Dispose();
                return u;
            }

            /// <summary>
            /// Get Provider by provider id
            /// </summary>
            /// <param name="ProviderId"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static Provider Provider(int ProviderId, out string ErrorMessage)
            {
                // Looks up one provider by id, whatever its Active flag or practice.
                // GetCustom.ProvidersByPractice is the query that filters by practice.
                UnityEntities q = new UnityEntities();
                Provider u = new Provider();
                ErrorMessage = String.Empty;
                try
                {
                    u = q.Providers.Where(p => p.ProviderId == ProviderId).FirstOrDefault();
                    // A missing provider returns null with "Provider Not Found". Callers must test
                    // for null before reading fields.
                    if (u == null) { throw new Exception("Provider Not Found"); }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    u = null;
                }
                q.Dispose();
                return u;
            }


        }

        /// <summary>
        /// Inserts. Each method stamps audit fields on the caller's own object, adds that same
        /// object to a new context, and saves once. The caller's instance is modified in place, so
        /// after the call its CreatedBy, CreatedOn and, where set, Active reflect the stamps even
        /// if the save failed.
        /// </summary>
        public static class Add
        {
            #region Administrator Options

            /// <summary>
            /// Add new practice
            /// </summary>
            /// <param name="InboundPractice"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int Practice(Practice InboundPractice, out string ErrorMessage)
            {
                // One context per insert, so each call commits, or fails, on its own. Inserts made
                // through separate calls are not grouped into one transaction.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    // Active is forced to true whatever the caller set, so a practice cannot be
                    // created inactive here. Deactivation has to go through Update.Practice, which
                    // copies Active from its input.
                    InboundPractice.Active = true; //set default value
                    // CreatedBy comes from WebSecurity's name for the user of the current request,
                    // not from the caller's object.
                    InboundPractice.CreatedBy = WebSecurity.CurrentUserName; //set default value to currentuser
                    // DateTime.Now is the web server's local time, not UTC. Comparisons against
                    // these stamps need to use the same clock.
                    InboundPractice.CreatedOn = DateTime.Now; //set default date to now
                    // Add only marks the object as Added in the change tracker. Nothing reaches
                    // the database until SaveChanges.
                    u.Practices.Add(InboundPractice); //add practice to entity collection
                    // SaveChanges first runs EF validation, which raises
                    // DbEntityValidationException, and then the INSERT, whose database errors come
                    // as DbUpdateException. Both specific catches must come before the general
                    // Exception catch for the compiler to accept them.
                    u.SaveChanges(); //save
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    // The loops visit every invalid entity and every message, but each pass
                    // overwrites ErrorMessage, so only the last message survives. Example: two
                    // failing properties on the practice leave only the second reported message.
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    // RollBack detaches the practice that was marked Added, so the change tracker
                    // has nothing pending when the context is disposed two lines later.
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    // GetBaseException follows InnerException to the innermost exception. For a
                    // failed INSERT that is usually the database's own message, such as a
                    // constraint violation, rather than EF's generic wrapper text.
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    // Any other exception, for example from WebSecurity or from opening the
                    // connection, lands here with its own message and gets the same rollback.
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }


                // Reached after success and after every catch, because none of them rethrows.
                u.Dispose();
                // The id is read from the caller's object after the save attempt. On success it
                // carries the key of the inserted row. On failure it holds whatever the caller
                // supplied, so callers must check ErrorMessage rather than the returned number.
                return InboundPractice.PracticeId;
            }

            /// <summary>
            /// Add a new provider
            /// </summary>
            /// <param name="InboundProvider"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int Provider(Provider InboundProvider, out string ErrorMessage)
            {
                // Unlike the other inserts, this one does not set Active, so the new provider
                // keeps the caller's value. GetAll.Providers(Status.Active) lists it only if that
                // value was true.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    // Audit stamps only; PracticeId and the other values are saved exactly as the
                    // caller set them.
                    InboundProvider.CreatedBy = WebSecurity.CurrentUserName;
                    InboundProvider.CreatedOn = DateTime.Now;
                    u.Providers.Add(InboundProvider);
                    // A provider whose PracticeId names no practice fails here if the database
                    // enforces that relation. Its message then arrives through the
                    // DbUpdateException catch.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    // Same rollback as Practice: the Added provider is detached so nothing stays
                    // queued.
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    // Database-side failures report the innermost message, as in the other
                    // inserts.
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }


                u.Dispose();
                // Returns the caller's ProviderId after the attempt. It is meaningful only when
                // ErrorMessage is empty.
                return InboundProvider.ProviderId;
            }

            /// <summary>
            /// Add a new survey code
            /// </summary>
            /// <param name="InboundSurveyCode"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int SurveyCode(SurveyCode InboundSurveyCode, out string ErrorMessage)
            {
                // Inserts a survey code with Active forced to true. Any started or completed flags
                // the caller set are saved as given. GetCustom.CheckForCodeDuplicate looks for an
                // untouched code with the same user, practice, provider and age, but this method
                // does not call it, so a duplicate check has to happen before the insert.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundSurveyCode.Active = true;
                    InboundSurveyCode.CreatedBy = WebSecurity.CurrentUserName;
                    InboundSurveyCode.CreatedOn = DateTime.Now;
                    u.SurveyCodes.Add(InboundSurveyCode);
                    // One row per call. Nothing here prevents two identical codes from being saved
                    // if the caller skips the duplicate check.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    // On validation failure, ErrorMessage holds the last reported property message
                    // and the Added entry is detached.
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }


                u.Dispose();
                // The returned SurveyCodeId is what later lookups, such as Get.SurveyCode and
                // Update.SurveyCode, use to find this row.
                return InboundSurveyCode.SurveyCodeId;
            }

            #endregion

            /// <summary>
            /// Add provider race for avps (visit code)
            /// </summary>
            /// <param name="InboundProviderRace"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int ProviderRace(ProviderRace InboundProviderRace, out string ErrorMessage)
            {
                // Inserts a ProviderRace row with Active forced to true and audit stamps added. It
                // has the same error contract as the other inserts: the caller's id is returned
                // and ErrorMessage signals failure.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundProviderRace.Active = true;
                    InboundProviderRace.CreatedBy = WebSecurity.CurrentUserName;
                    InboundProviderRace.CreatedOn = DateTime.Now;
                    u.ProviderRaces.Add(InboundProviderRace);
                    // Any validation or database error here leaves the caller's object stamped but
                    // unsaved, and it is detached by the rollback below.
                    u.SaveChanges();
                }
                
                
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            // Only the last validation message is kept, as in every insert in this
                            // class.
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // On failure ProviderRaceId is the caller's original value, so test ErrorMessage
                // first.
                return InboundProviderRace.ProviderRaceId;
            }
            /// <summary>
            /// Add avps demographics
            /// </summary>
            /// <param name="InboundAVPSDemographics"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int AVPSDemographics(AVPSDemographic InboundAVPSDemographics, out string ErrorMessage)
            {
                // Inserts an AVPSDemographic row. The method name is plural but it saves exactly
                // one object per call.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundAVPSDemographics.Active = true;
                    InboundAVPSDemographics.CreatedBy = WebSecurity.CurrentUserName;
                    InboundAVPSDemographics.CreatedOn = DateTime.Now;
                    // The context's set is AVPSDemographics, while the entity type is
                    // AVPSDemographic; the key read back below is AVPSDemographicsId.
                    u.AVPSDemographics.Add(InboundAVPSDemographics);
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // The key property name carries the plural "Demographics" even though the entity
                // type is singular.
                return InboundAVPSDemographics.AVPSDemographicsId;
            }
            /// <summary>
            /// Add avps age goal
            /// </summary>
            /// <param name="InboundAVPSAgeGoal"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int AVPSAgeGoal(AVPSAgeGoal InboundAVPSAgeGoal, out string ErrorMessage)
            {
                // Inserts one AVPSAgeGoal, forcing Active to true. It follows the same stamp, add,
                // save and rollback sequence as the other inserts.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundAVPSAgeGoal.Active = true;
                    InboundAVPSAgeGoal.CreatedBy = WebSecurity.CurrentUserName;
                    InboundAVPSAgeGoal.CreatedOn = DateTime.Now;
                    u.AVPSAgeGoals.Add(InboundAVPSAgeGoal);
                    // Validation runs before any SQL is sent, so a validation failure never
                    // touches the database.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // Returns AVPSAgeGoalId from the caller's object after the attempt.
                return InboundAVPSAgeGoal.AVPSAgeGoalId;
            }

            /// <summary>
            /// Add avps discussion
            /// </summary>
            /// <param name="InboundAVPSDiscussion"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int AVPSDiscussion(AVPSDiscussion InboundAVPSDiscussion, out string ErrorMessage)
            {
                // Inserts one AVPSDiscussion with Active forced to true and creation stamps from
                // the current request's user and the local clock.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundAVPSDiscussion.Active = true;
                    InboundAVPSDiscussion.CreatedBy = WebSecurity.CurrentUserName;
                    InboundAVPSDiscussion.CreatedOn = DateTime.Now;
                    u.AVPSDiscussions.Add(InboundAVPSDiscussion);
                    // DbUpdateException from this save is reported by its innermost message; every
                    // other exception type is reported by its own message.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // A zero or caller-supplied id together with a non-empty ErrorMessage means
                // nothing was saved.
                return InboundAVPSDiscussion.AVPSDiscussionId;
            }
            /// <summary>
            /// Add avps 11 to 12 interaction
            /// </summary>
            /// <param name="InboundAVPS11To12EmployeeInteraction"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int AVPS11To12EmployeeInteraction(AVPS11To12EmployeeInteraction InboundAVPS11To12EmployeeInteraction, out string ErrorMessage)
            {
                // Inserts one AVPS11To12EmployeeInteraction row. The context's set for this entity
                // is named without a plural.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundAVPS11To12EmployeeInteraction.Active = true;
                    InboundAVPS11To12EmployeeInteraction.CreatedBy = WebSecurity.CurrentUserName;
                    InboundAVPS11To12EmployeeInteraction.CreatedOn = DateTime.Now;
                    // The set name matches the entity name exactly, unlike most sets in this
                    // context, which are pluralised.
                    u.AVPS11To12EmployeeInteraction.Add(InboundAVPS11To12EmployeeInteraction);
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // The key is AVPS11To12EmployeeInteractionId, read from the caller's object as in
                // the other inserts.
                return InboundAVPS11To12EmployeeInteraction.AVPS11To12EmployeeInteractionId;
            }
            /// <summary>
            /// Add avps 11 to 12 well visit
            /// </summary>
            /// <param name="InboundAVPS11To12WellVisit"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int AVPS11To12WellVisit(AVPS11To12WellVisit InboundAVPS11To12WellVisit, out string ErrorMessage)
            {
                // Inserts one AVPS11To12WellVisit row with Active forced true and creation stamps.
                // The set is again named in the singular.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundAVPS11To12WellVisit.Active = true;
                    InboundAVPS11To12WellVisit.CreatedBy = WebSecurity.CurrentUserName;
                    InboundAVPS11To12WellVisit.CreatedOn = DateTime.Now;
                    u.AVPS11To12WellVisit.Add(InboundAVPS11To12WellVisit);
                    // If this save fails, RollBack in the matching catch detaches the entity
                    // before the context is disposed.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // Returns the caller's AVPS11To12WellVisitId; check ErrorMessage to know whether
                // it refers to a saved row.
                return InboundAVPS11To12WellVisit.AVPS11To12WellVisitId;
            }
            /// <summary>
            /// Add avps 16 employee interaction
            /// </summary>
            /// <param name="InboundAVPS16EmployeeInteraction"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int AVPS16EmployeeInteraction(AVPS16EmployeeInteraction InboundAVPS16EmployeeInteraction, out string ErrorMessage)
            {
                // Inserts one AVPS16EmployeeInteraction row. The structure is identical to the
                // 11To12 variant; only the entity type and its set differ.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundAVPS16EmployeeInteraction.Active = true;
                    InboundAVPS16EmployeeInteraction.CreatedBy = WebSecurity.CurrentUserName;
                    InboundAVPS16EmployeeInteraction.CreatedOn = DateTime.Now;
                    u.AVPS16EmployeeInteraction.Add(InboundAVPS16EmployeeInteraction);
                    // Same failure handling as every insert: the last validation message, or the
                    // innermost database message, or the raw exception message.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // The returned AVPS16EmployeeInteractionId is valid only when ErrorMessage is
                // empty.
                return InboundAVPS16EmployeeInteraction.AVPS16EmployeeInteractionId;
            }
            /// <summary>
            /// Add avps 16 well visit
            /// </summary>
            /// <param name="InboundAVPS16WellVisit"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int AVPS16WellVisit(AVPS16WellVisit InboundAVPS16WellVisit, out string ErrorMessage)
            {
                // Inserts one AVPS16WellVisit row, stamping Active, CreatedBy and CreatedOn before
                // adding it to the singular-named set.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundAVPS16WellVisit.Active = true;
                    InboundAVPS16WellVisit.CreatedBy = WebSecurity.CurrentUserName;
                    InboundAVPS16WellVisit.CreatedOn = DateTime.Now;
                    u.AVPS16WellVisit.Add(InboundAVPS16WellVisit);
                    // A failed save leaves the caller's object holding the stamps but detached
                    // from the disposed context.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // Returns AVPS16WellVisitId from the caller's object after the attempt.
                return InboundAVPS16WellVisit.AVPS16WellVisitId;
            }

            /// <summary>
            /// Add dual parent race
            /// </summary>
            /// <param name="InboundDualParentRace"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int DualParentRace(DualParentRace InboundDualParentRace, out string ErrorMessage)
            {
                // Inserts one DualParentRace row, with Active forced true and creation stamps
                // taken from the request user and the local clock.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundDualParentRace.Active = true;
                    InboundDualParentRace.CreatedBy = WebSecurity.CurrentUserName;
                    InboundDualParentRace.CreatedOn = DateTime.Now;
                    u.DualParentRaces.Add(InboundDualParentRace);
                    // One SaveChanges per call, so a parent race and a child race saved through
                    // the two methods are committed separately.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // DualParentRaceId is read back after the attempt; pair it with ErrorMessage.
                return InboundDualParentRace.DualParentRaceId;
            }
            /// <summary>
            /// add dual race for child
            /// </summary>
            /// <param name="InboundDualChildRace"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int DualChildRace(DualChildRace InboundDualChildRace, out string ErrorMessage)
            {
                // Inserts one DualChildRace row. It mirrors DualParentRace except for the entity
                // type and set.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundDualChildRace.Active = true;
                    InboundDualChildRace.CreatedBy = WebSecurity.CurrentUserName;
                    InboundDualChildRace.CreatedOn = DateTime.Now;
                    u.DualChildRaces.Add(InboundDualChildRace);
                    // Validation, then INSERT; either failure lands in the matching catch below
                    // and triggers the rollback.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // Returns DualChildRaceId from the caller's object.
                return InboundDualChildRace.DualChildRaceId;
            }

            /// <summary>
            /// Add dual parent/child demographic
            /// </summary>
            /// <param name="InboundDualDemographic"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int DualDemographic(DualDemographic InboundDualDemographic, out string ErrorMessage)
            {
                // Inserts one DualDemographic row. The returned key property is
                // DualDemographicsId, which is plural although the entity type is singular.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundDualDemographic.Active = true;
                    InboundDualDemographic.CreatedBy = WebSecurity.CurrentUserName;
                    InboundDualDemographic.CreatedOn = DateTime.Now;
                    u.DualDemographics.Add(InboundDualDemographic);
                    // Audit stamps are set before this save, so they are present on the object
                    // whether or not the save succeeds.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // The key name differs from the entity name by the trailing s; code that reads the
                // id elsewhere has to use DualDemographicsId.
                return InboundDualDemographic.DualDemographicsId;
            }

            /// <summary>
            /// add dual parent survey
            /// </summary>
            /// <param name="InboundDualParentSurvey"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int DualParentSurvey(DualParentSurvey InboundDualParentSurvey, out string ErrorMessage)
            {
                // Inserts one DualParentSurvey row with Active forced true and creation stamps.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundDualParentSurvey.Active = true;
                    InboundDualParentSurvey.CreatedBy = WebSecurity.CurrentUserName;
                    InboundDualParentSurvey.CreatedOn = DateTime.Now;
                    u.DualParentSurveys.Add(InboundDualParentSurvey);
                    // If saving fails, ErrorMessage receives one message only, even when several
                    // validation errors exist.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // Returns DualParentSurveyId after the attempt.
                return InboundDualParentSurvey.DualParentSurveyId;
            }
            /// <summary>
            /// add dual provider survey
            /// </summary>
            /// <param name="InboundDualProviderSurvey"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static int DualProviderSurvey(DualProviderSurvey InboundDualProviderSurvey, out string ErrorMessage)
            {
                // Inserts one DualProviderSurvey row, using the same stamp, add, save and rollback
                // sequence as every other insert in this class.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                try
                {
                    InboundDualProviderSurvey.Active = true;
                    InboundDualProviderSurvey.CreatedBy = WebSecurity.CurrentUserName;
                    InboundDualProviderSurvey.CreatedOn = DateTime.Now;
                    u.DualProviderSurveys.Add(InboundDualProviderSurvey);
                    // Database errors here surface through GetBaseException, giving the innermost
                    // message.
                    u.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    foreach (var eve in ee.EntityValidationErrors)
                    {
                        foreach (var errors in eve.ValidationErrors)
                        {
                            ErrorMessage = errors.ErrorMessage;
                        }
                    }
                    EntityRollBack.RollBack(u);

                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    EntityRollBack.RollBack(u);
                }

                u.Dispose();
                // Returns DualProviderSurveyId from the caller's object; it is only meaningful
                // with an empty ErrorMessage.
                return InboundDualProviderSurvey.DualProviderSurveyId;
            }

        }

        /// <summary>
        /// Updates load the stored row by the inbound object's key, copy every scalar value from
        /// the inbound object onto it, stamp ModifiedBy and ModifiedOn, and save once. They return
        /// true only when SaveChanges completes, and false with ErrorMessage otherwise.
        /// </summary>
        public static class Update
        {
            #region Administrator Options

            /// <summary>
            /// update user
            /// </summary>
            /// <param name="InboundUser"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static bool User(User InboundUser, out string ErrorMessage)
            {
                // One context per call. The loaded row is tracked by this context, and the inbound
                // object is never attached to it.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                // r starts false and is set true only after a successful save, so every early exit
                // through a catch reports failure.
                bool r = false;
                User UpdateUser = new User();
                try
                {
                    // Loading the stored row gives EF its database values as the originals, so
                    // SaveChanges can compare them with the values copied in below.
                    UpdateUser = u.Users.Where(x => x.UserId == InboundUser.UserId).FirstOrDefault();
                    if (!String.IsNullOrEmpty(ErrorMessage)) { throw new Exception(ErrorMessage); }
                    // SetValues copies every matching scalar property from InboundUser, including
                    // CreatedBy, CreatedOn and Active. The inbound object therefore has to carry
                    // the full current record: an InboundUser built with only UserId and Email set
                    // would overwrite every other mapped column with that type's default.
                    u.Entry(UpdateUser).CurrentValues.SetValues(InboundUser);
                    // Stamped after SetValues so that whatever ModifiedBy and ModifiedOn the
                    // inbound object carried cannot override the audit values.
                    UpdateUser.ModifiedBy = WebSecurity.CurrentUserName;
                    UpdateUser.ModifiedOn = DateTime.Now;
                    // Validation runs on the loaded, updated entity, not on the inbound object.
                    u.SaveChanges();
                    r = true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    // Unlike the inserts, a validation failure here reports the innermost
                    // exception's message instead of the individual property messages.
                    ErrorMessage = ee.GetBaseException().Message;
                    // RollBack restores the loaded row's original values on the tracked entity and
                    // marks it Unchanged before disposal.
                    EntityRollBack.RollBack(u);
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    // Any other exception type, including one raised while copying values or
                    // reading WebSecurity, ends here with r false.
                    ErrorMessage = e.Message;
                    r = false;
                    EntityRollBack.RollBack(u);
                }
                u.Dispose();

                // true means the row was written. false always comes with a non-empty ErrorMessage
                // from one of the catches.
                return r;
            }

            /// <summary>
            /// Update practice
            /// </summary>
            /// <param name="InboundPractice"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static bool Practice(Practice InboundPractice, out string ErrorMessage)
            {
                // Updates a practice by PracticeId. Because Active is copied from the inbound
                // object like any other value, this is the way to deactivate or reactivate a
                // practice.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                bool r = false;
                Practice UpdatePractice = new Practice();
                try
                {
                    // Matches on the inbound PracticeId, so that value must be the id of an
                    // existing row.
                    UpdatePractice = u.Practices.Where(p => p.PracticeId == InboundPractice.PracticeId).FirstOrDefault();
                    if (!String.IsNullOrEmpty(ErrorMessage)) { throw new Exception(ErrorMessage); }
                    // Copies all scalar values from InboundPractice onto the loaded row. Creation
                    // stamps are overwritten with whatever the inbound object holds.
                    u.Entry(UpdatePractice).CurrentValues.SetValues(InboundPractice);
                    UpdatePractice.ModifiedBy = WebSecurity.CurrentUserName;
                    UpdatePractice.ModifiedOn = DateTime.Now;
                    // Only the one practice row is saved; providers linked to it are not loaded or
                    // changed.
                    u.SaveChanges();
                    r = true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    ErrorMessage = ee.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    r = false;
                    EntityRollBack.RollBack(u);
                }
                u.Dispose();

                // Returns the success flag; ErrorMessage explains a false.
                return r;
            }

            /// <summary>
            /// Update Survey Code
            /// </summary>
            /// <param name="InboundSurveyCode"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static bool SurveyCode(SurveyCode InboundSurveyCode, out string ErrorMessage)
            {
                // Updates a survey code by SurveyCodeId. The started and completed flags are
                // copied from the inbound object, so a call that sets both completed flags moves
                // the code from GetAll.SurveyCodes(Active) to the Inactive list.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                bool r = false;
                SurveyCode UpdateSurveyCode = new SurveyCode();
                try
                {
                    // Matches on SurveyCodeId only; user, practice and provider values are then
                    // replaced by the inbound ones.
                    UpdateSurveyCode = u.SurveyCodes.Where(sc => sc.SurveyCodeId == InboundSurveyCode.SurveyCodeId).FirstOrDefault();
                    if (!String.IsNullOrEmpty(ErrorMessage)) { throw new Exception(ErrorMessage); }
                    // Copying ProviderStarted, PatientStarted and the completed flags here also
                    // changes whether CheckForCodeDuplicate counts this code: once any flag is
                    // true it no longer matches.
                    u.Entry(UpdateSurveyCode).CurrentValues.SetValues(InboundSurveyCode);
                    UpdateSurveyCode.ModifiedBy = WebSecurity.CurrentUserName;
                    UpdateSurveyCode.ModifiedOn = DateTime.Now;
                    // One UPDATE for this survey code. Failures are rolled back in the catches
                    // below.
                    u.SaveChanges();
                    r = true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    ErrorMessage = ee.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    r = false;
                    EntityRollBack.RollBack(u);
                }
                u.Dispose();

                // true only after SaveChanges returned without throwing.
                return r;
            }

            /// <summary>
            /// Update provider
            /// </summary>
            /// <param name="InboundProvider"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static bool Provider(Provider InboundProvider, out string ErrorMessage)
            {
                // Updates a provider by ProviderId. Active and PracticeId are copied like every
                // other value, so this can move a provider to another practice or change its
                // Active state.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                bool r = false;
                Provider UpdateProvider = new Provider();
                try
                {
                    // Finds the stored provider by the inbound ProviderId.
                    UpdateProvider = u.Providers.Where(p => p.ProviderId == InboundProvider.ProviderId).FirstOrDefault();
                    if (!String.IsNullOrEmpty(ErrorMessage)) { throw new Exception(ErrorMessage); }
                    // After this copy, GetCustom.ProvidersByPractice lists the provider under the
                    // inbound PracticeId once the save succeeds.
                    u.Entry(UpdateProvider).CurrentValues.SetValues(InboundProvider);
                    UpdateProvider.ModifiedBy = WebSecurity.CurrentUserName;
                    UpdateProvider.ModifiedOn = DateTime.Now;
                    // A PracticeId that names no practice fails here if the database enforces that
                    // relation, and comes back as a DbUpdateException message.
                    u.SaveChanges();
                    r = true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ee)
                {
                    ErrorMessage = ee.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dex)
                {
                    ErrorMessage = dex.GetBaseException().Message;
                    EntityRollBack.RollBack(u);
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    r = false;
                    EntityRollBack.RollBack(u);
                }
                u.Dispose();

                // Returns the success flag for the provider update.
                return r;
            }

            #endregion
        }

        /// <summary>
        /// List queries filtered by Status. Each one is materialised with ToList before its context
        /// is disposed. On error each returns an empty list plus ErrorMessage, so an empty list
        /// alone does not distinguish "no rows" from "query failed"; only ErrorMessage does.
        /// </summary>
        public static class GetAll
        {

            /// <summary>
            /// Get all users
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<User> Users(Status Status, out string ErrorMessage)
            {
                // The list is fully loaded inside this method, so the caller can enumerate it
                // after the context has been disposed.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<User> l = new List<User>();
                try
                {
                    // Inside this method the parameter named Status hides the enum type, but C#
                    // still resolves Status.Active to the enum member because the parameter's type
                    // has the same name.
                    if (Status == Status.Active)
                    {
                        // Active is tested first and Inactive second; any other value, including
                        // All or an out-of-range cast, falls to the final branch and returns every
                        // user.
                        l = u.Users.Where(usr => usr.Active == true).ToList();
                    }
                    else if (Status == Status.Inactive)
                    {
                        l = u.Users.Where(usr => usr.Active == false).ToList();
                    }
                    else
                    {
                        // Select(usr => usr) projects each row to itself, so this returns the
                        // whole Users table.
                        l = u.Users.Select(usr => usr).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No Users Found");
                    }
                }
                catch (Exception e)
                {
                    // On any failure the partial result is discarded and an empty list is
                    // returned, never null.
                    ErrorMessage = e.Message;
                    l = new List<User>();
                }


                u.Dispose();

                return l;
            }

            /// <summary>
            /// get all roles
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<webpages_Roles> Roles(Status Status, out string ErrorMessage)
            {
                // Returns every role row from webpages_Roles. The query applies no filtering.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<webpages_Roles> l = new List<webpages_Roles>();
                try
                {
                    // The identity Select loads the full table into memory; the role list is the
                    // same for every call.
                    l = u.webpages_Roles.Select(r => r).ToList();
                    if (l == null)
                    {
                        throw new Exception("No roles found");
                    }
                }
                catch (Exception e)
                {
                    // A failed query gives an empty list and the exception's message.
                    ErrorMessage = e.Message;
                    l = new List<webpages_Roles>();
                }


                u.Dispose();

                return l;
            }

            /// <summary>
            /// Get all practices that are active/not active
            /// </summary>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<Practice> Practices(Status Status, out string ErrorMessage)
            {
                // Here All is tested first and the final else means Inactive, the reverse order
                // from Users. For the three defined values the result is the same, but an
                // out-of-range Status cast from an integer returns inactive practices here and all
                // users there.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<Practice> l = new List<Practice>();
                try
                {
                    if (Status == Status.All)
                    {
                        // All returns every practice whatever its Active flag.
                        l = u.Practices.Select(p => p).ToList();
                    }
                    else if (Status == Status.Active)
                    {
                        l = u.Practices.Where(p => p.Active == true).ToList();
                    }
                    else
                    {
                        // Reached for Inactive and for any value that is neither All nor Active.
                        l = u.Practices.Where(p => p.Active == false).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No practices found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Errors reset the result to an empty list, so callers always receive a usable
                    // list.
                    l = new List<Practice>();
                }


                u.Dispose();

                return l;
            }

            /// <summary>
            /// Get all States that are active/not active
            /// </summary>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<State> States(Status Status, out string ErrorMessage)
            {
                // Same order as Practices: All first, then Active, and everything else means
                // inactive.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<State> l = new List<State>();
                try
                {
                    if (Status == Status.All)
                    {
                        l = u.States.Select(s => s).ToList();
                    }
                    else if (Status == Status.Active)
                    {
                        // Active filters on the State row's own Active flag.
                        l = u.States.Where(s => s.Active == true).ToList();
                    }
                    else
                    {
                        l = u.States.Where(s => s.Active == false).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No States found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Empty list plus ErrorMessage on any failure.
                    l = new List<State>();
                }


                u.Dispose();

                return l;
            }

            /// <summary>
            /// Get all genders
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<Gender> Genders(Status Status, out string ErrorMessage)
            {
                // Genders use the All-first order, so any value other than All or Active returns
                // the inactive genders.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<Gender> l = new List<Gender>();
                try
                {
                    if (Status == Status.All)
                    {
                        l = u.Genders.Select(g => g).ToList();
                    }
                    else if (Status == Status.Active)
                    {
                        // Active filters on the Gender's Active flag.
                        l = u.Genders.Where(g => g.Active == true).ToList();
                    }
                    else
                    {
                        l = u.Genders.Where(g => g.Active == false).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No Genders found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Failure yields an empty list with the exception's message.
                    l = new List<Gender>();
                }


                u.Dispose();

                return l;
            }

            /// <summary>
            /// Get all survey codes
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<SurveyCode> SurveyCodes(Status Status, out string ErrorMessage)
            {
                // Status means completion here, not the Active flag: Active lists codes not yet
                // fully completed, and the remaining case lists codes that both sides completed.
                // The SurveyCode's own Active flag is not consulted.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<SurveyCode> l = new List<SurveyCode>();
                try
                {
                    if (Status == Status.All)
                    {
                        l = u.SurveyCodes.Select(s => s).ToList();
                    }
                    else if (Status == Status.Active)
                    {
                        //show surveys that are not complete
                        l = u.SurveyCodes.Where(s => s.ProviderCompleted == false || s.PatientCompleted == false).ToList();
                    }
                    else
                    {
                        //show surveys that are complete
                        l = u.SurveyCodes.Where(s => s.ProviderCompleted == true && s.PatientCompleted == true).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No Surveys found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Failure yields an empty list with the exception's message.
                    l = new List<SurveyCode>();
                }


                u.Dispose();

                return l;
            }

            /// <summary>
            /// Get all survey ages
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<SurveyAge> SurveyAges(Status Status, out string ErrorMessage)
            {
                // SurveyAges use the All-first order; anything other than All or Active returns
                // the inactive ages.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<SurveyAge> l = new List<SurveyAge>();
                try
                {
                    if (Status == Status.All)
                    {
                        l = u.SurveyAges.Select(sa => sa).ToList();
                    }
                    else if (Status == Status.Active)
                    {
                        // Active filters on the SurveyAge's own Active flag.
                        l = u.SurveyAges.Where(sa => sa.Active == true).ToList();
                    }
                    else
                    {
                        l = u.SurveyAges.Where(sa => sa.Active == false).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No survey ages found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Failure yields an empty list and ErrorMessage.
                    l = new List<SurveyAge>();
                }


                u.Dispose();

                return l;
            }

            /// <summary>
            /// Get providers
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<Provider> Providers(Status Status, out string ErrorMessage)
            {
                // Providers use the Users order: Active, then Inactive, and everything else
                // returns all providers across every practice.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<Provider> l = new List<Provider>();
                try
                {
                    if (Status == Status.Active)
                    {
                        // For one practice's providers only, use GetCustom.ProvidersByPractice
                        // with the same Status.
                        l = u.Providers.Where(m => m.Active == true).ToList();
                    }
                    else if (Status == Status.Inactive)
                    {
                        l = u.Providers.Where(m => m.Active == false).ToList();
                    }
                    else
                    {
                        // Reached for All and for any out-of-range value; returns every provider.
                        l = u.Providers.Select(m => m).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No Providers Found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Failure yields an empty list and ErrorMessage.
                    l = new List<Provider>();
                }


                u.Dispose();

                return l;
            }

            /// <summary>
            /// Get all avps visit times
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<AVPSVisitTime> AVPSVisitTimes(Status Status, out string ErrorMessage)
            {
                // AVPS visit times use the Users order, with All or any other value returning
                // every row.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<AVPSVisitTime> l = new List<AVPSVisitTime>();
                try
                {
                    if (Status == Status.Active)
                    {
                        // Active filters on the row's Active flag.
                        l = u.AVPSVisitTimes.Where(a => a.Active == true).ToList();
                    }
                    else if (Status == Status.Inactive)
                    {
                        l = u.AVPSVisitTimes.Where(a => a.Active == false).ToList();
                    }
                    else
                    {
                        // All rows, whatever their Active flag.
                        l = u.AVPSVisitTimes.Select(a => a).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No Visit Times Found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Failure yields an empty list and ErrorMessage.
                    l = new List<AVPSVisitTime>();
                }


                u.Dispose();

                return l;
            }
            /// <summary>
            /// Get all avps gender differences
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<AVPSGenderDifference> AVPSGenderDifferences(Status Status, out string ErrorMessage)
            {
                // Same Active, Inactive, everything-else-is-All order as the visit times.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<AVPSGenderDifference> l = new List<AVPSGenderDifference>();
                try
                {
                    if (Status == Status.Active)
                    {
                        // Active filters on the row's Active flag.
                        l = u.AVPSGenderDifferences.Where(a => a.Active == true).ToList();
                    }
                    else if (Status == Status.Inactive)
                    {
                        l = u.AVPSGenderDifferences.Where(a => a.Active == false).ToList();
                    }
                    else
                    {
                        // All rows for All or any other value.
                        l = u.AVPSGenderDifferences.Select(a => a).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No Gender Differences Found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Failure yields an empty list and ErrorMessage.
                    l = new List<AVPSGenderDifference>();
                }


                u.Dispose();

                return l;
            }
            /// <summary>
            /// Get all AVPS Gender Likelihoods
            /// </summary>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<AVPSGenderLikelihood> AVPSGenderLikelihoods(Status Status, out string ErrorMessage)
            {
                // Same filter order as the other AVPS lookups: Active, then Inactive, then
                // everything.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<AVPSGenderLikelihood> l = new List<AVPSGenderLikelihood>();
                try
                {
                    if (Status == Status.Active)
                    {
                        // Active filters on the row's Active flag.
                        l = u.AVPSGenderLikelihoods.Where(a => a.Active == true).ToList();
                    }
                    else if (Status == Status.Inactive)
                    {
                        l = u.AVPSGenderLikelihoods.Where(a => a.Active == false).ToList();
                    }
                    else
                    {
                        // All rows for All or any other value.
                        l = u.AVPSGenderLikelihoods.Select(a => a).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No Gender Liklihoods Found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Failure yields an empty list and ErrorMessage.
                    l = new List<AVPSGenderLikelihood>();
                }


                u.Dispose();

                return l;
            }



        }

        /// <summary>
        /// Queries that do not fit the by-key or by-status shapes: a role lookup through the role
        /// provider, a user lookup by email, a survey-code duplicate check, and providers filtered
        /// by practice.
        /// </summary>
        public static class GetCustom
        {
            /// <summary>
            /// Get role for user
            /// </summary>
            /// <param name="Username"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static string RoleForUser(string Username, out string ErrorMessage)
            {
                // No UnityEntities context is opened here; the answer comes from whichever ASP.NET
                // role provider the application has configured.
                string[] rolenames = null;
                string rolename = String.Empty;
                ErrorMessage = String.Empty;
                try
                {
                    // Roles here is System.Web.Security.Roles. The repository's own GetAll.Roles
                    // method is in a sibling nested class and is not in scope, so the two do not
                    // clash.
                    rolenames = Roles.GetRolesForUser(Username);
                    if (rolenames != null && rolenames.Length > 0)
                    {
                        // Only the first role is returned, and any others are dropped. Which role
                        // comes first depends on the provider's ordering.
                        rolename = rolenames[0];
                    }
                    else
                    {
                        // A user with no roles gets "Role Not Found" and an empty string rather
                        // than null.
                        throw new Exception("Role Not Found");
                    }

                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    rolename = String.Empty;
                }
                // An empty result always comes with a non-empty ErrorMessage, whether the user had
                // no roles or the provider threw.
                return rolename;
            }

            /// <summary>
            /// Gets User by email
            /// </summary>
            /// <param name="UserEmail"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static User UserByEmail(string UserEmail, out string ErrorMessage)
            {
                // Same contract as Get.User, but it matches on Email and returns null with "User
                // Not Found" when nothing matches.
                UnityEntities q = new UnityEntities();
                User u = new User();
                ErrorMessage = String.Empty;
                try
                {
                    // The comparison runs in the database. If two users share an address,
                    // FirstOrDefault returns whichever row the database yields first.
                    u = q.Users.Where(x => x.Email == UserEmail).FirstOrDefault();
                    if (u == null) { throw new Exception("User Not Found"); }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    u = null;
                }
                q.Dispose();
                return u;
            }

            /// <summary>
            ///  check for survey code duplicacy
            /// </summary>
            /// <param name="UserId"></param>
            /// <param name="PracticeId"></param>
            /// <param name="ProviderId"></param>
            /// <param name="AgeId"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static bool CheckForCodeDuplicate(int UserId, int PracticeId, int ProviderId, int AgeId, out string ErrorMessage)
            {
                // Returns true when an untouched survey code already exists for this combination,
                // and false otherwise or on error. It reads from the database only and saves
                // nothing.
                UnityEntities q = new UnityEntities();
                ErrorMessage = String.Empty;
                SurveyCode u = new SurveyCode();
                try
                {
                    // A duplicate is a code with the same user, practice, provider and age that
                    // nobody has started or completed. Example: a stored code for user 4, practice
                    // 2, provider 7, age 1 with all four flags false makes this call with those
                    // ids return true; once the provider has started that code, the same call
                    // returns false.
                    u = q.SurveyCodes.Where(sc => sc.UserId == UserId && sc.PracticeId == PracticeId && sc.ProviderId == ProviderId && sc.SurveyAgeId == AgeId && sc.ProviderStarted == false && sc.ProviderCompleted == false && sc.PatientStarted == false && sc.PatientCompleted == false).FirstOrDefault();
                    // The context is disposed before each of the three returns, because no using
                    // block or finally covers it.
                    if (u != null) { q.Dispose(); return true; }
                }
                catch (Exception ex)
                {
                    // A query failure also returns false, just like "no duplicate"; only a
                    // non-empty ErrorMessage tells the two apart.
                    ErrorMessage = ex.Message;
                    q.Dispose();
                    return false;
                }
                q.Dispose();
                return false;
            }
            
            /// <summary>
            /// get providers by practice
            /// </summary>
            /// <param name="PracticeId"></param>
            /// <param name="Status"></param>
            /// <param name="ErrorMessage"></param>
            /// <returns></returns>
            public static List<Provider> ProvidersByPractice(int PracticeId, Status Status, out string ErrorMessage)
            {
                // Providers for one practice, filtered by Status in the same Active, Inactive,
                // everything-else order as GetAll.Providers.
                UnityEntities u = new UnityEntities();
                ErrorMessage = String.Empty;
                List<Provider> l = new List<Provider>();
                try
                {
                    if (Status == Status.Active)
                    {
                        // The chained Where calls combine with AND in one query. Example:
                        // PracticeId 2 with Active returns only active providers of practice 2.
                        l = u.Providers.Where(p => p.PracticeId == PracticeId).Where(m => m.Active == true).ToList();
                    }
                    else if (Status == Status.Inactive)
                    {
                        l = u.Providers.Where(p => p.PracticeId == PracticeId).Where(m => m.Active == false).ToList();
                    }
                    else
                    {
                        // All, or any out-of-range value, returns every provider of the practice,
                        // active or not.
                        l = u.Providers.Where(p => p.PracticeId == PracticeId).ToList();
                    }

                    if (l == null)
                    {
                        throw new Exception("No Providers Found");
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage = e.Message;
                    // Failure yields an empty list and ErrorMessage; an unknown PracticeId simply
                    // gives an empty list with no message.
                    l = new List<Provider>();
                }


                u.Dispose();

                return l;
            }
        }

        /// <summary>
        /// Undoes pending changes in a context's change tracker so nothing from a failed
        /// SaveChanges stays queued. It only changes tracker state and never sends anything to the
        /// database. Every Add and Update catch calls it before disposing the context.
        /// </summary>
        public static class EntityRollBack
        {
            /// <summary>
            /// Entity framework roll back
            /// </summary>
            /// <param name="Context"></param>
            public static void RollBack(UnityEntities Context)
            {
                // The entries are copied to a list with ToList before any state changes. The three
                // loops then filter this fixed list, and because each Where reads State lazily, an
                // entry moved to Unchanged by an earlier loop is not picked up by a later one.
                var changedEntries = Context.ChangeTracker.Entries().Where(x => x.State != System.Data.Entity.EntityState.Unchanged).ToList();

                foreach (var entry in changedEntries.Where(x => x.State == System.Data.Entity.EntityState.Modified))
                {
                    // Writes the values loaded from the database back over the edited ones, then
                    // marks the entry Unchanged so EF no longer treats it as dirty. In an Update
                    // call this restores the loaded row's original values on the tracked object.
                    entry.CurrentValues.SetValues(entry.OriginalValues);
                    entry.State = System.Data.Entity.EntityState.Unchanged;
                }

                foreach (var entry in changedEntries.Where(x => x.State == System.Data.Entity.EntityState.Added))
                {
                    // Detaching removes an entity that was never saved from tracking. The object
                    // keeps its values, which is why an Add caller still sees its stamped fields
                    // after a failure.
                    entry.State = System.Data.Entity.EntityState.Detached;
                }

                foreach (var entry in changedEntries.Where(x => x.State == System.Data.Entity.EntityState.Deleted))
                {
                    // A pending delete is cancelled by marking the entry Unchanged; the entity
                    // stays tracked with its current values.
                    entry.State = System.Data.Entity.EntityState.Unchanged;
                }
            }

        }

    }
}
