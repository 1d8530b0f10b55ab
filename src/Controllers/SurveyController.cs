/*
 * Runs two survey flows in an ASP.NET MVC app. In the first, signed-in staff create five-digit
 * survey codes tied to a practice, provider and survey age, page through them as JSON, and open
 * the provider or patient side of a code, after which anonymous pages collect and store the
 * answers. Every data access goes through Repository members that return a result plus an out
 * error string, and the actions mostly turn that string into an exception so that one catch per
 * action shows the page again with a message. A SurveyCode row is the shared state: opening a side
 * sets its Started flag, the Post actions refuse to save unless that side is started and not
 * completed, and a successful save sets Completed with a timestamp. The second flow starts at
 * GenerateAVPSSurvey and adds an inactive Provider. It carries that ProviderId and the practice's
 * HasMenB flag forward through each page's model, and activates the provider only in
 * CompleteAVPSSurvey, after a TempData handoff from the last page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Unity_MVC6.Models;
using static Unity_MVC6.Models.Repository;
using WebMatrix.WebData;

namespace Unity_MVC6.Controllers
{
    /// <summary>
    /// Authorize on the class means every action needs a signed-in user unless it is marked
    /// AllowAnonymous. The anonymous actions are the survey pages, which staff reach only after the
    /// session has been ended by GeneratePatientSurvey, GenerateProviderSurvey or
    /// GenerateAVPSSurvey.
    /// </summary>
    [Authorize]
    public class SurveyController : BaseController
    {
        #region Generating Codes Actions and Methods


        /// <summary>
        /// Builds the code-generation page. Active practices and survey ages fill the drop-downs,
        /// and the provider list starts empty because providers are fetched per practice through
        /// LoadProviders. Error strings from these lookups are not inspected; only a thrown
        /// exception reaches the catch.
        /// </summary>
        [HttpGet]
        [Authorize]
        public ActionResult Surveys()
        {
            string strError = string.Empty;
            // SM is created in the try and built again from scratch in the catch, so a half-filled
            // model is never passed to the view.
            SurveyModel SM = new SurveyModel();

            try
            {
                // Each GetAll call overwrites strError, so only the last call's error text would
                // be left in it; the value is not read afterwards in this action.
                SM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                SM.AgeList = Models.Repository.GetAll.SurveyAges(Status.Active, out strError);
                // An empty provider list, not null, is given to the view so it always has a list
                // to render before a practice is chosen.
                SM.ProviderList = new List<Provider>();

            }
            catch (Exception ex)
            {
                // The exception text is passed to Danger and the same three loads run once more.
                // If those loads throw again, nothing catches them here and the exception leaves
                // the action.
                Danger(ex.Message, false);
                SM = new SurveyModel();
                SM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                SM.AgeList = Models.Repository.GetAll.SurveyAges(Status.Active, out strError);
                SM.ProviderList = new List<Provider>();
            }

            // Success and failure both end on the same Surveys view, which differs only in the
            // message passed to Danger.
            return View("Surveys", SM);
        }

        /// <summary>
        /// Returns one page of the survey-code grid as JSON. It loads every active SurveyCode and
        /// resolves the user, practice, provider and survey age of each one with four separate
        /// lookups. It flattens each into a SurveyGridModel row, and only after the whole list is
        /// built does it cut out the requested page. Each request therefore does four lookups per
        /// active code, whatever the page size. The response carries current, rowCount, total (all
        /// rows before paging) and rows.
        /// </summary>
        [HttpPost]
        [Authorize]
        public JsonResult PopulateSurveyGridData(int current, int rowCount, string sortColumn, string sortDirection, string searchPhrase)
        {

            string strError = string.Empty;
            string strTemp = string.Empty;

            int rows = -1;
            int start = -1;

            // lstSGM collects every row before paging; the holders declared below are reused on
            // every loop pass.
            List<SurveyGridModel> lstSGM = new List<SurveyGridModel>();
            SurveyGridModel SGM = new SurveyGridModel();

            List<SurveyCode> lstSC = new List<SurveyCode>();
            Practice P = new Practice();
            Provider pr = new Provider();
            User U = new User();
            SurveyAge SA = new SurveyAge();


            try
            {
                // A non-empty error from any lookup in this method becomes an exception, and the
                // catch then writes that text in place of the JSON object.
                lstSC = Models.Repository.GetAll.SurveyCodes(Status.Active, out strTemp);
                if (!string.IsNullOrEmpty(strTemp))
                {
                    throw new Exception(strTemp);
                }

                // The loop stops at the first failing lookup, so a single code with a missing
                // user, practice, provider or age makes the whole grid request fail.
                foreach (var ite in lstSC)
                {
                    U = Models.Repository.Get.User(ite.UserId, out strTemp);
                    if (!string.IsNullOrEmpty(strTemp))
                    {
                        throw new Exception(strTemp);
                    }

                    P = Models.Repository.Get.Practice(ite.PracticeId, out strTemp);
                    if (!string.IsNullOrEmpty(strTemp))
                    {
                        throw new Exception(strTemp);
                    }

                    pr = Models.Repository.Get.Provider(ite.ProviderId, out strTemp);
                    if (!string.IsNullOrEmpty(strTemp))
                    {
                        throw new Exception(strTemp);
                    }

                    SA = Models.Repository.Get.SurveyAge(ite.SurveyAgeId, out strTemp);
                    if (!string.IsNullOrEmpty(strTemp))
                    {
                        throw new Exception(strTemp);
                    }

                    // A new SurveyGridModel is made for each code. If one instance were reused,
                    // every list entry would be the same object and every row would show the last
                    // code.
                    SGM = new SurveyGridModel();
                    SGM.SurveyCodeId = ite.SurveyCodeId;
                    // The user name is shown as first then last name, while the provider is shown
                    // as "Last, First", the same form LoadProviders uses for the drop-down text.
                    SGM.User = U.FirstName + " " + U.LastName;
                    SGM.Practice = P.Practice1;
                    SGM.Provider = pr.LastName + ", " + pr.FirstName;
                    SGM.SurveyCode = ite.SurveyCode1;
                    SGM.SurveyAge = SA.SurveyAge1;

                    // Completed is tested first, so a provider who finished shows Completed even
                    // though ProviderStarted is also true. Only when neither flag is true does the
                    // row show N/A.
                    if (ite.ProviderCompleted == true)
                    {
                        SGM.ProviderStatus = "Completed";
                    }
                    else if (ite.ProviderStarted == true)
                    {
                        SGM.ProviderStatus = "Started";
                    }
                    else
                    {
                        SGM.ProviderStatus = "N/A";
                    }

                    // Patient status uses the same order: Completed wins over Started, and neither
                    // gives N/A.
                    if (ite.PatientCompleted == true)
                    {
                        SGM.PatientStatus = "Completed";
                    }
                    else if (ite.PatientStarted == true)
                    {
                        SGM.PatientStatus = "Started";
                    }
                    else
                    {
                        SGM.PatientStatus = "N/A";
                    }


                    // Rows are added in the order GetAll.SurveyCodes returned them; no sorting is
                    // applied before paging.
                    lstSGM.Add(SGM);

                }



                // current is a 1-based page number. For current 3 and rowCount 10, start is 30 -
                // 10 = 20, so Skip(20).Take(10) returns rows 21 to 30. For current 1 the formula
                // would give 0 as well. A page past the end returns an empty rows array, while
                // total still reports every row.
                if (current == 1)
                {
                    start = 0;
                }
                else
                {
                    start = (rowCount * current) - rowCount;
                }
                // total is taken before the slice so the client can work out the number of pages
                // from the full count.
                rows = lstSGM.Count();

                if (lstSGM != null)
                    lstSGM = lstSGM.Skip(start).Take(rowCount).ToList();

                // The anonymous object's property names become the JSON keys current, rowCount,
                // total and rows, so renaming them changes what the client receives.
                var returnObj = new
                {
                    current = current,
                    rowCount = rowCount,
                    total = rows,
                    rows = lstSGM.ToArray()
                };
                return Json(returnObj, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                // On any failure the response body becomes the raw exception message and the
                // response is ended, so the caller gets plain text instead of the grid object.
                Response.Write(ex.Message);
                Response.Flush();
                Response.End();
            }
            return Json(strError, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Feeds the provider drop-down for one practice. Active providers of that practice become
        /// a dictionary from ProviderId to "Last, First", wrapped in a SelectList whose items take
        /// Value from Key and Text from Value when serialized.
        /// </summary>
        [HttpGet]
        [Authorize]
        public JsonResult LoadProviders(int PracticeId)
        {
            string strError = string.Empty;
            List<Provider> lstP = new List<Provider>();

            Dictionary<int, string> dic = new Dictionary<int, string>();

            try
            {
                // Only active providers of the given practice are returned; a practice with none
                // yields an empty list.
                lstP = Models.Repository.GetCustom.ProvidersByPractice(PracticeId, Status.Active, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }

                foreach (var ite in lstP)
                {
                    // Dictionary.Add throws on a repeated ProviderId. That exception is caught
                    // below, and the entries added before it are still returned.
                    dic.Add(ite.ProviderId, ite.LastName + ", " + ite.FirstName);
                }
            }
            catch (Exception ex)
            {
                // On failure the response still contains whatever the dictionary already holds,
                // which is an empty list when the provider lookup itself failed.
                lstP = new List<Provider>();
            }


            // AllowGet is required because this action answers GET requests with JSON.
            return Json(new SelectList(dic, "Key", "Value"), JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Creates a SurveyCode for the signed-in user and the chosen practice, provider and age,
        /// unless CheckForCodeDuplicate reports that combination as already issued. The new code
        /// starts with all four status flags false, the state that GeneratePatientSurvey and
        /// GenerateProviderSurvey require. Success and failure both render the Surveys view with a
        /// freshly loaded model that has no selections.
        /// </summary>
        [HttpPost]
        [Authorize]
        [ValidateAntiForgeryToken]
        public ActionResult GenerateCode(SurveyModel InboundModel)
        {
            string strError = string.Empty;
            SurveyCode SC = new SurveyCode();

            int id = -1;
            int num = -1;
            bool bln = false;
            SurveyModel newSM = new SurveyModel();

            try
            {
                // The duplicate check is keyed on the current user as well as practice, provider
                // and age, so two staff users can each hold a code for the same combination. Only
                // the boolean result decides here.
                bln = GetCustom.CheckForCodeDuplicate(WebSecurity.CurrentUserId, InboundModel.SelectedPractice, InboundModel.SelectedProvider, InboundModel.SelectedAge, out strError);
                if (bln)
                {
                    throw new Exception("A code has already been generated with that combination of parameters.  Please use that code first.");
                }


                InboundModel.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                InboundModel.AgeList = Models.Repository.GetAll.SurveyAges(Status.Active, out strError);
                InboundModel.ProviderList = new List<Provider>();



                // The three selections are copied straight from the posted model onto the new
                // code.
                SC.PracticeId = InboundModel.SelectedPractice;
                SC.ProviderId = InboundModel.SelectedProvider;
                SC.SurveyAgeId = InboundModel.SelectedAge;
                // UserId comes from the signed-in account, which the Authorize attribute requires
                // for this action.
                SC.UserId = WebSecurity.CurrentUserId;
                Random r = new Random();
                // Random.Next excludes its upper bound, so the code is a five-digit number from
                // 10000 to 99998.
                num = r.Next(10000, 99999);
                SC.SurveyCode1 = num;
                // All four flags start false. This is the state both Generate*Survey actions need
                // before they can open a side of the code.
                SC.ProviderStarted = false;
                SC.ProviderCompleted = false;
                SC.PatientStarted = false;
                SC.PatientCompleted = false;

                // The returned id is kept only in a local; a non-empty error string sends control
                // to the catch.
                id = Models.Repository.Add.SurveyCode(SC, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }
            }
            catch (Exception ex)
            {
                // ModelState is cleared before the form is shown again because MVC HTML helpers
                // show ModelState values ahead of model values. Without this step the failed
                // selections would reappear in the form.
                ModelState.Clear();

                Danger(ex.Message, false);
                
                // A fresh model drops the selections, and the lists are reloaded because the view
                // needs them even after a failure.
                InboundModel = new SurveyModel();
                InboundModel.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                InboundModel.AgeList = Models.Repository.GetAll.SurveyAges(Status.Active, out strError);
                InboundModel.ProviderList = new List<Provider>();

                return View("Surveys", InboundModel);
            }

            // Clearing ModelState here lets the new, empty newSM drive the form, so the selections
            // just used do not stay selected after a successful add.
            ModelState.Clear();
            newSM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
            newSM.AgeList = Models.Repository.GetAll.SurveyAges(Status.Active, out strError);
            newSM.ProviderList = new List<Provider>();

            // The confirmation is passed to Success before the view is rendered.
            Success("Code generated", true);

            return View("Surveys", newSM);
        }

        /// <summary>
        /// Opens the patient side of a code. Only a code whose PatientStarted is false can be
        /// opened: the flag is set and saved, the staff user is signed out, and the browser is
        /// redirected to DualDemographics with the code id, age id and age text. A completed code
        /// and a started but unfinished code each give their own message on the Surveys page, so
        /// the patient side of a code can be opened only once.
        /// </summary>
        [HttpGet]
        [Authorize]
        public ActionResult GeneratePatientSurvey(int SurveyCodeId)
        {
            string strError = string.Empty;
            SurveyCode SC = new SurveyCode();
            SurveyAge SA = new SurveyAge();
            SurveyModel SM = new SurveyModel();

            bool bln = false;
            DualDemographicsModel DPT = new DualDemographicsModel();

            try
            {
                // The code is loaded by the id from the grid; its SurveyAgeId then leads to the
                // age record.
                SC = Models.Repository.Get.SurveyCode(SurveyCodeId, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }

                // The age record is read only to carry its SurveyAge1 text forward to the survey
                // pages.
                SA = Models.Repository.Get.SurveyAge(SC.SurveyAgeId, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }

                if (SC.PatientStarted == false)
                {
                    SC.PatientStarted = true;
                    // The flag is saved before the redirect so that PostDualDemographics and
                    // PostDualParent, which both require PatientStarted to be true, accept this
                    // code. Both a non-empty error string and a false result count as failure.
                    bln = Models.Repository.Update.SurveyCode(SC, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                    if (bln == false)
                    {
                        throw new Exception("Error Generating Provider Survey");
                    }

                    // DPT carries the three values the demographics and parent pages need to
                    // identify the code and label the age.
                    DPT.SurveyCodeId = SC.SurveyCodeId;
                    DPT.SurveyAgeId = SC.SurveyAgeId;
                    DPT.SurveyAge = SA.SurveyAge1;

                    // Signing out ends the staff session; DualDemographics allows anonymous
                    // access, so the redirect still reaches it.
                    WebSecurity.Logout();

                    // RedirectToAction with a model object turns its properties into route values.
                    // SurveyCodeId, SurveyAgeId and SurveyAge therefore travel in the query string
                    // and are bound back into DualDemographicsModel on arrival.
                    return RedirectToAction("DualDemographics", DPT);
                }
                else if (SC.PatientCompleted == true)
                {
                    throw new Exception("This survey has already been completed.");
                }
                else if (SC.PatientStarted == true)
                {
                    throw new Exception("This survey has already been started.");
                }

            }
            catch (Exception ex)
            {
                // Errors bring the staff user back to the code page with a fresh model. Because
                // the sign-out comes after the save, a failure before the save leaves the session
                // in place.
                Danger(ex.Message, false);
                SM = new SurveyModel();
                SM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                SM.AgeList = Models.Repository.GetAll.SurveyAges(Status.Active, out strError);
                SM.ProviderList = new List<Provider>();
                return View("Surveys", SM);
            }

            return RedirectToAction("DualDemographics", DPT);

        }

        /// <summary>
        /// The provider-side counterpart of GeneratePatientSurvey. It checks and sets
        /// ProviderStarted instead, then redirects to DualProvider with a DualProviderModel
        /// carrying the same three values. PostDualProvider later requires ProviderStarted to be
        /// true and ProviderCompleted false before it stores anything.
        /// </summary>
        [HttpGet]
        [Authorize]
        public ActionResult GenerateProviderSurvey(int SurveyCodeId)
        {
            string strError = string.Empty;
            SurveyCode SC = new SurveyCode();
            SurveyAge SA = new SurveyAge();
            SurveyModel SM = new SurveyModel();

            bool bln = false;
            DualProviderModel DPT = new DualProviderModel();

            try
            {
                // The code and its age record are loaded the same way as on the patient side.
                SC = Models.Repository.Get.SurveyCode(SurveyCodeId, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }

                SA = Models.Repository.Get.SurveyAge(SC.SurveyAgeId, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }

                // Only an unopened provider side goes forward; opening the patient side earlier
                // does not affect this flag.
                if (SC.ProviderStarted == false)
                {
                    SC.ProviderStarted = true;
                    // Saving ProviderStarted is what lets PostDualProvider accept the code later;
                    // an error string or a false result aborts to the catch.
                    bln = Models.Repository.Update.SurveyCode(SC, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                    if (bln == false)
                    {
                        throw new Exception("Error Generating Provider Survey");
                    }

                    DPT.SurveyCodeId = SC.SurveyCodeId;
                    DPT.SurveyAgeId = SC.SurveyAgeId;
                    DPT.SurveyAge = SA.SurveyAge1;

                    // The session ends before the redirect; DualProvider and PostDualProvider both
                    // allow anonymous access.
                    WebSecurity.Logout();

                    // The model's properties become query values, as on the patient side, and
                    // DualProvider binds them back into DualProviderModel.
                    return RedirectToAction("DualProvider", DPT);
                }
                else if (SC.ProviderCompleted == true)
                {
                    throw new Exception("This survey has already been completed.");
                }
                else if (SC.ProviderStarted == true)
                {
                    throw new Exception("This survey has already been started.");
                }

            }
            catch (Exception ex)
            {
                // Failures return to the Surveys page with a fresh model and the message passed to
                // Danger.
                Danger(ex.Message, false);
                SM = new SurveyModel();
                SM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                SM.AgeList = Models.Repository.GetAll.SurveyAges(Status.Active, out strError);
                SM.ProviderList = new List<Provider>();
                return View("Surveys", SM);
            }

            return RedirectToAction("DualProvider", DPT);

        }

        #endregion

        #region Actions and Methods to Generate Post Vaccine Edit Surveys

        /// <summary>
        /// First anonymous page of the patient survey. It receives the code id, age id and age text
        /// bound from the redirect's query string, adds the active genders, and signs out any
        /// remaining session. It then clears ModelState so that validation errors from binding the
        /// query string do not show on the fresh form.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public ActionResult DualDemographics(DualDemographicsModel InboundModel)
        {

            string strError = string.Empty;
            
            try
            {
                
                // The gender list is not in the query string, so it is loaded here for the parent
                // and child gender selectors.
                InboundModel.GenderList = Models.Repository.GetAll.Genders(Status.Active, out strError);
                WebSecurity.Logout();
            }
            catch (Exception ex)
            {
                Danger(ex.Message, false);
                // On failure a blank model replaces the bound one, so the code id from the query
                // string is lost for the page shown.
                InboundModel = new DualDemographicsModel();
                InboundModel.GenderList = Models.Repository.GetAll.Genders(Status.Active, out strError);
            }

            // Clearing ModelState drops any errors raised while binding the query-string values,
            // so the form opens without error messages.
            ModelState.Clear();
            return View("DualSurvey/DualDemographics", InboundModel);
        }

        /// <summary>
        /// Validates and stores the parent and child demographics for a patient code, then moves
        /// straight on to the DualParent page in the same response. Race is a set of seven
        /// checkboxes for each person: at least one must be ticked, and Other needs an explanation.
        /// Each ticked box becomes one DualParentRace or DualChildRace row with a RaceId from 1 to
        /// 7 in checkbox order, and the DualDemographic row is added last.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public ActionResult PostDualDemographics(DualDemographicsModel InboundModel)
        {
            string strError = string.Empty;
            DualDemographic DPTS = new DualDemographic();
            int id = -1;
            DualParentRace DPR = new DualParentRace();
            int raceid = -1;
            DualChildRace DTR = new DualChildRace();
            int race = -1;
            DualParentModel DPM = new DualParentModel();

            try
            {
                // The gender list is not posted back, so it is loaded again before any return that
                // shows the form.
                InboundModel.GenderList = Models.Repository.GetAll.Genders(Status.Active, out strError);

                // The key ParentRaceValidation does not need to match a property; any error under
                // it makes ModelState.IsValid false below.
                if (!InboundModel.ParentAfricanAmericanorBlack && !InboundModel.ParentAmericanIndianorAlaskaNative && !InboundModel.ParentAsian && !InboundModel.ParentHispanicorLatino && !InboundModel.ParentWhite && !InboundModel.ParentNativeHawaiianorotherPacificIslander && !InboundModel.ParentOther)
                {
                    ModelState.AddModelError("ParentRaceValidation", "Required");
                }
                // The explanation is required only when Other is ticked; text typed without
                // ticking Other is ignored.
                if (InboundModel.ParentOther == true)
                {
                    if (string.IsNullOrEmpty(InboundModel.ParentOtherExplanation))
                    {
                        ModelState.AddModelError("ParentOtherExplanation", "Required");
                    }
                }

                // The child's race checkboxes follow the same two rules, with errors kept under
                // the Child keys so both groups can fail at once.
                if (!InboundModel.ChildAfricanAmericanorBlack && !InboundModel.ChildAmericanIndianorAlaskaNative && !InboundModel.ChildAsian && !InboundModel.ChildHispanicorLatino && !InboundModel.ChildWhite && !InboundModel.ChildNativeHawaiianorotherPacificIslander && !InboundModel.ChildOther)
                {
                    ModelState.AddModelError("ChildRaceValidation", "Required");
                }
                if (InboundModel.ChildOther == true)
                {
                    if (string.IsNullOrEmpty(InboundModel.ChildOtherExplanation))
                    {
                        ModelState.AddModelError("ChildOtherExplanation", "Required");
                    }
                }



                // IsValid combines these manual errors with any binding or annotation errors on
                // DualDemographicsModel.
                if (ModelState.IsValid)
                {
                    SurveyCode SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                    // The code must be open on the patient side: started by GeneratePatientSurvey
                    // and not yet completed by PostDualParent. A code that was never started, or
                    // is finished, is rejected before anything is written.
                    if (SC.PatientStarted == false || SC.PatientCompleted == true)
                    {
                        throw new Exception("This survey is not open.");
                    }

                    // SurveyCodeId is the only link between the demographics row, the race rows
                    // and the later parent survey row.
                    DPTS.SurveyCodeId = InboundModel.SurveyCodeId;
                    DPTS.ParentGenderId = InboundModel.SelectedParentGender;
                    // Convert.ToInt32 turns the entered ages into ints; a value that cannot be
                    // converted throws, and the catch shows the form again with that message.
                    DPTS.ParentAge = Convert.ToInt32(InboundModel.ParentAge);
                    DPTS.ChildGenderId = InboundModel.SelectedChildGender;
                    DPTS.ChildAge = Convert.ToInt32(InboundModel.ChildAge);
                    DPTS.Active = true;


                    // RaceId values 1 to 7 follow the checkbox order: African American or Black,
                    // American Indian or Alaska Native, Asian, Hispanic or Latino, White, Native
                    // Hawaiian or other Pacific Islander, and Other. The child rows below reuse
                    // the same numbering.
                    if (InboundModel.ParentAfricanAmericanorBlack == true)
                    {
                        DPR = new DualParentRace();
                        DPR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DPR.RaceId = 1;
                        
                        // Each race row is written at once. If a later add fails, the rows already
                        // written stay stored, and the catch only shows the form again.
                        raceid = Models.Repository.Add.DualParentRace(DPR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    // RaceId 2 for the second checkbox; each ticked box gets its own
                    // DualParentRace instance.
                    if (InboundModel.ParentAmericanIndianorAlaskaNative == true)
                    {
                        DPR = new DualParentRace();
                        DPR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DPR.RaceId = 2;

                        raceid = Models.Repository.Add.DualParentRace(DPR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ParentAsian == true)
                    {
                        DPR = new DualParentRace();
                        DPR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DPR.RaceId = 3;

                        raceid = Models.Repository.Add.DualParentRace(DPR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ParentHispanicorLatino == true)
                    {
                        DPR = new DualParentRace();
                        DPR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DPR.RaceId = 4;

                        raceid = Models.Repository.Add.DualParentRace(DPR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ParentWhite == true)
                    {
                        DPR = new DualParentRace();
                        DPR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DPR.RaceId = 5;

                        raceid = Models.Repository.Add.DualParentRace(DPR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ParentNativeHawaiianorotherPacificIslander == true)
                    {
                        DPR = new DualParentRace();
                        DPR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DPR.RaceId = 6;

                        raceid = Models.Repository.Add.DualParentRace(DPR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    // Only the Other row carries OtherExplanation, which the validation above has
                    // already required to be non-empty.
                    if (InboundModel.ParentOther == true)
                    {
                        DPR = new DualParentRace();
                        DPR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DPR.RaceId = 7;
                        DPR.OtherExplanation = InboundModel.ParentOtherExplanation;
                        
                        raceid = Models.Repository.Add.DualParentRace(DPR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }

                    // Child rows use the same SurveyCodeId and RaceId numbering as the parent
                    // rows, but go to their own table through Add.DualChildRace.
                    if (InboundModel.ChildAfricanAmericanorBlack == true)
                    {
                        DTR = new DualChildRace();
                        DTR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DTR.RaceId = 1;

                        race = Models.Repository.Add.DualChildRace(DTR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ChildAmericanIndianorAlaskaNative == true)
                    {
                        DTR = new DualChildRace();
                        DTR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DTR.RaceId = 2;

                        race = Models.Repository.Add.DualChildRace(DTR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ChildAsian == true)
                    {
                        DTR = new DualChildRace();
                        DTR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DTR.RaceId = 3;

                        race = Models.Repository.Add.DualChildRace(DTR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ChildHispanicorLatino == true)
                    {
                        DTR = new DualChildRace();
                        DTR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DTR.RaceId = 4;

                        race = Models.Repository.Add.DualChildRace(DTR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ChildWhite == true)
                    {
                        DTR = new DualChildRace();
                        DTR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DTR.RaceId = 5;

                        race = Models.Repository.Add.DualChildRace(DTR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.ChildNativeHawaiianorotherPacificIslander == true)
                    {
                        DTR = new DualChildRace();
                        DTR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DTR.RaceId = 6;

                        race = Models.Repository.Add.DualChildRace(DTR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    // The child's Other row takes ChildOtherExplanation, which is required when
                    // ChildOther is ticked.
                    if (InboundModel.ChildOther == true)
                    {
                        DTR = new DualChildRace();
                        DTR.SurveyCodeId = InboundModel.SurveyCodeId;
                        DTR.RaceId = 7;
                        DTR.OtherExplanation = InboundModel.ChildOtherExplanation;

                        race = Models.Repository.Add.DualChildRace(DTR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }



                    // The demographics row is added after every race row; its returned id is not
                    // used further.
                    id = Models.Repository.Add.DualDemographic(DPTS, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                }
                else
                {
                    // Any invalid ModelState, not only a race problem, is raised with this exact
                    // message. The catch recognises the message, so it shows the field errors
                    // without an extra Danger message.
                    throw new Exception("Race Is Required");
                }


            }
            catch (Exception ex)
            {
                // Comparing message text is how the catch tells a validation failure from a real
                // error. Changing the string in one place but not the other would show a Danger
                // message for validation failures too.
                if (ex.Message != "Race Is Required")
                {
                    Danger(ex.Message, false);
                }
                InboundModel.GenderList = Models.Repository.GetAll.Genders(Status.Active, out strError);
                return View("DualSurvey/DualDemographics", InboundModel);
            }

            // Only the three identifying values carry forward to the DualParent model; its option
            // lists come from PopulateDualParentLists. The view is rendered directly rather than
            // redirected.
            DPM.SurveyCodeId = InboundModel.SurveyCodeId;
            DPM.SurveyAgeId = InboundModel.SurveyAgeId;
            DPM.SurveyAge = InboundModel.SurveyAge;

            PopulateDualParentLists(DPM);
            return View("DualSurvey/DualParent", DPM);

        }

        /// <summary>
        /// First anonymous page of the provider survey. It loads the code's practice to copy its
        /// HasMenB flag onto the model, fills the fixed option lists, and ends any session still
        /// open.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public ActionResult DualProvider(DualProviderModel InboundModel)
        {   
            string strError = string.Empty;
            SurveyCode SC = new SurveyCode();
            Practice P = new Practice();
            bool HasMenB = false;

            try
            {
                
                // The code id arrives bound from the query string that GenerateProviderSurvey
                // built.
                SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }

                // The practice is reached through the code rather than a posted id, so HasMenB
                // always reflects the practice the code was issued for.
                P = Models.Repository.Get.Practice(SC.PracticeId, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }

                HasMenB = P.HasMenB;

                InboundModel.HasMenB = HasMenB;

                // PopulateDualProviderLists fills and returns the same instance, so this
                // assignment keeps the values bound from the query string.
                InboundModel = PopulateDualProviderLists(InboundModel);

                // The sign-out runs on every visit to this page, not only right after
                // GenerateProviderSurvey.
                WebSecurity.Logout();

            }
            catch (Exception ex)
            {
                
                // On failure a blank model is used. HasMenB keeps whatever was read before the
                // error (false if the practice lookup failed), and SurveyCodeId is lost on the
                // form that is shown.
                Danger(ex.Message, false);
                InboundModel = new DualProviderModel();
                InboundModel.HasMenB = HasMenB;
                InboundModel = PopulateDualProviderLists(InboundModel);
            }

            return View("DualSurvey/DualProvider", InboundModel);
        }

        /// <summary>
        /// Validates and stores the provider's answers for one code, then marks the provider side
        /// complete. The questions asked depend on recnumber, the count of the four vaccines (Tdap,
        /// MenACWY, MenB, HPV) the provider recommended. With none, nothing more is needed. With
        /// one, the belief, all-shots and question items are required, plus received and reason
        /// answers for each vaccine. With two or more, a bundling answer and a unique rank for each
        /// vaccine are added. After saving a DualProviderSurvey row, the code is read again,
        /// flagged ProviderCompleted with the current time, and the ThankYou view ends the flow.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public ActionResult PostDualProvider(DualProviderModel InboundModel)
        {
            string strError = string.Empty;
            DualProviderSurvey DP = new DualProviderSurvey();

            int id = -1;
            // recnumber counts the recommended vaccines and picks both the validation branch and
            // the save branch below.
            int recnumber = 0;
            // shotnotreceived is computed afresh in each branch and is true when any recommended
            // vaccine was not received.
            bool shotnotreceived = false;
            // first, second, third and none count how many vaccines were ranked in each slot; each
            // may reach at most 1.
            int first = 0;
            int second = 0;
            int third = 0;
            int none = 0;

            // Each rank flag turns true when that vaccine's order field already holds an error,
            // which suppresses the uniqueness check.
            bool tdaprank = false;
            bool menacwyrank = false;
            bool menbrank = false;
            bool hpvrank = false;

            SurveyCode SC = new SurveyCode();

            bool bln = false;
            


            try
            {



                // Option lists are rebuilt first because they are not posted back, and several
                // later returns show the form again.
                InboundModel = PopulateDualProviderLists(InboundModel);
                #region Static Validation Checks

                //Total Recommended shots
                if (InboundModel.TdapRecommended) { recnumber++; }
                // For example, Tdap and HPV ticked gives recnumber 2, which selects the ranking
                // branch.
                if (InboundModel.MenACWYRecommended) { recnumber++; }
                if (InboundModel.MenBRecommended) { recnumber++; }
                if (InboundModel.HPVRecommended) { recnumber++; }

                // With nothing recommended no further answer is required, and the save step stores
                // only the four false flags.
                if (recnumber == 0)
                {   //NOTHING RECOMMENDED
                    
                }
                else if (recnumber == 1) //ONE SHOT RECOMMENDED
                {

                    // Required errors use the property name as their key, so each message is
                    // attached to its own field.
                    if (string.IsNullOrEmpty(InboundModel.BelieveConsent)) { ModelState.AddModelError("BelieveConsent", "Required"); }
                    if (string.IsNullOrEmpty(InboundModel.AllShotsRecommended)) { ModelState.AddModelError("AllShotsRecommended", "Required"); }
                    if (string.IsNullOrEmpty(InboundModel.AskProviderQuestions)) { ModelState.AddModelError("AskProviderQuestions", "Required"); }
                    else
                    {
                        // QuestionEffectiveness is required only when AskProviderQuestions is
                        // exactly "Y"; any other non-empty value skips it.
                        if (InboundModel.AskProviderQuestions == "Y")
                        {
                            if (string.IsNullOrEmpty(InboundModel.QuestionEffectiveness)) { ModelState.AddModelError("QuestionEffectiveness", "Required"); }
                        }
                    }

                    // A recommended vaccine that was not received needs a reason code. A vaccine
                    // that was not recommended is ignored, whatever its Received flag says.
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.TdapNotReceivedReason)) { ModelState.AddModelError("TdapNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.MenACWYNotReceivedReason)) { ModelState.AddModelError("MenACWYNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.MenBNotReceivedReason)) { ModelState.AddModelError("MenBNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.HPVNotReceivedReason)) { ModelState.AddModelError("HPVNotReceivedReason", "Required"); }
                        }
                    }

                    // OverallHesitation is required only when at least one recommended vaccine was
                    // not received; a provider whose recommended vaccines were all given skips it.
                    shotnotreceived = false;
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }

                    if (shotnotreceived == true)
                    {
                        if (string.IsNullOrEmpty(InboundModel.OverallHesitation)) { ModelState.AddModelError("OverallHesitation", "Required"); }
                    }


                    // Reason codes "b" and "c" need free-text follow-up. In
                    // ShotNotReceivedReasonList, built by PopulateDualProviderLists, "b" is the
                    // not-recommended reason and "c" the safety worry. Text longer than 100
                    // characters is rejected; exactly 100 passes.
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            if (InboundModel.TdapNotReceivedReason == "b")
                            {
                                if (string.IsNullOrEmpty(InboundModel.TdapVaccineNotRecommendedReason)) { ModelState.AddModelError("TdapVaccineNotRecommendedReason", "Required"); }
                                else if (InboundModel.TdapVaccineNotRecommendedReason.Length > 100) { ModelState.AddModelError("TdapVaccineNotRecommendedReason", "Must be less than 100 characters"); }
                            }
                            else if (InboundModel.TdapNotReceivedReason == "c")
                            {
                                if (string.IsNullOrEmpty(InboundModel.TdapWorriedAboutSafetyReason)) { ModelState.AddModelError("TdapWorriedAboutSafetyReason", "Required"); }
                                else if (InboundModel.TdapWorriedAboutSafetyReason.Length > 100) { ModelState.AddModelError("TdapWorriedAboutSafetyReason", "Must be less than 100 characters"); }
                            }
                        }
                    }

                    // MenACWY follows the same "b" and "c" rule, with errors kept under its own
                    // field names.
                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            if (InboundModel.MenACWYNotReceivedReason == "b")
                            {
                                if (string.IsNullOrEmpty(InboundModel.MenACWYVaccineNotRecommendedReason)) { ModelState.AddModelError("MenACWYVaccineNotRecommendedReason", "Required"); }
                                else if (InboundModel.MenACWYVaccineNotRecommendedReason.Length > 100) { ModelState.AddModelError("MenACWYVaccineNotRecommendedReason", "Must be less than 100 characters"); }
                            }
                            else if (InboundModel.MenACWYNotReceivedReason == "c")
                            {
                                if (string.IsNullOrEmpty(InboundModel.MenACWYWorriedAboutSafetyReason)) { ModelState.AddModelError("MenACWYWorriedAboutSafetyReason", "Required"); }
                                else if (InboundModel.MenACWYWorriedAboutSafetyReason.Length > 100) { ModelState.AddModelError("MenACWYWorriedAboutSafetyReason", "Must be less than 100 characters"); }
                            }
                        }
                    }

                    // The MenB follow-up is checked whenever MenB is recommended; this validation
                    // does not consult HasMenB.
                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            if (InboundModel.MenBNotReceivedReason == "b")
                            {
                                if (string.IsNullOrEmpty(InboundModel.MenBVaccineNotRecommendedReason)) { ModelState.AddModelError("MenBVaccineNotRecommendedReason", "Required"); }
                                else if (InboundModel.MenBVaccineNotRecommendedReason.Length > 100) { ModelState.AddModelError("MenBVaccineNotRecommendedReason", "Must be less than 100 characters"); }
                            }
                            else if (InboundModel.MenBNotReceivedReason == "c")
                            {
                                if (string.IsNullOrEmpty(InboundModel.MenBWorriedAboutSafetyReason)) { ModelState.AddModelError("MenBWorriedAboutSafetyReason", "Required"); }
                                else if (InboundModel.MenBWorriedAboutSafetyReason.Length > 100) { ModelState.AddModelError("MenBWorriedAboutSafetyReason", "Must be less than 100 characters"); }
                            }
                        }
                    }

                    // HPV applies the same two follow-ups and the same 100-character limit.
                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            if (InboundModel.HPVNotReceivedReason == "b")
                            {
                                if (string.IsNullOrEmpty(InboundModel.HPVVaccineNotRecommendedReason)) { ModelState.AddModelError("HPVVaccineNotRecommendedReason", "Required"); }
                                else if (InboundModel.HPVVaccineNotRecommendedReason.Length > 100) { ModelState.AddModelError("HPVVaccineNotRecommendedReason", "Must be less than 100 characters"); }
                            }
                            else if (InboundModel.HPVNotReceivedReason == "c")
                            {
                                if (string.IsNullOrEmpty(InboundModel.HPVWorriedAboutSafetyReason)) { ModelState.AddModelError("HPVWorriedAboutSafetyReason", "Required"); }
                                else if (InboundModel.HPVWorriedAboutSafetyReason.Length > 100) { ModelState.AddModelError("HPVWorriedAboutSafetyReason", "Must be less than 100 characters"); }
                            }
                        }
                    }




                }
                else if (recnumber >= 2) //TWO OR MORE SHOTS RECOMMENDED
                {


                    // The two-or-more branch repeats the one-vaccine requirements and adds
                    // BundlesRecommended and a rank for each recommended vaccine.
                    if (string.IsNullOrEmpty(InboundModel.BelieveConsent)) { ModelState.AddModelError("BelieveConsent", "Required"); }
                    if (string.IsNullOrEmpty(InboundModel.AllShotsRecommended)) { ModelState.AddModelError("AllShotsRecommended", "Required"); }
                    if (string.IsNullOrEmpty(InboundModel.AskProviderQuestions)) { ModelState.AddModelError("AskProviderQuestions", "Required"); }
                    else
                    {
                        if (InboundModel.AskProviderQuestions == "Y")
                        {
                            if (string.IsNullOrEmpty(InboundModel.QuestionEffectiveness)) { ModelState.AddModelError("QuestionEffectiveness", "Required"); }
                        }
                    }
                    if (string.IsNullOrEmpty(InboundModel.BundlesRecommended)) { ModelState.AddModelError("BundlesRecommended", "Required"); }


                    // Each recommended vaccine must carry an order; a missing order is flagged
                    // under its own key.
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapOrder == null) { ModelState.AddModelError("TdapOrder", "Required"); }
                    }

                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYOrder == null) { ModelState.AddModelError("MenACWYOrder", "Required"); }
                    }

                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBOrder == null) { ModelState.AddModelError("MenBOrder", "Required"); }
                    }

                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVOrder == null) { ModelState.AddModelError("HPVOrder", "Required"); }
                    }

                    // ModelState returns null for a key with no entry, hence the null check. A
                    // rank flag becomes true when that vaccine's order already failed as Required,
                    // and any such flag skips the uniqueness check, so the user sees Required
                    // before Invalid.
                    if (ModelState["TdapOrder"] != null)
                    {
                        if (ModelState["TdapOrder"].Errors.Count() != 0)
                        {
                            tdaprank = true;
                        }
                    }
                    if (ModelState["MenACWYOrder"] != null)
                    {
                        if (ModelState["MenACWYOrder"].Errors.Count() != 0)
                        {
                            menacwyrank = true;
                        }
                    }
                    if (ModelState["MenBOrder"] != null)
                    {
                        if (ModelState["MenBOrder"].Errors.Count() != 0)
                        {
                            menbrank = true;
                        }
                    }
                    if (ModelState["HPVOrder"] != null)
                    {
                        if (ModelState["HPVOrder"].Errors.Count() != 0)
                        {
                            hpvrank = true;
                        }
                    }



                    // Ranks are counted for every vaccine that posted an order, including one not
                    // recommended. Values 1, 2 and 3 count as first, second and third; any other
                    // value counts into none.
                    if (tdaprank == false && menacwyrank == false && menbrank == false && hpvrank == false)
                    {
                        if (InboundModel.TdapOrder != null)
                        {
                            if (InboundModel.TdapOrder == 1) { first++; }
                            else if (InboundModel.TdapOrder == 2) { second++; }
                            else if (InboundModel.TdapOrder == 3) { third++; }
                            else { none++; }
                        }

                        if (InboundModel.MenACWYOrder != null)
                        {
                            
                            if (InboundModel.MenACWYOrder == 1) { first++; }
                            else if (InboundModel.MenACWYOrder == 2) { second++; }
                            else if (InboundModel.MenACWYOrder == 3) { third++; }
                            else { none++; }

                        }

                        if (InboundModel.MenBOrder != null)
                        {
                            
                            if (InboundModel.MenBOrder == 1) { first++; }
                            else if (InboundModel.MenBOrder == 2) { second++; }
                            else if (InboundModel.MenBOrder == 3) { third++; }
                            else { none++; }
                        }

                        if (InboundModel.HPVOrder != null)
                        {
                            
                            if (InboundModel.HPVOrder == 1) { first++; }
                            else if (InboundModel.HPVOrder == 2) { second++; }
                            else if (InboundModel.HPVOrder == 3) { third++; }
                            else { none++; }
                        }

                        // Each slot may be used at most once. For Tdap 1 and HPV 1, first becomes
                        // 2 and ShotOrder gets Invalid, while Tdap 1 and HPV 2 passes. Two values
                        // outside 1 to 3 both fall into none and also fail.
                        if (!(first <= 1 && second <= 1 && third <= 1 && none <= 1))
                        {
                            ModelState.AddModelError("ShotOrder", "Invalid");
                        }
                    }



                    // From here the two-or-more branch applies the same received, hesitation and
                    // free-text rules as the one-vaccine branch.
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.TdapNotReceivedReason)) { ModelState.AddModelError("TdapNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.MenACWYNotReceivedReason)) { ModelState.AddModelError("MenACWYNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.MenBNotReceivedReason)) { ModelState.AddModelError("MenBNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.HPVNotReceivedReason)) { ModelState.AddModelError("HPVNotReceivedReason", "Required"); }
                        }
                    }

                    // The not-received flag is reset before it is recomputed, so the result
                    // depends only on this submission.
                    shotnotreceived = false;
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }

                    if (shotnotreceived == true)
                    {
                        if (string.IsNullOrEmpty(InboundModel.OverallHesitation)) { ModelState.AddModelError("OverallHesitation", "Required"); }
                    }


                    // The free-text follow-ups for "b" and "c" are checked the same way as with
                    // one vaccine.
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            if (InboundModel.TdapNotReceivedReason == "b")
                            {
                                if (string.IsNullOrEmpty(InboundModel.TdapVaccineNotRecommendedReason)) { ModelState.AddModelError("TdapVaccineNotRecommendedReason", "Required"); }
                                else if (InboundModel.TdapVaccineNotRecommendedReason.Length > 100) { ModelState.AddModelError("TdapVaccineNotRecommendedReason", "Must be less than 100 characters"); }
                            }
                            else if (InboundModel.TdapNotReceivedReason == "c")
                            {
                                if (string.IsNullOrEmpty(InboundModel.TdapWorriedAboutSafetyReason)) { ModelState.AddModelError("TdapWorriedAboutSafetyReason", "Required"); }
                                else if (InboundModel.TdapWorriedAboutSafetyReason.Length > 100) { ModelState.AddModelError("TdapWorriedAboutSafetyReason", "Must be less than 100 characters"); }
                            }
                        }
                    }

                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            if (InboundModel.MenACWYNotReceivedReason == "b")
                            {
                                if (string.IsNullOrEmpty(InboundModel.MenACWYVaccineNotRecommendedReason)) { ModelState.AddModelError("MenACWYVaccineNotRecommendedReason", "Required"); }
                                else if (InboundModel.MenACWYVaccineNotRecommendedReason.Length > 100) { ModelState.AddModelError("MenACWYVaccineNotRecommendedReason", "Must be less than 100 characters"); }
                            }
                            else if (InboundModel.MenACWYNotReceivedReason == "c")
                            {
                                if (string.IsNullOrEmpty(InboundModel.MenACWYWorriedAboutSafetyReason)) { ModelState.AddModelError("MenACWYWorriedAboutSafetyReason", "Required"); }
                                else if (InboundModel.MenACWYWorriedAboutSafetyReason.Length > 100) { ModelState.AddModelError("MenACWYWorriedAboutSafetyReason", "Must be less than 100 characters"); }
                            }
                        }
                    }

                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            if (InboundModel.MenBNotReceivedReason == "b")
                            {
                                if (string.IsNullOrEmpty(InboundModel.MenBVaccineNotRecommendedReason)) { ModelState.AddModelError("MenBVaccineNotRecommendedReason", "Required"); }
                                else if (InboundModel.MenBVaccineNotRecommendedReason.Length > 100) { ModelState.AddModelError("MenBVaccineNotRecommendedReason", "Must be less than 100 characters"); }
                            }
                            else if (InboundModel.MenBNotReceivedReason == "c")
                            {
                                if (string.IsNullOrEmpty(InboundModel.MenBWorriedAboutSafetyReason)) { ModelState.AddModelError("MenBWorriedAboutSafetyReason", "Required"); }
                                else if (InboundModel.MenBWorriedAboutSafetyReason.Length > 100) { ModelState.AddModelError("MenBWorriedAboutSafetyReason", "Must be less than 100 characters"); }
                            }
                        }
                    }

                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            if (InboundModel.HPVNotReceivedReason == "b")
                            {
                                if (string.IsNullOrEmpty(InboundModel.HPVVaccineNotRecommendedReason)) { ModelState.AddModelError("HPVVaccineNotRecommendedReason", "Required"); }
                                else if (InboundModel.HPVVaccineNotRecommendedReason.Length > 100) { ModelState.AddModelError("HPVVaccineNotRecommendedReason", "Must be less than 100 characters"); }
                            }
                            else if (InboundModel.HPVNotReceivedReason == "c")
                            {
                                if (string.IsNullOrEmpty(InboundModel.HPVWorriedAboutSafetyReason)) { ModelState.AddModelError("HPVWorriedAboutSafetyReason", "Required"); }
                                else if (InboundModel.HPVWorriedAboutSafetyReason.Length > 100) { ModelState.AddModelError("HPVWorriedAboutSafetyReason", "Must be less than 100 characters"); }
                            }
                        }
                    }
                }
                #endregion

                // Only a fully valid model reaches the save; otherwise the form is shown again
                // with the errors collected above.
                if (ModelState.IsValid)
                {
                    // The code is read fresh from the repository rather than trusted from the
                    // form.
                    SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                    // The code must have been opened by GenerateProviderSurvey and not yet
                    // finished; a second submission after completion is rejected here.
                    if (SC.ProviderStarted == false || SC.ProviderCompleted == true)
                    {
                        throw new Exception("This survey is not open.");
                    }

                    // SurveyCodeId and SurveyAgeId come from the posted model, which carried them
                    // from GenerateProviderSurvey through DualProvider.
                    DP.SurveyCodeId = InboundModel.SurveyCodeId;
                    DP.SurveyAgeId = InboundModel.SurveyAgeId;

             

                    // This test is equivalent to recnumber being 0. The MenB flag is written only
                    // when SurveyAgeId equals 2, here and in the other two branches; for other
                    // ages the field keeps the entity's default.
                    if (InboundModel.TdapRecommended == false && InboundModel.MenACWYRecommended == false && InboundModel.MenBRecommended == false && InboundModel.HPVRecommended == false)
                    {
                        DP.TdapRecommended = false;
                        DP.MenACWYRecommended = false;
                        if (InboundModel.SurveyAgeId == 2)
                        {
                            DP.MenBRecommended = false;
                        }
                        DP.HPVRecommended = false;

                        DP.Active = true;

                        // The survey row is added before the code is marked complete. If the
                        // update then fails, the row stays stored and ProviderCompleted stays
                        // false.
                        id = Models.Repository.Add.DualProviderSurvey(DP, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }


                        // The code is read again rather than reusing SC from the open check.
                        // ProviderCompletedTime takes the server's local time from DateTime.Now.
                        SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                        SC.ProviderCompleted = true;
                        SC.ProviderCompletedTime = DateTime.Now;

                        // Once ProviderCompleted is saved, GenerateProviderSurvey reports this
                        // code as completed and this action refuses it.
                        bln = Models.Repository.Update.SurveyCode(SC, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                    }
                    else if (recnumber == 1)
                    {
                        // With one vaccine, HPVRecommendedDose is stored only when HPV is
                        // recommended, and QuestionEffectiveness only after a "Y". Each Received
                        // flag is stored only for a recommended vaccine, with its reason only when
                        // the vaccine was not received.
                        DP.Active = true;

                        DP.TdapRecommended = InboundModel.TdapRecommended;
                        DP.MenACWYRecommended = InboundModel.MenACWYRecommended;
                        if (InboundModel.SurveyAgeId == 2)
                        {
                            DP.MenBRecommended = InboundModel.MenBRecommended;
                        }
                        DP.HPVRecommended = InboundModel.HPVRecommended;
                        if (InboundModel.HPVRecommended == true)
                        {
                            DP.HPVRecommendedDose = InboundModel.HPVDose;
                        }
                        // BelieveConsent, AllShotsRecommendation and AskProviderQuestions were all
                        // required in this branch, so they are copied without checks.
                        DP.BelieveConsent = InboundModel.BelieveConsent;
                        DP.AllShotsRecommendation = InboundModel.AllShotsRecommended;
                        DP.AskProviderQuestions = InboundModel.AskProviderQuestions;
                        if (InboundModel.AskProviderQuestions == "Y")
                        {
                            DP.QuestionEffectiveness = InboundModel.QuestionEffectiveness;
                        }

                        if (InboundModel.TdapRecommended == true)
                        {
                            DP.TdapReceived = InboundModel.TdapReceived;
                            if (InboundModel.TdapReceived == false)
                            {
                                DP.TdapNotReceivedReason = InboundModel.TdapNotReceivedReason;
                            }
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            DP.MenACWYReceived = InboundModel.MenACWYReceived;
                            if (InboundModel.MenACWYReceived == false)
                            {
                                DP.MenACWYNotReceivedReason = InboundModel.MenACWYNotReceivedReason;
                            }
                        }
                        // MenBReceived is copied whenever MenB is recommended, although the
                        // MenBRecommended flag itself was stored only for SurveyAgeId 2.
                        if (InboundModel.MenBRecommended == true)
                        {
                            DP.MenBReceived = InboundModel.MenBReceived;
                            if (InboundModel.MenBReceived == false)
                            {
                                DP.MenBNotReceivedReason = InboundModel.MenBNotReceivedReason;
                            }

                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            DP.HPVReceived = InboundModel.HPVReceived;
                            if (InboundModel.HPVReceived == false)
                            {
                                DP.HPVNotReceivedReason = InboundModel.HPVNotReceivedReason;
                            }

                        }

                        // The not-received test is repeated the same way as during validation, so
                        // OverallHesitation is stored exactly when validation required it.
                        shotnotreceived = false;
                        if (InboundModel.TdapRecommended == true)
                        {
                            if (InboundModel.TdapReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            if (InboundModel.MenACWYReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            if (InboundModel.MenBReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            if (InboundModel.HPVReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }

                        if (shotnotreceived == true)
                        {
                            DP.OverallHesitation = InboundModel.OverallHesitation;
                        }

                        // Free-text reasons are copied whenever they are present, whatever reason
                        // code was chosen; validation required them only for "b" and "c".
                        if (!string.IsNullOrEmpty(InboundModel.TdapVaccineNotRecommendedReason)) DP.TdapVaccineNotRecommendedReason = InboundModel.TdapVaccineNotRecommendedReason;
                        if (!string.IsNullOrEmpty(InboundModel.TdapWorriedAboutSafetyReason)) DP.TdapWorriedAboutSafetyReason = InboundModel.TdapWorriedAboutSafetyReason;
                        if (!string.IsNullOrEmpty(InboundModel.MenACWYVaccineNotRecommendedReason)) DP.MenACWYVaccineNotRecommendedReason = InboundModel.MenACWYVaccineNotRecommendedReason;
                        if (!string.IsNullOrEmpty(InboundModel.MenACWYWorriedAboutSafetyReason)) DP.MenACWYWorriedAboutSafetyReason = InboundModel.MenACWYWorriedAboutSafetyReason;
                        if (!string.IsNullOrEmpty(InboundModel.MenBVaccineNotRecommendedReason)) DP.MenBVaccineNotRecommendedReason = InboundModel.MenBVaccineNotRecommendedReason;
                        if (!string.IsNullOrEmpty(InboundModel.MenBWorriedAboutSafetyReason)) DP.MenBWorriedAboutSafetyReason = InboundModel.MenBWorriedAboutSafetyReason;
                        if (!string.IsNullOrEmpty(InboundModel.HPVVaccineNotRecommendedReason)) DP.HPVVaccineNotRecommendedReason = InboundModel.HPVVaccineNotRecommendedReason;
                        if (!string.IsNullOrEmpty(InboundModel.HPVWorriedAboutSafetyReason)) DP.HPVWorriedAboutSafetyReason = InboundModel.HPVWorriedAboutSafetyReason;

                        // The add's returned id is not used; the error string alone decides
                        // whether the code is then marked complete.
                        id = Models.Repository.Add.DualProviderSurvey(DP, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }




                        // The code is read once more before the update, as in the other branches.
                        SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                        SC.ProviderCompleted = true;
                        SC.ProviderCompletedTime = DateTime.Now;

                        bln = Models.Repository.Update.SurveyCode(SC, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                    }
                    else if (recnumber >= 2)
                    {

                        // The two-or-more branch also stores BundlesRecommendation and the order
                        // of each recommended vaccine. Orders posted for vaccines that were not
                        // recommended are not saved, although they took part in the uniqueness
                        // count.
                        DP.Active = true;

                        DP.TdapRecommended = InboundModel.TdapRecommended;
                        DP.MenACWYRecommended = InboundModel.MenACWYRecommended;
                        if (InboundModel.SurveyAgeId == 2)
                        {
                            DP.MenBRecommended = InboundModel.MenBRecommended;
                        }
                        DP.HPVRecommended = InboundModel.HPVRecommended;
                        if (InboundModel.HPVRecommended == true)
                        {
                            DP.HPVRecommendedDose = InboundModel.HPVDose;
                        }
                        DP.BelieveConsent = InboundModel.BelieveConsent;

                        // Each order is stored only for a recommended vaccine, so unranked
                        // vaccines keep the entity default.
                        if (InboundModel.TdapRecommended == true)
                        {
                            DP.TdapOrder = InboundModel.TdapOrder;
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            DP.MenACWYOrder = InboundModel.MenACWYOrder;
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            DP.MenBOrder = InboundModel.MenBOrder;
                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            DP.HPVOrder = InboundModel.HPVOrder;
                        }

                        // BundlesRecommended was required only in this branch, so only this branch
                        // stores it.
                        DP.BundlesRecommendation = InboundModel.BundlesRecommended;
                        DP.AllShotsRecommendation = InboundModel.AllShotsRecommended;
                        DP.AskProviderQuestions = InboundModel.AskProviderQuestions;
                        if (InboundModel.AskProviderQuestions == "Y")
                        {
                            DP.QuestionEffectiveness = InboundModel.QuestionEffectiveness;
                        }

                        if (InboundModel.TdapRecommended == true)
                        {
                            DP.TdapReceived = InboundModel.TdapReceived;
                            if (InboundModel.TdapReceived == false)
                            {
                                DP.TdapNotReceivedReason = InboundModel.TdapNotReceivedReason;
                            }
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            DP.MenACWYReceived = InboundModel.MenACWYReceived;
                            if (InboundModel.MenACWYReceived == false)
                            {
                                DP.MenACWYNotReceivedReason = InboundModel.MenACWYNotReceivedReason;
                            }
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            DP.MenBReceived = InboundModel.MenBReceived;
                            if (InboundModel.MenBReceived == false)
                            {
                                DP.MenBNotReceivedReason = InboundModel.MenBNotReceivedReason;
                            }
                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            DP.HPVReceived = InboundModel.HPVReceived;
                            if (InboundModel.HPVReceived == false)
                            {
                                DP.HPVNotReceivedReason = InboundModel.HPVNotReceivedReason;
                            }
                        }

                        shotnotreceived = false;
                        if (InboundModel.TdapRecommended == true)
                        {
                            if (InboundModel.TdapReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            if (InboundModel.MenACWYReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            if (InboundModel.MenBReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            if (InboundModel.HPVReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }

                        // OverallHesitation is stored under the same not-received condition used
                        // in validation.
                        if (shotnotreceived == true)
                        {
                            DP.OverallHesitation = InboundModel.OverallHesitation;
                        }

                        if (!string.IsNullOrEmpty(InboundModel.TdapVaccineNotRecommendedReason)) DP.TdapVaccineNotRecommendedReason = InboundModel.TdapVaccineNotRecommendedReason;
                        if (!string.IsNullOrEmpty(InboundModel.TdapWorriedAboutSafetyReason)) DP.TdapWorriedAboutSafetyReason = InboundModel.TdapWorriedAboutSafetyReason;
                        if (!string.IsNullOrEmpty(InboundModel.MenACWYVaccineNotRecommendedReason)) DP.MenACWYVaccineNotRecommendedReason = InboundModel.MenACWYVaccineNotRecommendedReason;
                        if (!string.IsNullOrEmpty(InboundModel.MenACWYWorriedAboutSafetyReason)) DP.MenACWYWorriedAboutSafetyReason = InboundModel.MenACWYWorriedAboutSafetyReason;
                        if (!string.IsNullOrEmpty(InboundModel.MenBVaccineNotRecommendedReason)) DP.MenBVaccineNotRecommendedReason = InboundModel.MenBVaccineNotRecommendedReason;
                        if (!string.IsNullOrEmpty(InboundModel.MenBWorriedAboutSafetyReason)) DP.MenBWorriedAboutSafetyReason = InboundModel.MenBWorriedAboutSafetyReason;
                        if (!string.IsNullOrEmpty(InboundModel.HPVVaccineNotRecommendedReason)) DP.HPVVaccineNotRecommendedReason = InboundModel.HPVVaccineNotRecommendedReason;
                        if (!string.IsNullOrEmpty(InboundModel.HPVWorriedAboutSafetyReason)) DP.HPVWorriedAboutSafetyReason = InboundModel.HPVWorriedAboutSafetyReason;
                        // The row is added with the answers chosen above; completion of the code
                        // follows only if this add succeeds.
                        id = Models.Repository.Add.DualProviderSurvey(DP, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }




                        SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                        // Marking completion closes the provider side for GenerateProviderSurvey
                        // and for this action.
                        SC.ProviderCompleted = true;
                        SC.ProviderCompletedTime = DateTime.Now;

                        bln = Models.Repository.Update.SurveyCode(SC, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                    }

                }
                else
                {
                    // Invalid input shows the form again; the lists were built at the start, and
                    // rebuilding them replaces them with fresh copies.
                    InboundModel = PopulateDualProviderLists(InboundModel);
                    return View("DualSurvey/DualProvider", InboundModel);
                }


            }
            catch (Exception ex)
            {
                // Any thrown error, including the not-open message, is passed to Danger, and the
                // posted answers are shown again.
                InboundModel = PopulateDualProviderLists(InboundModel);

                Danger(ex.Message, false);
                return View("DualSurvey/DualProvider", InboundModel);
            }

            // ThankYou is rendered directly, and no code id is passed any further.
            return View("ThankYou");

        }

        /// <summary>
        /// Parent counterpart of PostDualProvider, reached from the DualParent view that
        /// PostDualDemographics renders. It counts recommended vaccines into recnumber the same way
        /// and applies parallel rules, but the parent form has no belief, bundling, dose or
        /// hesitation items. Instead it asks EverDelayed and CanDiscuss when a recommended vaccine
        /// was not received, and ShotRecommendation and ShotImpression in the two-or-more case. A
        /// valid answer set is saved as a DualParentSurvey row, and the code's PatientCompleted
        /// flag and time are set.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public ActionResult PostDualParent(DualParentModel InboundModel)
        {
            string strError = string.Empty;
            DualParentSurvey DP = new DualParentSurvey();

            int id = -1;
            int recnumber = 0;
            bool shotnotreceived = false;
            int first = 0;
            int second = 0;
            int third = 0;
            int none = 0;

            bool tdaprank = false;
            bool menacwyrank = false;
            bool menbrank = false;
            bool hpvrank = false;

            SurveyCode SC = new SurveyCode();

            bool bln = false;
            try
            {
                // Lists are rebuilt first since every failing return shows the DualParent view
                // again.
                InboundModel = PopulateDualParentLists(InboundModel);
        #region Static Validation Checks

                //Total Recommended shots
                if (InboundModel.TdapRecommended) { recnumber++; }
                // The count uses the parent's own ticks, so it can differ from the provider's
                // recnumber for the same code.
                if (InboundModel.MenACWYRecommended) { recnumber++; }
                if (InboundModel.MenBRecommended) { recnumber++; }
                if (InboundModel.HPVRecommended) { recnumber++; }

                // With nothing recommended, no extra answers are needed and the save stores four
                // false flags.
                if (recnumber == 0)
                {   //NOTHING RECOMMENDED

                }
                else if (recnumber == 1) //ONE SHOT RECOMMENDED
                {
                    // With one vaccine, the all-shots and question items are required, with
                    // QuestionEffectiveness only after a "Y".
                    if (string.IsNullOrEmpty(InboundModel.AllShotsRecommended)) { ModelState.AddModelError("AllShotsRecommended", "Required"); }
                    if (string.IsNullOrEmpty(InboundModel.AskProviderQuestions)) { ModelState.AddModelError("AskProviderQuestions", "Required"); }
                    else
                    {
                        if (InboundModel.AskProviderQuestions == "Y")
                        {
                            if (string.IsNullOrEmpty(InboundModel.QuestionEffectiveness)) { ModelState.AddModelError("QuestionEffectiveness", "Required"); }
                        }
                    }

                    // A reason is required for each vaccine that was recommended and not received.
                    // Unlike the provider form, no reason code leads to a free-text follow-up.
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.TdapNotReceivedReason)) { ModelState.AddModelError("TdapNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.MenACWYNotReceivedReason)) { ModelState.AddModelError("MenACWYNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.MenBNotReceivedReason)) { ModelState.AddModelError("MenBNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.HPVNotReceivedReason)) { ModelState.AddModelError("HPVNotReceivedReason", "Required"); }
                        }
                    }

                    // shotnotreceived starts false and turns true for any recommended vaccine left
                    // unreceived.
                    shotnotreceived = false;
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }

                    // EverDelayed and CanDiscuss are both required only when some recommended
                    // vaccine was not received; the two checks sit in separate blocks but share
                    // the same condition.
                    if (shotnotreceived == true)
                    {
                        if (string.IsNullOrEmpty(InboundModel.EverDelayed)) { ModelState.AddModelError("EverDelayed", "Required"); }
                        
                    }
                    if (shotnotreceived == true)
                    {
                        if (string.IsNullOrEmpty(InboundModel.CanDiscuss)) { ModelState.AddModelError("CanDiscuss", "Required"); }

                    }

                }
                else if (recnumber >= 2) //TWO OR MORE SHOTS RECOMMENDED
                {

                    if (string.IsNullOrEmpty(InboundModel.AllShotsRecommended)) { ModelState.AddModelError("AllShotsRecommended", "Required"); }
                    // The parent's two-or-more branch also requires ShotRecommendation and
                    // ShotImpression, whose options come from PopulateDualParentLists.
                    if (string.IsNullOrEmpty(InboundModel.ShotRecommendation)) { ModelState.AddModelError("ShotRecommendation", "Required"); }
                    if (string.IsNullOrEmpty(InboundModel.ShotImpression)) { ModelState.AddModelError("ShotImpression", "Required"); }
                    if (string.IsNullOrEmpty(InboundModel.AskProviderQuestions)) { ModelState.AddModelError("AskProviderQuestions", "Required"); }
                    else
                    {
                        if (InboundModel.AskProviderQuestions == "Y")
                        {
                            if (string.IsNullOrEmpty(InboundModel.QuestionEffectiveness)) { ModelState.AddModelError("QuestionEffectiveness", "Required"); }
                        }
                    }


                    // Each recommended vaccine needs an order, exactly as in the provider form.
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapOrder == null) { ModelState.AddModelError("TdapOrder", "Required"); }
                    }

                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYOrder == null) { ModelState.AddModelError("MenACWYOrder", "Required"); }
                    }

                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBOrder == null) { ModelState.AddModelError("MenBOrder", "Required"); }
                    }

                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVOrder == null) { ModelState.AddModelError("HPVOrder", "Required"); }
                    }

                    // Rank flags mark which order fields already failed, so the uniqueness count
                    // runs only when every recommended order is present.
                    if (ModelState["TdapOrder"] != null)
                    {
                        if (ModelState["TdapOrder"].Errors.Count() != 0)
                        {
                            tdaprank = true;
                        }
                    }
                    if (ModelState["MenACWYOrder"] != null)
                    {
                        if (ModelState["MenACWYOrder"].Errors.Count() != 0)
                        {
                            menacwyrank = true;
                        }
                    }
                    if (ModelState["MenBOrder"] != null)
                    {
                        if (ModelState["MenBOrder"].Errors.Count() != 0)
                        {
                            menbrank = true;
                        }
                    }
                    if (ModelState["HPVOrder"] != null)
                    {
                        if (ModelState["HPVOrder"].Errors.Count() != 0)
                        {
                            hpvrank = true;
                        }
                    }



                    // Uniqueness uses the same counting as PostDualProvider. For HPV 2 and MenACWY
                    // 2, second reaches 2 and ShotOrder is marked Invalid.
                    if (tdaprank == false && menacwyrank == false && menbrank == false && hpvrank == false)
                    {
                        if (InboundModel.TdapOrder != null)
                        {
                            if (InboundModel.TdapOrder == 1) { first++; }
                            else if (InboundModel.TdapOrder == 2) { second++; }
                            else if (InboundModel.TdapOrder == 3) { third++; }
                            else { none++; }
                        }

                        if (InboundModel.MenACWYOrder != null)
                        {
                            
                            if (InboundModel.MenACWYOrder == 1) { first++; }
                            else if (InboundModel.MenACWYOrder == 2) { second++; }
                            else if (InboundModel.MenACWYOrder == 3) { third++; }
                            else { none++; }
                        }

                        if (InboundModel.MenBOrder != null)
                        {
                            
                            if (InboundModel.MenBOrder == 1) { first++; }
                            else if (InboundModel.MenBOrder == 2) { second++; }
                            else if (InboundModel.MenBOrder == 3) { third++; }
                            else { none++; }
                        }

                        if (InboundModel.HPVOrder != null)
                        {
                            
                            if (InboundModel.HPVOrder == 1) { first++; }
                            else if (InboundModel.HPVOrder == 2) { second++; }
                            else if (InboundModel.HPVOrder == 3) { third++; }
                            else { none++; }
                        }

                        if (!(first <= 1 && second <= 1 && third <= 1 && none <= 1))
                        {
                            ModelState.AddModelError("ShotOrder", "Invalid");
                        }

                    }



                    // Reasons for recommended but unreceived vaccines follow, then the shared
                    // EverDelayed and CanDiscuss rule.
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.TdapNotReceivedReason)) { ModelState.AddModelError("TdapNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.MenACWYNotReceivedReason)) { ModelState.AddModelError("MenACWYNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.MenBNotReceivedReason)) { ModelState.AddModelError("MenBNotReceivedReason", "Required"); }
                        }
                    }

                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            if (string.IsNullOrEmpty(InboundModel.HPVNotReceivedReason)) { ModelState.AddModelError("HPVNotReceivedReason", "Required"); }
                        }
                    }

                    shotnotreceived = false;
                    if (InboundModel.TdapRecommended == true)
                    {
                        if (InboundModel.TdapReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.MenACWYRecommended == true)
                    {
                        if (InboundModel.MenACWYReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.MenBRecommended == true)
                    {
                        if (InboundModel.MenBReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }
                    if (InboundModel.HPVRecommended == true)
                    {
                        if (InboundModel.HPVReceived == false)
                        {
                            shotnotreceived = true;
                        }
                    }

                    // In the two-or-more branch both follow-ups sit in one block under the same
                    // not-received condition.
                    if (shotnotreceived == true)
                    {
                        if (string.IsNullOrEmpty(InboundModel.EverDelayed)) { ModelState.AddModelError("EverDelayed", "Required"); }
                        if (string.IsNullOrEmpty(InboundModel.CanDiscuss)) { ModelState.AddModelError("CanDiscuss", "Required"); }
                    }


                }
        #endregion

                // Nothing is written unless every manual and bound check passed.
                if (ModelState.IsValid)
                {
                    SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                    // The code must have PatientStarted true and PatientCompleted false, the state
                    // GeneratePatientSurvey leaves and this action ends.
                    if (SC.PatientStarted == false || SC.PatientCompleted == true)
                    {
                        throw new Exception("This survey is not open.");
                    }

                    DP.SurveyCodeId = InboundModel.SurveyCodeId;
                    // SurveyAgeId comes from the posted model; it started in GeneratePatientSurvey
                    // and was copied forward by PostDualDemographics.
                    DP.SurveyAgeId = InboundModel.SurveyAgeId;



                    // Equivalent to recnumber 0. As on the provider side, MenB is stored only when
                    // SurveyAgeId equals 2.
                    if (InboundModel.TdapRecommended == false && InboundModel.MenACWYRecommended == false && InboundModel.MenBRecommended == false && InboundModel.HPVRecommended == false)
                    {
                        DP.TdapRecommended = false;
                        DP.MenACWYRecommended = false;
                        if (InboundModel.SurveyAgeId == 2)
                        {
                            DP.MenBRecommended = false;
                        }
                        DP.HPVRecommended = false;

                        DP.Active = true;

                        // The empty survey row is added first; the code is then read again and
                        // completed.
                        id = Models.Repository.Add.DualParentSurvey(DP, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                        SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                        // Setting PatientCompleted makes GeneratePatientSurvey,
                        // PostDualDemographics and this action refuse this code from now on; the
                        // time is server local time.
                        SC.PatientCompleted = true;
                        SC.PatientCompletedTime = DateTime.Now;

                        bln = Models.Repository.Update.SurveyCode(SC, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    else if (recnumber == 1)
                    {
                        // With one vaccine, the flags, the all-shots and question answers and the
                        // per-vaccine received data are stored.
                        DP.Active = true;

                        DP.TdapRecommended = InboundModel.TdapRecommended;
                        DP.MenACWYRecommended = InboundModel.MenACWYRecommended;
                        if (InboundModel.SurveyAgeId == 2)
                        {
                            DP.MenBRecommended = InboundModel.MenBRecommended;
                        }
                        // The parent row has no dose field, so HPVDose is not read by this action.
                        DP.HPVRecommended = InboundModel.HPVRecommended;

                        DP.AllShotsRecommendation = InboundModel.AllShotsRecommended;
                        DP.AskProviderQuestions = InboundModel.AskProviderQuestions;
                        if (InboundModel.AskProviderQuestions == "Y")
                        {
                            DP.QuestionEffectiveness = InboundModel.QuestionEffectiveness;
                        }

                        // Received and reason values are stored only for recommended vaccines,
                        // matching the validation above.
                        if (InboundModel.TdapRecommended == true)
                        {
                            DP.TdapReceived = InboundModel.TdapReceived;
                            if (InboundModel.TdapReceived == false)
                            {
                                DP.TdapNotReceivedReason = InboundModel.TdapNotReceivedReason;
                            }
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            DP.MenACWYReceived = InboundModel.MenACWYReceived;
                            if (InboundModel.MenACWYReceived == false)
                            {
                                DP.MenACWYNotReceivedReason = InboundModel.MenACWYNotReceivedReason;
                            }
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            DP.MenBReceived = InboundModel.MenBReceived;
                            if (InboundModel.MenBReceived == false)
                            {
                                DP.MenBNotReceivedReason = InboundModel.MenBNotReceivedReason;
                            }

                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            DP.HPVReceived = InboundModel.HPVReceived;
                            if (InboundModel.HPVReceived == false)
                            {
                                DP.HPVNotReceivedReason = InboundModel.HPVNotReceivedReason;
                            }

                        }

                        shotnotreceived = false;
                        if (InboundModel.TdapRecommended == true)
                        {
                            if (InboundModel.TdapReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            if (InboundModel.MenACWYReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            if (InboundModel.MenBReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            if (InboundModel.HPVReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }

                        // EverDelayed and CanDiscuss are saved only in the not-received case, the
                        // same condition under which validation required them.
                        if (shotnotreceived == true)
                        {
                            DP.EverDelayed = InboundModel.EverDelayed;
                            DP.CanDiscuss = InboundModel.CanDiscuss;
                        }


                        // If this add fails, the code stays open and the parent can submit again.
                        id = Models.Repository.Add.DualParentSurvey(DP, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }



                        // The fresh read gets the latest stored code before PatientCompleted is
                        // set.
                        SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                        SC.PatientCompleted = true;
                        SC.PatientCompletedTime = DateTime.Now;

                        bln = Models.Repository.Update.SurveyCode(SC, out strError);

                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }

                    }
                    else if (recnumber >= 2)
                    {

                        // The two-or-more branch also stores ShotRecommendation, ShotImpression
                        // and the order of each recommended vaccine.
                        DP.Active = true;

                        DP.TdapRecommended = InboundModel.TdapRecommended;
                        DP.MenACWYRecommended = InboundModel.MenACWYRecommended;
                        if (InboundModel.SurveyAgeId == 2)
                        {
                            DP.MenBRecommended = InboundModel.MenBRecommended;
                        }
                        DP.HPVRecommended = InboundModel.HPVRecommended;

                        // These two answers were required only when two or more vaccines were
                        // recommended.
                        DP.ShotRecommendation = InboundModel.ShotRecommendation;
                        DP.ShotImpression = InboundModel.ShotImpression;

                        DP.AllShotsRecommendation = InboundModel.AllShotsRecommended;
                        DP.AskProviderQuestions = InboundModel.AskProviderQuestions;
                        if (InboundModel.AskProviderQuestions == "Y")
                        {
                            DP.QuestionEffectiveness = InboundModel.QuestionEffectiveness;
                        }

                        // Orders are stored only for recommended vaccines; others keep the entity
                        // default.
                        if (InboundModel.TdapRecommended == true)
                        {
                            DP.TdapOrder = InboundModel.TdapOrder;
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            DP.MenACWYOrder = InboundModel.MenACWYOrder;
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            DP.MenBOrder = InboundModel.MenBOrder;
                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            DP.HPVOrder = InboundModel.HPVOrder;
                        }


                        if (InboundModel.TdapRecommended == true)
                        {
                            DP.TdapReceived = InboundModel.TdapReceived;
                            if (InboundModel.TdapReceived == false)
                            {
                                DP.TdapNotReceivedReason = InboundModel.TdapNotReceivedReason;
                            }
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            DP.MenACWYReceived = InboundModel.MenACWYReceived;
                            if (InboundModel.MenACWYReceived == false)
                            {
                                DP.MenACWYNotReceivedReason = InboundModel.MenACWYNotReceivedReason;
                            }
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            DP.MenBReceived = InboundModel.MenBReceived;
                            if (InboundModel.MenBReceived == false)
                            {
                                DP.MenBNotReceivedReason = InboundModel.MenBNotReceivedReason;
                            }
                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            DP.HPVReceived = InboundModel.HPVReceived;
                            if (InboundModel.HPVReceived == false)
                            {
                                DP.HPVNotReceivedReason = InboundModel.HPVNotReceivedReason;

                            }
                        }

                        shotnotreceived = false;
                        if (InboundModel.TdapRecommended == true)
                        {
                            if (InboundModel.TdapReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.MenACWYRecommended == true)
                        {
                            if (InboundModel.MenACWYReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.MenBRecommended == true)
                        {
                            if (InboundModel.MenBReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }
                        if (InboundModel.HPVRecommended == true)
                        {
                            if (InboundModel.HPVReceived == false)
                            {
                                shotnotreceived = true;
                            }
                        }

                        // The follow-ups are stored under the same rule as in the one-vaccine
                        // branch.
                        if (shotnotreceived == true)
                        {
                            DP.EverDelayed = InboundModel.EverDelayed;
                            DP.CanDiscuss = InboundModel.CanDiscuss;
                        }


                        // The row is added before the code is completed, as in every other save
                        // path.
                        id = Models.Repository.Add.DualParentSurvey(DP, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }


                        SC = Models.Repository.Get.SurveyCode(InboundModel.SurveyCodeId, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }


                        // Completion closes the patient side for good; there is no path here that
                        // clears the flag.
                        SC.PatientCompleted = true;
                        SC.PatientCompletedTime = DateTime.Now;

                        bln = Models.Repository.Update.SurveyCode(SC, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                }
                else
                {
                    // Invalid answers show the DualParent view again with their ModelState errors.
                    InboundModel = PopulateDualParentLists(InboundModel);
                    return View("DualSurvey/DualParent", InboundModel);
                }


            }
            catch (Exception ex)
            {
                // Thrown errors, such as the not-open message, are passed to Danger and the form
                // is shown again.
                InboundModel = PopulateDualParentLists(InboundModel);

                Danger(ex.Message, false);
                return View("DualSurvey/DualParent", InboundModel);
            }

            // The patient flow ends on ThankYou without carrying the code id forward.
            return View("ThankYou");

        }


        /// <summary>
        /// Fills the three fixed answer lists of the provider form, creating new lists on each
        /// call, so calling it twice on one model replaces the lists rather than appending to them.
        /// Each Key is the single letter stored in the survey row; the Value is the text the user
        /// reads. It returns the same model instance it was given.
        /// </summary>
        private DualProviderModel PopulateDualProviderLists(DualProviderModel DPM)
        {
            ValueValuePair VVP = new ValueValuePair();

            DPM.QuestionEffectivenessList = new List<ValueValuePair>();
            DPM.ShotNotReceivedReasonList = new List<ValueValuePair>();
            DPM.OverallHesitationList = new List<ValueValuePair>();

            // A five-point scale keyed "a" to "e", worded the same as the parent form's
            // effectiveness list.
            VVP = new ValueValuePair();
            VVP.Key = "a";
            VVP.Value = "Not at all effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "b";
            VVP.Value = "Slightly effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "c";
            VVP.Value = "Somewhat effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "d";
            VVP.Value = "Very effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "e";
            VVP.Value = "Extremely effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            // Reason codes "a" to "l". PostDualProvider asks for extra text only for "b" and "c",
            // so moving those two entries to other keys would separate the follow-up questions
            // from their wording.
            VVP = new ValueValuePair();
            VVP.Key = "a";
            VVP.Value = "The teen was ill";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "b";
            VVP.Value = "I did not recommend the immunization";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "c";
            VVP.Value = "I was worried about safety";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "d";
            VVP.Value = "I did not believe that the parent trusted the immunization information";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "e";
            VVP.Value = "I thought there were too many shots";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "f";
            VVP.Value = "I thought this teen was too young";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "g";
            VVP.Value = "I did not want to have a discussion related to teen sexuality";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "h";
            VVP.Value = "I chose to delay because the teen has an important event/exam/test/sport/holiday";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "i";
            VVP.Value = "I chose to delay until the teen is older";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "j";
            VVP.Value = "The teen thought there were too many shots";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "k";
            VVP.Value = "The teen asked to delay";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "l";
            VVP.Value = "The teen refused the shot";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            // A hesitation scale keyed "a" to "e", required by PostDualProvider when a recommended
            // vaccine was not received.
            VVP = new ValueValuePair();
            VVP.Key = "a";
            VVP.Value = "Not at all hesitant";
            DPM.OverallHesitationList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "b";
            VVP.Value = "Not too hesitant";
            DPM.OverallHesitationList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "c";
            VVP.Value = "Not sure";
            DPM.OverallHesitationList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "d";
            VVP.Value = "Somewhat hesitant";
            DPM.OverallHesitationList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "e";
            VVP.Value = "Very hesitant";
            DPM.OverallHesitationList.Add(VVP);


            return DPM;
        }

        /// <summary>
        /// The same pattern for the parent form's four lists. Its ShotNotReceivedReasonList uses
        /// the same "a" to "l" keys as the provider list, with wording from the parent's point of
        /// view, so the two reason lists line up key by key.
        /// </summary>
        private DualParentModel PopulateDualParentLists(DualParentModel DPM)
        {
            ValueValuePair VVP = new ValueValuePair();

            DPM.ShotRecommendationList = new List<ValueValuePair>();
            DPM.ShotImpressionList = new List<ValueValuePair>();
            DPM.QuestionEffectivenessList = new List<ValueValuePair>();
            DPM.ShotNotReceivedReasonList = new List<ValueValuePair>();

            // Options for ShotRecommendation, which is required only when two or more vaccines
            // were recommended.
            VVP = new ValueValuePair();
            VVP.Key = "a";
            VVP.Value = "Recommend the shots one at a time or separately";
            DPM.ShotRecommendationList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "b";
            VVP.Value = "Recommended the shots all at once";
            DPM.ShotRecommendationList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "c";
            VVP.Value = "Not sure";
            DPM.ShotRecommendationList.Add(VVP);

            // Options for ShotImpression, also asked only in the two-or-more case.
            VVP = new ValueValuePair();
            VVP.Key = "a";
            VVP.Value = "One or more shots were more important for my teen to get";
            DPM.ShotImpressionList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "b";
            VVP.Value = "All shots were equally important for my teen to get";
            DPM.ShotImpressionList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "c";
            VVP.Value = "Not sure";
            DPM.ShotImpressionList.Add(VVP);



            // The effectiveness scale repeats the provider form's keys and wording exactly.
            VVP = new ValueValuePair();
            VVP.Key = "a";
            VVP.Value = "Not at all effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "b";
            VVP.Value = "Slightly effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "c";
            VVP.Value = "Somewhat effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "d";
            VVP.Value = "Very effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "e";
            VVP.Value = "Extremely effective";
            DPM.QuestionEffectivenessList.Add(VVP);

            // In the parent list, "b" is the not-recommended reason and "c" the safety worry,
            // matching the provider list, though the parent form asks no follow-up text for them.
            VVP = new ValueValuePair();
            VVP.Key = "a";
            VVP.Value = "My teen was ill";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "b";
            VVP.Value = "This shot was not recommended by my teen's provider";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "c";
            VVP.Value = "I was worried about safety";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "d";
            VVP.Value = "I did not trust the information about the shot";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "e";
            VVP.Value = "I thought there were too many shots";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "f";
            VVP.Value = "I thought my teen was too young";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "g";
            VVP.Value = "I was worried it would encourage my teen to have thoughts about having sex";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "h";
            VVP.Value = "I chose to delay because my teen has an important event/exam/test/sport/holiday";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "i";
            VVP.Value = "I chose to delay until my teen is older";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "j";
            VVP.Value = "My teen thought there were too many shots";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "k";
            VVP.Value = "My teen asked to delay";
            DPM.ShotNotReceivedReasonList.Add(VVP);

            VVP = new ValueValuePair();
            VVP.Key = "l";
            VVP.Value = "My teen refused the shot";
            DPM.ShotNotReceivedReasonList.Add(VVP);



            // The instance passed in is returned, so callers can chain or reassign it.
            return DPM;

        }
        #endregion

        #region Generate AVPS Codes
        /// <summary>
        /// Entry point of the anonymous AVPS questionnaire. It signs out any session and shows the
        /// contact form with active practices and states. The pages then post in order:
        /// ProviderContactInfo, AVPSDemographics, AVPSAgeGoal, AVPSDiscussion, AVPS11To12WellVisit
        /// and AVPS16WellVisit. Each one renders the next view directly, with ProviderId and
        /// HasMenB copied forward.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public ActionResult GenerateAVPSSurvey()
        {
            string strError = string.Empty;
            ProviderContactInfoModel PCIM = new ProviderContactInfoModel();



            try
            {
                PCIM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                PCIM.StateList = Models.Repository.GetAll.States(Status.Active, out strError);
                // The sign-out comes after the lists load; if a load throws, the catch builds the
                // model again without signing out.
                WebSecurity.Logout();

            }
            catch (Exception ex)
            {
                Danger(ex.Message, false);
                PCIM = new ProviderContactInfoModel();
                PCIM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                PCIM.StateList = Models.Repository.GetAll.States(Status.Active, out strError);
            }

            return View("AVPSSurvey/ProviderContactInfo", PCIM);
        }


        /// <summary>
        /// Creates the Provider record for the respondent under the chosen practice and opens the
        /// demographics page. The provider is stored with Active false. Only CompleteAVPSSurvey,
        /// reached after the last page, sets it to true, so an abandoned questionnaire leaves an
        /// inactive provider behind.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public ActionResult PostProviderContactInfo(ProviderContactInfoModel InboundModel)
        {
            string strError = string.Empty;
            ProviderContactInfoModel PCIM = new ProviderContactInfoModel();
            Provider P = new Provider();
            int id = -1;
            AVPSDemographicsModel ADM = new AVPSDemographicsModel();

            Practice PRAC = new Practice();

            try
            {
                PCIM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                PCIM.StateList = Models.Repository.GetAll.States(Status.Active, out strError);
                // The gender list is loaded onto the next page's model, not onto the contact form.
                ADM.GenderList = Models.Repository.GetAll.Genders(Status.Active, out strError);

                // The practice is read before validation because its HasMenB flag is handed to
                // every later page; a bad SelectedPractice fails here even when the rest of the
                // form is valid.
                PRAC = Models.Repository.Get.Practice(InboundModel.SelectedPractice, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }


                if (ModelState.IsValid)
                {
                    P.PracticeId = InboundModel.SelectedPractice;
                    P.FirstName = InboundModel.FirstName;
                    P.LastName = InboundModel.LastName;
                    P.Title = InboundModel.Title;
                    P.AddressLine1 = InboundModel.AddressLine1;
                    // AddressLine2 is optional and left unset when blank.
                    if (!string.IsNullOrEmpty(InboundModel.AddressLine2)) P.AddressLine2 = InboundModel.AddressLine2;
                    P.City = InboundModel.City;
                    P.StateId = InboundModel.SelectedState;
                    P.Zip = InboundModel.Zip;
                    P.WorkPhone = InboundModel.WorkPhone;
                    P.Email = InboundModel.Email;
                    // Active false marks the provider as mid-questionnaire until
                    // CompleteAVPSSurvey turns it on.
                    P.Active = false;

                    id = Models.Repository.Add.Provider(P, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }

                    // The new ProviderId is read back from P after the add rather than taken from
                    // the returned id. It becomes the key that every later AVPS row is written
                    // under.
                    ADM.ProviderId = P.ProviderId;
                    ADM.HasMenB = PRAC.HasMenB;
                }
                else
                {
                    // An invalid contact form shows the general message "Invalid Model" through
                    // Danger, alongside any field errors.
                    throw new Exception("Invalid Model");
                }
            }
            catch (Exception ex)
            {
                Danger(ex.Message, false);
                // The form is shown again on a new model; ModelState still holds the posted
                // values, which the HTML helpers prefer when they redisplay fields.
                PCIM = new ProviderContactInfoModel();
                PCIM.PracticeList = Models.Repository.GetAll.Practices(Status.Active, out strError);
                PCIM.StateList = Models.Repository.GetAll.States(Status.Active, out strError);

                return View("AVPSSurvey/ProviderContactInfo", PCIM);
            }

            // The demographics page is rendered straight from this post, so no redirect or
            // TempData is involved at this step.
            return View("AVPSSurvey/AVPSDemographics", ADM);

        }

        /// <summary>
        /// Stores the respondent's gender, age, years in practice and years in clinic, plus one
        /// ProviderRace row per ticked race, using the same 1 to 7 RaceId order as the patient
        /// demographics. The race rule and the "Race Is Required" signal work as in
        /// PostDualDemographics. On success the age-goal page is shown with ProviderId and HasMenB
        /// carried over.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public ActionResult PostAVPSDemographics(AVPSDemographicsModel InboundModel)
        {
            string strError = string.Empty;
            AVPSAgeGoalModel AGM = new AVPSAgeGoalModel();
            AVPSDemographic AD = new AVPSDemographic();
            int id = -1;
            ProviderRace PR = new ProviderRace();
            int raceid = -1;

            try
            {
                // Genders are reloaded because the list is not posted back and every failure path
                // shows this page again.
                InboundModel.GenderList = Models.Repository.GetAll.Genders(Status.Active, out strError);
                if (!InboundModel.AfricanAmericanorBlack && !InboundModel.AmericanIndianorAlaskaNative && !InboundModel.Asian && !InboundModel.HispanicorLatino && !InboundModel.White && !InboundModel.NativeHawaiianorotherPacificIslander && !InboundModel.Other)
                {
                    ModelState.AddModelError("RaceValidation", "Required");
                }
                if (InboundModel.Other == true)
                {
                    if (string.IsNullOrEmpty(InboundModel.OtherExplanation))
                    {
                        ModelState.AddModelError("OtherExplanation", "Required");
                    }
                }

                // Race and explanation errors join any bound errors; any of them sends the page
                // back through the catch.
                if (ModelState.IsValid)
                {
                    // ProviderId is the value this page posts back, first set by
                    // PostProviderContactInfo.
                    AD.ProviderId = InboundModel.ProviderId;
                    AD.GenderId = InboundModel.SelectedGender;
                    // Age, PracticeYears and ClinicYears go through Convert.ToInt32; a value that
                    // cannot be converted throws and is reported through Danger.
                    AD.Age = Convert.ToInt32(InboundModel.Age);
                    AD.PracticeYears = Convert.ToInt32(InboundModel.PracticeYears);
                    AD.ClinicYears = Convert.ToInt32(InboundModel.ClinicYears);
                    AD.Active = true;


                    // Race rows are keyed by provider; ids 1 to 6 follow the checkbox order, as in
                    // the patient demographics.
                    if (InboundModel.AfricanAmericanorBlack == true)
                    {
                        PR = new ProviderRace();
                        PR.ProviderId = InboundModel.ProviderId;
                        PR.RaceId = 1;
                        raceid = Models.Repository.Add.ProviderRace(PR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.AmericanIndianorAlaskaNative == true)
                    {
                        PR = new ProviderRace();
                        PR.ProviderId = InboundModel.ProviderId;
                        PR.RaceId = 2;
                        raceid = Models.Repository.Add.ProviderRace(PR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.Asian == true)
                    {
                        PR = new ProviderRace();
                        PR.ProviderId = InboundModel.ProviderId;
                        PR.RaceId = 3;
                        raceid = Models.Repository.Add.ProviderRace(PR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.HispanicorLatino == true)
                    {
                        PR = new ProviderRace();
                        PR.ProviderId = InboundModel.ProviderId;
                        PR.RaceId = 4;
                        raceid = Models.Repository.Add.ProviderRace(PR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.White == true)
                    {
                        PR = new ProviderRace();
                        PR.ProviderId = InboundModel.ProviderId;
                        PR.RaceId = 5;
                        raceid = Models.Repository.Add.ProviderRace(PR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    if (InboundModel.NativeHawaiianorotherPacificIslander == true)
                    {
                        PR = new ProviderRace();
                        PR.ProviderId = InboundModel.ProviderId;
                        PR.RaceId = 6;
                        raceid = Models.Repository.Add.ProviderRace(PR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }
                    // The Other row alone stores OtherExplanation, which is required whenever
                    // Other is ticked.
                    if (InboundModel.Other == true)
                    {
                        PR = new ProviderRace();
                        PR.ProviderId = InboundModel.ProviderId;
                        PR.RaceId = 7;
                        PR.OtherExplanation = InboundModel.OtherExplanation;
                        raceid = Models.Repository.Add.ProviderRace(PR, out strError);
                        if (!string.IsNullOrEmpty(strError))
                        {
                            throw new Exception(strError);
                        }
                    }

                    // The AVPSDemographic row is added after the race rows, so those rows already
                    // exist if this add fails.
                    id = Models.Repository.Add.AVPSDemographics(AD, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                }
                else
                {
                    throw new Exception("Race Is Required");
                }
            }
            catch (Exception ex)
            {
                // Validation failures skip the Danger message, just as in PostDualDemographics.
                if (ex.Message != "Race Is Required")
                {
                    Danger(ex.Message, false);
                }
                InboundModel.GenderList = Models.Repository.GetAll.Genders(Status.Active, out strError);
                return View("AVPSSurvey/AVPSDemographics", InboundModel);
            }

            // The age-goal page needs only the provider key and the MenB flag to carry on.
            AGM.ProviderId = InboundModel.ProviderId;
            AGM.HasMenB = InboundModel.HasMenB;
            return View("AVPSSurvey/AVPSAgeGoal", AGM);
        }

        /// <summary>
        /// Saves target ages for male and female patients, one for each vaccine stage. The MenB
        /// goals are checked for presence only when the practice has MenB; any other requirement
        /// comes from ModelState as bound. The next page receives the initial HPV goal as its HPV
        /// goal and no completion goal.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public ActionResult PostAVPSAgeGoal(AVPSAgeGoalModel InboundModel)
        {
            string strError = string.Empty;
            AVPSAgeGoal AGA = new AVPSAgeGoal();
            int id = -1;
            AVPSDiscussionModel ADM = new AVPSDiscussionModel();

            try
            {
                // HasMenB was copied from the practice by PostProviderContactInfo and carried
                // forward by each page.
                if (InboundModel.HasMenB == true)
                {
                    if (InboundModel.MAgeGoal_MenB == null)
                    {
                        ModelState.AddModelError("MAgeGoal_MenB", "Required");
                    }
                    if (InboundModel.FAgeGoal_MenB == null)
                    {
                        ModelState.AddModelError("FAgeGoal_MenB", "Required");
                    }

                }

                // If invalid, the page is shown again exactly as posted, with no message passed to
                // Danger.
                if (ModelState.IsValid)
                {
                    // Every goal is copied as posted, so the MenB goals stay empty for practices
                    // without MenB.
                    AGA.ProviderId = InboundModel.ProviderId;
                    AGA.MAgeGoal_Tdap = InboundModel.MAgeGoal_Tdap;
                    AGA.MAgeGoal_HPVInit = InboundModel.MAgeGoal_HPVInit;
                    AGA.MAgeGoal_HPVComp = InboundModel.MAgeGoal_HPVComp;
                    AGA.MAgeGoal_ACWY = InboundModel.MAgeGoal_ACWY;
                    AGA.MAgeGoal_ACWYBoost = InboundModel.MAgeGoal_ACWYBoost;
                    AGA.MAgeGoal_MenB = InboundModel.MAgeGoal_MenB;
                    AGA.FAgeGoal_Tdap = InboundModel.FAgeGoal_Tdap;
                    AGA.FAgeGoal_HPVInit = InboundModel.FAgeGoal_HPVInit;
                    AGA.FAgeGoal_HPVComp = InboundModel.FAgeGoal_HPVComp;
                    AGA.FAgeGoal_ACWY = InboundModel.FAgeGoal_ACWY;
                    AGA.FAgeGoal_ACWYBoost = InboundModel.FAgeGoal_ACWYBoost;
                    AGA.FAgeGoal_MenB = InboundModel.FAgeGoal_MenB;

                    // The saved goals row is keyed by ProviderId; the returned id is not used.
                    id = Models.Repository.Add.AVPSAgeGoal(AGA, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                }
                else
                {
                    return View("AVPSSurvey/AVPSAgeGoal", InboundModel);
                }


                // Goals are copied from AGA, the saved entity, into the discussion model; the HPV
                // completion goal is not carried forward.
                ADM.MGoal_Tdap = AGA.MAgeGoal_Tdap;
                ADM.MGoal_HPV = AGA.MAgeGoal_HPVInit;
                ADM.MGoal_ACWY = AGA.MAgeGoal_ACWY;
                ADM.MGoal_ACWYBoost = AGA.MAgeGoal_ACWYBoost;
                ADM.MGoal_MenB = AGA.MAgeGoal_MenB;

                ADM.FGoal_Tdap = AGA.FAgeGoal_Tdap;
                ADM.FGoal_HPV = AGA.FAgeGoal_HPVInit;
                ADM.FGoal_ACWY = AGA.FAgeGoal_ACWY;
                ADM.FGoal_ACWYBoost = AGA.FAgeGoal_ACWYBoost;
                ADM.FGoal_MenB = AGA.FAgeGoal_MenB;
            }
            catch (Exception ex)
            {
                // Here and on the later AVPS pages Danger is called with true, while the Dual
                // survey pages pass false.
                Danger(ex.Message, true);

                return View("AVPSSurvey/AVPSAgeGoal", InboundModel);
            }

            // ProviderId and HasMenB are set after the try, so they are present only on the
            // success path.
            ADM.ProviderId = InboundModel.ProviderId;
            ADM.HasMenB = InboundModel.HasMenB;
            return View("AVPSSurvey/AVPSDiscussion", ADM);
        }

        /// <summary>
        /// Saves the Disc and Rec answers for each vaccine, separately for male and female
        /// patients. MenB answers are checked for presence only when HasMenB is true. On success
        /// the option lists for the 11 to 12 visit page are loaded and that page is shown.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public ActionResult PostAVPSDiscussion(AVPSDiscussionModel InboundModel)
        {
            string strError = string.Empty;
            AVPSDiscussion AD = new AVPSDiscussion();
            int id = -1;
            AVPS11To12WellVisitModel VVM = new AVPS11To12WellVisitModel();

            try
            {
                if (InboundModel.HasMenB == true)
                {
                    if (InboundModel.MDisc_MenB == null)
                    {
                        ModelState.AddModelError("MDisc_MenB", "Required");
                    }
                    if (InboundModel.MRec_MenB == null)
                    {
                        ModelState.AddModelError("MRec_MenB", "Required");
                    }
                    if (InboundModel.FDisc_MenB == null)
                    {
                        ModelState.AddModelError("FDisc_MenB", "Required");
                    }
                    if (InboundModel.FRec_MenB == null)
                    {
                        ModelState.AddModelError("FRec_MenB", "Required");
                    }
                }

                // Any bound or MenB error shows the discussion page again unchanged.
                if (ModelState.IsValid)
                {
                    // All twenty answers are copied as posted; nothing is converted or defaulted
                    // on this page.
                    AD.ProviderId = InboundModel.ProviderId;

                    AD.MDisc_Tdap = InboundModel.MDisc_Tdap;
                    AD.MDisc_HPV = InboundModel.MDisc_HPV;
                    AD.MDisc_ACWY = InboundModel.MDisc_ACWY;
                    AD.MDisc_ACWYBoost = InboundModel.MDisc_ACWYBoost;
                    AD.MDisc_MenB = InboundModel.MDisc_MenB;

                    AD.MRec_Tdap = InboundModel.MRec_Tdap;
                    AD.MRec_HPV = InboundModel.MRec_HPV;
                    AD.MRec_ACWY = InboundModel.MRec_ACWY;
                    AD.MRec_ACWYBoost = InboundModel.MRec_ACWYBoost;
                    AD.MRec_MenB = InboundModel.MRec_MenB;

                    AD.FDisc_Tdap = InboundModel.FDisc_Tdap;
                    AD.FDisc_HPV = InboundModel.FDisc_HPV;
                    AD.FDisc_ACWY = InboundModel.FDisc_ACWY;
                    AD.FDisc_ACWYBoost = InboundModel.FDisc_ACWYBoost;
                    AD.FDisc_MenB = InboundModel.FDisc_MenB;

                    AD.FRec_Tdap = InboundModel.FRec_Tdap;
                    AD.FRec_HPV = InboundModel.FRec_HPV;
                    AD.FRec_ACWY = InboundModel.FRec_ACWY;
                    AD.FRec_ACWYBoost = InboundModel.FRec_ACWYBoost;
                    AD.FRec_MenB = InboundModel.FRec_MenB;

                    // The discussion row is keyed by ProviderId like every other AVPS row.
                    id = Models.Repository.Add.AVPSDiscussion(AD, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                }
                else
                {
                    return View("AVPSSurvey/AVPSDiscussion", InboundModel);
                }


                // These three lists feed the next page's selectors; their error strings are not
                // checked.
                VVM.AVPSVisitTimeList = Models.Repository.GetAll.AVPSVisitTimes(Status.Active, out strError);
                VVM.AVPSGenderDifferenceList = Models.Repository.GetAll.AVPSGenderDifferences(Status.Active, out strError);
                VVM.AVPSGenderLikelihoodList = Models.Repository.GetAll.AVPSGenderLikelihoods(Status.Active, out strError);

            }
            catch (Exception ex)
            {
                Danger(ex.Message, true);

                return View("AVPSSurvey/AVPSDiscussion", InboundModel);
            }

            // The 11 to 12 page receives the provider key and MenB flag for its own post.
            VVM.ProviderId = InboundModel.ProviderId;
            VVM.HasMenB = InboundModel.HasMenB;
            return View("AVPSSurvey/AVPS11To12WellVisit", VVM);
        }

        /// <summary>
        /// Saves the 11 to 12 year well-visit answers: one AVPS11To12EmployeeInteraction row for
        /// each ticked task of each staff role, then a single AVPS11To12WellVisit row. As the
        /// blocks below assign them, role ids 1, 2 and 3 pair with Receptionist, MedicalAssistant
        /// and Nurse, and interaction ids 1 to 4 with Provides, Discusses, Answers and Recommends.
        /// Afterwards the 16 year page is prepared with fresh lists, ProviderId and HasMenB.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public ActionResult PostAVPS11To12WellVisit(AVPS11To12WellVisitModel InboundModel)
        {
            string strError = string.Empty;
            AVPS11To12WellVisit AVPSW = new AVPS11To12WellVisit();
            int id = -1;
            AVPS16WellVisitModel AVPS16M = new AVPS16WellVisitModel();

            AVPS11To12EmployeeInteraction AVPSE = new AVPS11To12EmployeeInteraction();
            int empid = -1;

            try
            {
                // This page adds no manual checks; only bound errors can make ModelState invalid.
                if (ModelState.IsValid)
                {
                    // A role's task boxes are read only when the role box is ticked; tasks posted
                    // under an unticked role write nothing.
                    if (InboundModel.VaccComm_Receptionist == false)
                    {

                    }
                    else
                    {

                        if (InboundModel.VaccComm_Receptionist_Provides == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 1;
                            AVPSE.AVPSInteractionTypeId = 1;
                            // Each interaction row is added as soon as it is built; if a later
                            // step fails, earlier rows stay stored and the page is shown again
                            // with the error.
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Receptionist_Discusses == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 1;
                            AVPSE.AVPSInteractionTypeId = 2;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Receptionist_Answers == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 1;
                            AVPSE.AVPSInteractionTypeId = 3;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Receptionist_Recommends == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 1;
                            AVPSE.AVPSInteractionTypeId = 4;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }
                    }

                    // Medical assistant rows use AVPSEmployeeTypeId 2 with the same four
                    // interaction ids.
                    if (InboundModel.VaccComm_MedicalAssistant == false)
                    {

                    }
                    else
                    {

                        if (InboundModel.VaccComm_MedicalAssistant_Provides == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 2;
                            AVPSE.AVPSInteractionTypeId = 1;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_MedicalAssistant_Discusses == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 2;
                            AVPSE.AVPSInteractionTypeId = 2;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_MedicalAssistant_Answers == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 2;
                            AVPSE.AVPSInteractionTypeId = 3;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_MedicalAssistant_Recommends == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 2;
                            AVPSE.AVPSInteractionTypeId = 4;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }
                    }

                    // Nurse rows use AVPSEmployeeTypeId 3, again with interaction ids 1 to 4.
                    if (InboundModel.VaccComm_Nurse == false)
                    {

                    }
                    else
                    {

                        if (InboundModel.VaccComm_Nurse_Provides == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 3;
                            AVPSE.AVPSInteractionTypeId = 1;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Nurse_Discusses == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 3;
                            AVPSE.AVPSInteractionTypeId = 2;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Nurse_Answers == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 3;
                            AVPSE.AVPSInteractionTypeId = 3;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Nurse_Recommends == true)
                        {
                            AVPSE = new AVPS11To12EmployeeInteraction();
                            AVPSE.ProviderId = InboundModel.ProviderId;
                            AVPSE.AVPSEmployeeTypeId = 3;
                            AVPSE.AVPSInteractionTypeId = 4;
                            empid = Models.Repository.Add.AVPS11To12EmployeeInteraction(AVPSE, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }
                    }

                    // Nullable answers left empty are stored as 0 through ??, so 0 in these
                    // columns can also mean not answered. VaccTimePct goes through
                    // Convert.ToInt32.
                    AVPSW.VaccTimePct = Convert.ToInt32(InboundModel.VaccTimePct);
                    AVPSW.VaccRecTimeId = InboundModel.SelectedVaccRecTimeId;
                    AVPSW.RecomConf_Tdap = InboundModel.RecomConf_Tdap ?? 0;
                    AVPSW.RecomConf_HPV = InboundModel.RecomConf_HPV ?? 0;
                    AVPSW.RecomConf_ACWY = InboundModel.RecomConf_ACWY ?? 0;
                    AVPSW.RecomConf_GenderDiffId = InboundModel.SelectedRecomConf_GenderDiffId ?? 0;
                    AVPSW.AddrQues_Tdap = InboundModel.AddrQues_Tdap ?? 0;
                    AVPSW.AddrQues_HPV = InboundModel.AddrQues_HPV ?? 0;
                    AVPSW.AddrQues_ACWY = InboundModel.AddrQues_ACWY ?? 0;
                    AVPSW.AddrQues_GenderDiffId = InboundModel.SelectedAddrQues_GenderDiffId ?? 0;
                    AVPSW.FirstVisitRec_Tdap = InboundModel.FirstVisitRec_Tdap ?? 0;
                    AVPSW.FirstVisitRec_HPV = InboundModel.FirstVisitRec_HPV ?? 0;
                    AVPSW.FirstVisitRec_ACWY = InboundModel.FirstVisitRec_ACWY ?? 0;
                    AVPSW.FirstVisitRec_GenderLikeId = InboundModel.SelectedFirstVisitRec_GenderLikeId ?? 0;
                    AVPSW.ProviderId = InboundModel.ProviderId;

                    
                    // The well-visit row is written after all interaction rows for this page.
                    id = Models.Repository.Add.AVPS11To12WellVisit(AVPSW, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }
                }
                else throw new Exception("Invalid Model");

                // ModelState is cleared before the 16 year page because both models share field
                // names such as VaccTimePct and the VaccComm flags; without clearing, the values
                // just posted would prefill the new form.
                ModelState.Clear();
                AVPS16M.AVPSVisitTimeList = Models.Repository.GetAll.AVPSVisitTimes(Status.Active, out strError);
                AVPS16M.AVPSGenderDifferenceList = Models.Repository.GetAll.AVPSGenderDifferences(Status.Active, out strError);
                AVPS16M.AVPSGenderLikelihoodList = Models.Repository.GetAll.AVPSGenderLikelihoods(Status.Active, out strError);
            }
            catch (Exception ex)
            {
                // The posted model keeps the answers, while the three option lists are reloaded
                // onto it before the page is shown again.
                InboundModel.AVPSVisitTimeList = Models.Repository.GetAll.AVPSVisitTimes(Status.Active, out strError);
                InboundModel.AVPSGenderDifferenceList = Models.Repository.GetAll.AVPSGenderDifferences(Status.Active, out strError);
                InboundModel.AVPSGenderLikelihoodList = Models.Repository.GetAll.AVPSGenderLikelihoods(Status.Active, out strError);

                Danger(ex.Message, true);

                return View("AVPSSurvey/AVPS11To12WellVisit", InboundModel);
            }

            // Only the provider key and MenB flag are carried into the 16 year model; the rest
            // starts empty.
            AVPS16M.ProviderId = InboundModel.ProviderId;
            AVPS16M.HasMenB = InboundModel.HasMenB;

            return View("AVPSSurvey/AVPS16WellVisit", AVPS16M);
        }

        
        /// <summary>
        /// Saves the 16 year well-visit answers in the same shape as PostAVPS11To12WellVisit, using
        /// AVPS16EmployeeInteraction rows and one AVPS16WellVisit row, with ACWY booster and MenB
        /// counts added. When HasMenB is true, the three MenB ratings and MenBRecCt are required,
        /// and the count must lie between 0 and 5 inclusive. On success the ProviderId is put in
        /// TempData and the browser is redirected to CompleteAVPSSurvey.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public ActionResult PostAVPS16WellVisit(AVPS16WellVisitModel InboundModel)
        {
            string strError = string.Empty;
            AVPS16WellVisit AVPS16 = new AVPS16WellVisit();
            int id = -1;
            AVPS16EmployeeInteraction AVPS16I = new AVPS16EmployeeInteraction();
            int empid = -1;
            int checkval = -1;


            try
            {
                // The MenB checks run only for practices whose HasMenB flag was carried here;
                // otherwise those fields may stay empty.
                if(InboundModel.HasMenB == true)
                {
                    if (InboundModel.RecomConf_MenB == null) ModelState.AddModelError("RecomConf_MenB", "Required");
                    if (InboundModel.AddrQues_MenB == null) ModelState.AddModelError("AddrQues_MenB", "Required");
                    if (InboundModel.FirstVisitRec_MenB == null) ModelState.AddModelError("FirstVisitRec_MenB", "Required");

                    if (InboundModel.MenBRecCt == null)
                    {
                        ModelState.AddModelError("MenBRecCt", "Required");
                    }
                    else
                    {
                        // For a value that parses, the range test decides: 5 passes, while 6 or -1
                        // add the same "between 0 and 5" error.
                        if (Int32.TryParse(InboundModel.MenBRecCt.ToString(), out checkval) == false)
                        {
                            ModelState.AddModelError("MenBRecCt", "Must be a number between 0 and 5");
                        }
                        else
                        {
                            if (InboundModel.MenBRecCt < 0 || InboundModel.MenBRecCt > 5)
                            {
                                ModelState.AddModelError("MenBRecCt", "Must be a number between 0 and 5");
                            }
                        }
                    }
                }


                // The employee interaction rows are written only after every check has passed.
                if (ModelState.IsValid)
                {
                    #region Vaccine Communication



                    // Receptionist rows use AVPSEmployeeTypeId 1 with interaction ids 1 to 4, the
                    // same pairing as the 11 to 12 page.
                    if (InboundModel.VaccComm_Receptionist == false)
                    {

                    }
                    else
                    {

                        if (InboundModel.VaccComm_Receptionist_Provides == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 1;
                            AVPS16I.AVPSInteractionTypeId = 1;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Receptionist_Discusses == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 1;
                            AVPS16I.AVPSInteractionTypeId = 2;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Receptionist_Answers == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 1;
                            AVPS16I.AVPSInteractionTypeId = 3;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Receptionist_Recommends == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 1;
                            AVPS16I.AVPSInteractionTypeId = 4;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }
                    }

                    // Medical assistant rows use AVPSEmployeeTypeId 2.
                    if (InboundModel.VaccComm_MedicalAssistant == false)
                    {

                    }
                    else
                    {

                        if (InboundModel.VaccComm_MedicalAssistant_Provides == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 2;
                            AVPS16I.AVPSInteractionTypeId = 1;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_MedicalAssistant_Discusses == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 2;
                            AVPS16I.AVPSInteractionTypeId = 2;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_MedicalAssistant_Answers == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 2;
                            AVPS16I.AVPSInteractionTypeId = 3;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_MedicalAssistant_Recommends == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 2;
                            AVPS16I.AVPSInteractionTypeId = 4;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }
                    }

                    // Nurse rows use AVPSEmployeeTypeId 3; tasks under an unticked role are
                    // skipped.
                    if (InboundModel.VaccComm_Nurse == false)
                    {

                    }
                    else
                    {

                        if (InboundModel.VaccComm_Nurse_Provides == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 3;
                            AVPS16I.AVPSInteractionTypeId = 1;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Nurse_Discusses == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 3;
                            AVPS16I.AVPSInteractionTypeId = 2;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Nurse_Answers == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 3;
                            AVPS16I.AVPSInteractionTypeId = 3;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }

                        if (InboundModel.VaccComm_Nurse_Recommends == true)
                        {
                            AVPS16I = new AVPS16EmployeeInteraction();
                            AVPS16I.ProviderId = InboundModel.ProviderId;
                            AVPS16I.AVPSEmployeeTypeId = 3;
                            AVPS16I.AVPSInteractionTypeId = 4;
                            empid = Models.Repository.Add.AVPS16EmployeeInteraction(AVPS16I, out strError);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                throw new Exception(strError);
                            }
                        }
                    }
                    #endregion

                    // ACWYBoostRecCt falls back to 0 when empty, but MenBRecCt and the three MenB
                    // ratings are copied without a default, so they stay null for practices
                    // without MenB.
                    AVPS16.ACWYBoostRecCt = InboundModel.ACWYBoostRecCt ?? 0;
                    if (InboundModel.MenBRecCt != null) AVPS16.MenBRecCt = InboundModel.MenBRecCt;
                    // VaccTimePct goes through Convert.ToInt32, so a value that cannot be
                    // converted throws into the catch.
                    AVPS16.VaccTimePct = Convert.ToInt32(InboundModel.VaccTimePct);
                    AVPS16.VaccRecTimeId = InboundModel.SelectedVaccRecTimeId;
                    AVPS16.RecomConf_ACWY = InboundModel.RecomConf_ACWY ?? 0;
                    AVPS16.RecomConf_MenB = InboundModel.RecomConf_MenB;
                    AVPS16.RecomConf_GenderDiffId = InboundModel.SelectedRecomConf_GenderDiffId ?? 0;
                    AVPS16.AddrQues_ACWY = InboundModel.AddrQues_ACWY ?? 0;
                    AVPS16.AddrQues_MenB = InboundModel.AddrQues_MenB;
                    AVPS16.AddrQues_GenderDiffId = InboundModel.SelectedAddrQues_GenderDiffId ?? 0;
                    AVPS16.FirstVisitRec_ACWY = InboundModel.FirstVisitRec_ACWY ?? 0;
                    AVPS16.FirstVisitRec_MenB = InboundModel.FirstVisitRec_MenB;
                    AVPS16.FirstVisitRec_GenderLikeId = InboundModel.SelectedFirstVisitRec_GenderLikeId ?? 0;
                    AVPS16.ProviderId = InboundModel.ProviderId;


                    // If this add fails, the interaction rows already written stay stored and the
                    // page is shown again.
                    id = Models.Repository.Add.AVPS16WellVisit(AVPS16, out strError);
                    if (!string.IsNullOrEmpty(strError))
                    {
                        throw new Exception(strError);
                    }

                }
                else
                {
                    // Invalid input shows the page again with its lists reloaded, because the
                    // lists are not part of what binds from the post.
                    InboundModel.AVPSVisitTimeList = Models.Repository.GetAll.AVPSVisitTimes(Status.Active, out strError);
                    InboundModel.AVPSGenderDifferenceList = Models.Repository.GetAll.AVPSGenderDifferences(Status.Active, out strError);
                    InboundModel.AVPSGenderLikelihoodList = Models.Repository.GetAll.AVPSGenderLikelihoods(Status.Active, out strError);

                    return View("AVPSSurvey/AVPS16WellVisit", InboundModel);
                }
            }
            catch (Exception ex)
            {
                // Thrown errors reload the same lists and pass the message to Danger before the
                // page is shown again.
                InboundModel.AVPSVisitTimeList = Models.Repository.GetAll.AVPSVisitTimes(Status.Active, out strError);
                InboundModel.AVPSGenderDifferenceList = Models.Repository.GetAll.AVPSGenderDifferences(Status.Active, out strError);
                InboundModel.AVPSGenderLikelihoodList = Models.Repository.GetAll.AVPSGenderLikelihoods(Status.Active, out strError);

                Danger(ex.Message, true);

                return View("AVPSSurvey/AVPS16WellVisit", InboundModel);
            }

            // TempData keeps ProviderId for the next request only. CompleteAVPSSurvey compares it
            // with the ProviderId from the redirect's query string, so the completion step
            // proceeds only right after a successful save for the same id.
            TempData["AVPSCompletedProviderId"] = InboundModel.ProviderId;
            // The model is turned into route values, so ProviderId reaches CompleteAVPSSurvey
            // through the query string.
            return RedirectToAction("CompleteAVPSSurvey", InboundModel);
        }

        /// <summary>
        /// Final AVPS step. After checking the TempData handoff, it loads the provider created by
        /// PostProviderContactInfo and sets Active to true. Any failure, including a missing or
        /// different TempData value, passes a message to Danger, and both paths end on the ThankYou
        /// view.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public ActionResult CompleteAVPSSurvey(AVPS16WellVisitModel InboundModel)
        {
            string strError = string.Empty;
            Provider P = new Provider();
            bool bln = false;
            

            try 
            {
                // Equals compares ProviderId with the object in TempData, which must be a boxed
                // value of the same type and number; a missing entry gives null and fails. Reading
                // TempData marks the entry for removal after this request, so reloading the page
                // fails the check.
                if (!InboundModel.ProviderId.Equals(TempData["AVPSCompletedProviderId"]))
                {
                    throw new Exception("This survey has not been completed.");
                }

                // The provider is loaded by the id from the query string, the same id TempData
                // just confirmed.
                P = Models.Repository.Get.Provider(InboundModel.ProviderId, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    throw new Exception(strError);
                }

                // Activation is the only change made; every other provider field is saved back as
                // loaded.
                P.Active = true;

                // Here failure is judged by the boolean result, and the error string becomes the
                // exception's message.
                bln = Models.Repository.Update.Provider(P, out strError);
                if (bln == false)
                {
                    throw new Exception(strError);
                }

            }
            catch (Exception ex)
            {
                // The failure message goes to Danger, but the respondent still lands on ThankYou,
                // the same view as on success.
                Danger(ex.Message, false);
                return View("ThankYou");
            }

            return View("ThankYou");

        }

        #endregion


    }
}
