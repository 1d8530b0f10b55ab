/*
 * Serves the administrator screens for users, practices and providers, plus a survey email. Each
 * Populate…GridData action loads every record from Repository and maps it to a grid row. It then
 * filters by the search phrase, sorts by one named column, pages, and returns JSON with current,
 * rowCount, total and rows. Each add or edit form is a GET/POST pair: GET fills a view model and
 * its dropdown lists, and POST copies the posted fields onto an entity, saves it and redirects to
 * Administration. Repository calls report failure through a non-empty out Message, which each
 * action rethrows so that one catch block handles it.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;
using Unity_MVC6.Models;
using System.Web.Security;

namespace Unity_MVC6.Controllers
{
   	/// <summary>
   	/// Every action here needs a signed-in user, and each action also carries its own Administrator
   	/// role requirement, so both checks apply.
   	/// </summary>
   	[Authorize]
	public class AdministrationController : BaseController
	{
        /// <summary>
        /// Entry page for the administration screens; the POST actions below redirect back here
        /// after a save or a cancel.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpGet]
        public ActionResult Administration()
        {
            return View("Administration");
        }

        #region UserManagement
        /// <summary>
        /// Answers the user grid's request. current is the 1-based page number and rowCount is the
        /// page size. sortColumn must match one of the case labels below exactly, or the rows stay
        /// in repository order. Errors are not returned as JSON: the catch writes the message as
        /// plain text and ends the response.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        public JsonResult PopulateUserGridData(int current, int rowCount, string sortColumn, string sortDirection, string searchPhrase)
        {
            // Value for the final return; serialized, it is a JSON empty string rather than a grid
            // object.
            string EmptyJsonReturn = string.Empty;

            var Message = string.Empty;
            // The -1 values are overwritten before use on the success path.
            var TotalRecords = -1;
            var RowsToSkip = -1;
            var Data = new List<UserGridModel>();
            var Row = new UserGridModel();
            var DataRows = new List<User>();
            var UserRoles = new string[] { };

            try
            {
                //Retrieve list of all users
                DataRows = Repository.GetAll.Users(Repository.Status.All, out Message);
                // A non-empty Message is the repository's failure signal. Turning it into an
                // exception routes it to the catch, which sends the text to the client. Status.All
                // means inactive users are listed too.
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                // Builds one grid row per user; creating a new UserGridModel on each pass keeps
                // the rows from sharing one instance.
                foreach (var DataRow in DataRows)
                {
                    Row = new UserGridModel();

                    //Setup row returned back to json grid
                    Row.UserId = DataRow.UserId;
                    Row.LastName = DataRow.LastName;
                    Row.FirstName = DataRow.FirstName;
                    Row.Email = DataRow.Email;

                    // The role comes from the ASP.NET role provider, keyed by Username, not from
                    // the User record. Each user must have exactly one role. Zero or several roles
                    // throw, which fails the whole grid request rather than skipping that user.
                    UserRoles = Roles.GetRolesForUser(DataRow.Username);
                    if (UserRoles.Count() < 1)
                    {
                        throw new Exception("No Role Found For User");
                    }
                    else if (UserRoles.Count() > 1)
                    {
                        throw new Exception("User Has Multiple Roles");
                    }
                    else
                    {
                        Row.Role = UserRoles[0];
                    }

                    // Active is shown as the text Active or Inactive, so the Status sort below is
                    // alphabetical on these two words.
                    if (DataRow.Active)
                    {
                        Row.Status = "Active";
                    }
                    else
                    {
                        Row.Status = "Inactive";
                    }

                    Data.Add(Row);
                }

                //Setup searching
                if (!string.IsNullOrEmpty(searchPhrase))
                {
                    // Matching is a case-insensitive substring search over last name, first name
                    // and email. For example, the phrase "SMI" matches LastName "Smith". Role and
                    // Status are not searched.
                    Data = Data.Where(u => u.LastName.ToLower().Contains(searchPhrase.ToLower())
                                        || u.FirstName.ToLower().Contains(searchPhrase.ToLower())
                                        || u.Email.ToLower().Contains(searchPhrase.ToLower())).ToList();
                }

                //Setup sorting
                if (string.IsNullOrEmpty(sortDirection))
                {
                    // Without a direction the grid sorts descending. Any other value than "desc",
                    // such as "asc", falls to the ascending branch.
                    sortDirection = "desc";
                }
                // Each case orders by the named string property with the default comparer. ToList
                // materializes the result, so the paging below works on a list.
                switch (sortColumn)
                {
                    case "LastName":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.LastName).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.LastName).ToList();
                        }
                        break;
                    case "FirstName":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.FirstName).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.FirstName).ToList();
                        }
                        break;
                    case "Email":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.Email).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.Email).ToList();
                        }
                        break;
                    case "Role":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.Role).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.Role).ToList();
                        }
                        break;
                    case "Status":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.Status).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.Status).ToList();
                        }
                        break;
                }

                //Will be used in order to skip to the appropriate page
                if (current == 1)
                {
                    // Page numbers start at 1. For other pages the skip is rowCount × (current −
                    // 1): with current 3 and rowCount 10, 30 − 10 = 20 rows are skipped and rows
                    // 21 to 30 are returned. The formula also gives 0 for page 1.
                    RowsToSkip = 0;
                }
                else
                {
                    RowsToSkip = (rowCount * current) - rowCount;
                }

                //Get the total
                TotalRecords = Data.Count();

                //Page the data
                if (Data != null)
                {
                    // total is counted after searching but before paging, so it reflects every
                    // matching row and the grid can work out the page count from it. Take then
                    // keeps at most rowCount rows, and a rowCount of 0 or less yields no rows.
                    Data = Data.Skip(RowsToSkip).Take(rowCount).ToList();
                }

                // Anonymous object whose property names become the JSON keys current, rowCount,
                // total and rows.
                var rows = new
                {
                    current = current,
                    rowCount = rowCount,
                    total = TotalRecords,
                    rows = Data.ToArray()
                };

                // AllowGet permits this JSON on GET requests too, although this action only
                // accepts POST.
                return Json(rows, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The exception text goes to the client as the raw response body and the response
                // is ended, so the grid receives text instead of its JSON object.
                Response.Write(ex.Message);
                Response.Flush();
                Response.End();
            }

            return Json(EmptyJsonReturn, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Fills the edit form for one user with the profile fields from the User record, a
        /// selected RoleId found from the user's first role name, and the list of active roles for
        /// the dropdown.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpGet]
        public ActionResult EditUser(int UserId)
        {
            var Message = string.Empty;
            var OutboundModel = new EditUserModel();
            var UserRoleNames = new string[] { };
            var DetailedUser = new User();
            var Role=new webpages_Roles();

            try
            {
                //Get the existing user participating in this edit
                DetailedUser = Repository.Get.User(UserId, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                //It is assumed the user edited will only have one role
                UserRoleNames = Roles.GetRolesForUser(DetailedUser.Username);
                // Only the first role name is used. A null or empty array throws here instead of
                // indexing into it.
                if (UserRoleNames == null || UserRoleNames.Length == 0)
                {
                    throw new Exception("No role found");
                }

                //Get the user role Id for what they are currently involved in
                Role = Repository.Get.Role(UserRoleNames[0], out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                OutboundModel.FirstName = DetailedUser.FirstName;
                OutboundModel.LastName = DetailedUser.LastName;
                OutboundModel.Email = DetailedUser.Email;
                // SelectedRole holds the numeric RoleId, which matches how the POST action looks
                // up the role by id.
                OutboundModel.SelectedRole = Role.RoleId;
                OutboundModel.Active = DetailedUser.Active;

                // Only active roles are offered in the dropdown.
                OutboundModel.RoleList = Repository.GetAll.Roles(Repository.Status.Active, out Message);
            }
            catch (Exception ex)
            {
                // On any failure the error is reported and a blank model is shown, still with its
                // role list so the dropdown renders.
                Danger(ex.Message, false);
                OutboundModel = new EditUserModel();
                OutboundModel.RoleList = Repository.GetAll.Roles(Repository.Status.Active, out Message);
            }

            return View("EditUser", OutboundModel);
        }

        /// <summary>
        /// Saves a user edit. The Cancel button posts Command "Cancel" and leaves without touching
        /// any data. Otherwise the stored User is reloaded, the posted profile fields are copied
        /// onto it, its roles are replaced, and the record is updated.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditUser(EditUserModel InboundModel, string Command)
        {
            var Message = string.Empty;
            var EditedUser = new User();
            var UserRoleNames = new string[] { };
            var Role = new webpages_Roles();
            bool Saved = false;

            try
            {
                if (Command == "Cancel")
                {
                    return RedirectToAction("Administration");
                }

                EditedUser = Repository.Get.User(InboundModel.UserId, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                // Only these four fields are copied onto the reloaded entity, so every other User
                // field keeps its stored value.
                EditedUser.FirstName = InboundModel.FirstName;
                EditedUser.LastName = InboundModel.LastName;
                EditedUser.Email = InboundModel.Email;
                EditedUser.Active = InboundModel.Active;

                // The current role names are read before any change so that all of them can be
                // removed in one call below.
                UserRoleNames = Roles.GetRolesForUser(EditedUser.Username);
                if (UserRoleNames == null)
                {
                    throw new Exception("No user roles found");
                }

                // The target role is resolved by id before any role is removed, so an unknown id
                // fails while the user's roles are still untouched.
                Role = Repository.Get.Role(InboundModel.SelectedRole, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                //Delete the users' existing roles
                Roles.RemoveUserFromRoles(EditedUser.Username, UserRoleNames);

                // After the removal the user gets exactly one role: the selected role when active,
                // or the role named "Disabled" when inactive. This keeps the one-role rule that
                // the grid and the GET action depend on.
                if (InboundModel.Active)
                {
                    Roles.AddUserToRole(EditedUser.Username, Role.RoleName);
                }
                else
                {
                    Roles.AddUserToRole(EditedUser.Username, "Disabled");
                }

                // Roles are already changed before this update runs, so if the update reports a
                // failure, the new role assignment is already in effect.
                Saved = Repository.Update.User(EditedUser, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }
            }
            catch (Exception ex)
            {
                // The form is redisplayed with a new empty model, so the posted values are cleared
                // and only the role list is refilled.
                Danger(ex.Message,false);
                InboundModel = new EditUserModel();
                InboundModel.RoleList = Repository.GetAll.Roles(Repository.Status.Active, out Message);
                return View("EditUser", InboundModel);
            }

            // After this success message, the redirect returns the browser to the Administration
            // page.
            Success("User saved",false);
            return RedirectToAction("Administration");
        }

        /// <summary>
        /// Starts the add-user form with active roles in the dropdown and Active pre-checked.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpGet]
        public ActionResult AddUser()
        {
            var Message = string.Empty;
            var OutboundModel = new AddUserModel();

            try
            {
                OutboundModel.RoleList = Repository.GetAll.Roles(Repository.Status.Active, out Message);
                OutboundModel.Active = true;
            }
            catch (Exception ex)
            {
                Danger(ex.Message, false);
                OutboundModel = new AddUserModel();
                OutboundModel.RoleList = Repository.GetAll.Roles(Repository.Status.Active, out Message);
            }
            return View("AddUser", OutboundModel);
        }

        /// <summary>
        /// Creates a membership account and assigns it one role. The role is looked up by id first,
        /// so an unknown role fails before any account exists.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult AddUser(AddUserModel InboundModel, string Command)
        {
            var Message = string.Empty;
            var Role=new webpages_Roles();
            // Crypto.GenerateSalt(9) returns 9 random bytes Base64-encoded, which is 12
            // characters. The account is created with this string as its password.
            var TemporaryPassword = System.Web.Helpers.Crypto.GenerateSalt(9);

            try
            {
                if (Command == "Cancel")
                {
                    return RedirectToAction("Administration");
                }

                Role = Repository.Get.Role(InboundModel.SelectedRole, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                // CreateUserAndAccount writes the anonymous object's values as extra columns of
                // the user record, along with the membership account. CreateUserId records the
                // signed-in administrator's user name, and CreateDate uses server local time.
                WebMatrix.WebData.WebSecurity.CreateUserAndAccount(InboundModel.Username, TemporaryPassword,
                                                                    new
                                                                    {
                                                                        FirstName = InboundModel.FirstName,
                                                                        LastName = InboundModel.LastName,
                                                                        Email = InboundModel.Email,
                                                                        Active = InboundModel.Active,
                                                                        CreateDate = DateTime.Now,
                                                                        CreateUserId = WebMatrix.WebData.WebSecurity.CurrentUserName
                                                                    }
                                                                    );

                //Place user into their role
                Roles.AddUserToRole(InboundModel.Username, Role.RoleName);
            }
            catch (Exception ex)
            {
                // If the role assignment fails after the account was created, the account remains.
                // The form is shown again, empty, with the role list refilled.
                Danger(ex.Message,false);
                InboundModel = new AddUserModel();
                InboundModel.RoleList = Repository.GetAll.Roles(Repository.Status.Active, out Message);
                return View("AddUser", InboundModel);
            }

            // The temporary password appears only in this message; this action does not send it
            // anywhere else.
            Success("User added with temporary password " + TemporaryPassword, false);
            return RedirectToAction("Administration");
        }
        #endregion

        #region PracticeManagement
        /// <summary>
        /// Practice grid, the counterpart of the user grid. It uses the same paging, default sort
        /// direction and error reporting, but searches on the practice name only and sorts by Name
        /// or Status.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        public JsonResult PopulatePracticeGridData(int current, int rowCount, string sortColumn, string sortDirection, string searchPhrase)
        {
            string EmptyJsonReturn = string.Empty;

            var Message = string.Empty;
            var TotalRecords = -1;
            var RowsToSkip = -1;
            var Data = new List<PracticeGridModel>();
            var Row = new PracticeGridModel();
            var DataRows = new List<Practice>();

            try
            {
                //Retrieve list of all practices
                DataRows = Repository.GetAll.Practices(Repository.Status.All, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                foreach (var DataRow in DataRows)
                {
                    Row = new PracticeGridModel();

                    //Setup row returned back to json grid
                    Row.PracticeId = DataRow.PracticeId;
                    // Practice1 is the entity's name property; the grid row exposes it as
                    // Practice.
                    Row.Practice = DataRow.Practice1;

                    if (DataRow.Active)
                    {
                        Row.Status = "Active";
                    }
                    else
                    {
                        Row.Status = "Inactive";
                    }

                    Data.Add(Row);
                }

                //Setup searching
                if (!string.IsNullOrEmpty(searchPhrase))
                {
                    // Case-insensitive substring match on the practice name only.
                    Data = Data.Where(u => u.Practice.ToLower().Contains(searchPhrase.ToLower())).ToList();
                }

                //Setup sorting
                if (string.IsNullOrEmpty(sortDirection))
                {
                    sortDirection = "desc";
                }
                switch (sortColumn)
                {
                    // The grid column key is "Name", but it sorts the Practice property.
                    case "Name":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.Practice).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.Practice).ToList();
                        }
                        break;
                    case "Status":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.Status).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.Status).ToList();
                        }
                        break;
                }

                //Will be used in order to skip to the appropriate page
                if (current == 1)
                {
                    RowsToSkip = 0;
                }
                else
                {
                    // Same skip arithmetic as the user grid: page 2 with 25 rows per page skips 25
                    // rows.
                    RowsToSkip = (rowCount * current) - rowCount;
                }

                //Get the total
                TotalRecords = Data.Count();

                //Page the data
                if (Data != null)
                {
                    // total again counts the filtered rows before this page is cut.
                    Data = Data.Skip(RowsToSkip).Take(rowCount).ToList();
                }

                var rows = new
                {
                    current = current,
                    rowCount = rowCount,
                    total = TotalRecords,
                    rows = Data.ToArray()
                };

                return Json(rows, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Errors are written as plain text and the response is ended, as in the other
                // grids.
                Response.Write(ex.Message);
                Response.Flush();
                Response.End();
            }

            return Json(EmptyJsonReturn, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// New practices start with HasMenB and Active checked. No repository call is made here, so
        /// there is no error path.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpGet]
        public ActionResult AddPractice()
        {
            var Message = string.Empty;
            var OutboundModel = new AddPracticeModel();

            OutboundModel.HasMenB = true;
            OutboundModel.Active = true;

            return View("AddPractice", OutboundModel);
        }

        /// <summary>
        /// Copies the three posted fields into a new Practice and adds it. Repository.Add.Practice
        /// returns the new id and signals failure through Message.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult AddPractice(AddPracticeModel InboundModel, string Command)
        {
            var Message = string.Empty;
            var Saving = new Practice();
            var NewPracticeId = -1;

            try
            {
                if (Command == "Cancel")
                {
                    return RedirectToAction("Administration");
                }

                Saving.Practice1 = InboundModel.Practice;
                Saving.HasMenB = InboundModel.HasMenB;
                Saving.Active = InboundModel.Active;

                NewPracticeId = Repository.Add.Practice(Saving, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }
            }
            catch (Exception ex)
            {
                // On failure the form comes back with a new model, so HasMenB and Active are
                // unchecked instead of carrying the posted values.
                Danger(ex.Message, false);
                InboundModel = new AddPracticeModel();
                return View("AddPractice", InboundModel);
            }

            Success("Practice added", false);
            return RedirectToAction("Administration");
        }

        /// <summary>
        /// Loads one practice by id into the edit form; on failure the form shows a blank model.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpGet]
        public ActionResult EditPractice(int PracticeId)
        {
            var Message = string.Empty;
            var OutboundModel = new EditPracticeModel();
            var DetailedPractice = new Practice();

            try
            {
                DetailedPractice = Repository.Get.Practice(PracticeId, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                OutboundModel.Practice = DetailedPractice.Practice1;
                OutboundModel.HasMenB = DetailedPractice.HasMenB;
                OutboundModel.Active = DetailedPractice.Active;

            }
            catch (Exception ex)
            {
                Danger(ex.Message, false);
                OutboundModel = new EditPracticeModel();
            }

            return View("EditPractice", OutboundModel);
        }

        /// <summary>
        /// Reloads the practice by the posted PracticeId, overwrites its name, HasMenB and Active,
        /// and saves it. Cancel returns without loading anything.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditPractice(EditPracticeModel InboundModel, string Command)
        {
            var Message = string.Empty;
            var DetailedPractice = new Practice();
            bool Saved = false;

            try
            {
                if (Command == "Cancel")
                {
                    return RedirectToAction("Administration");
                }

                DetailedPractice = Repository.Get.Practice(InboundModel.PracticeId, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                DetailedPractice.Practice1 = InboundModel.Practice;
                DetailedPractice.HasMenB = InboundModel.HasMenB;
                DetailedPractice.Active = InboundModel.Active;

                Saved = Repository.Update.Practice(DetailedPractice, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }
            }
            catch (Exception ex)
            {
                Danger(ex.Message, false);
                // The blank model replaces the posted values when the form is redisplayed.
                InboundModel = new EditPracticeModel();
                return View("EditPractice", InboundModel);
            }

            Success("Practice saved", false);
            return RedirectToAction("Administration");
        }
        #endregion

        #region ProviderManagement
        /// <summary>
        /// Provider grid, with the same flow as the user grid, except that each row also needs its
        /// practice name. The name is fetched with one Repository.Get.Practice call per provider.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        public JsonResult PopulateProviderGridData(int current, int rowCount, string sortColumn, string sortDirection, string searchPhrase)
        {
            string EmptyJsonReturn = string.Empty;

            var Message = string.Empty;
            var TotalRecords = -1;
            var RowsToSkip = -1;
            var Data = new List<ProviderGridModel>();
            var Row = new ProviderGridModel();
            var DataRows = new List<Provider>();
            var DetailedPractice = new Practice();

            try
            {
                //Retrieve list of all providers
                DataRows = Repository.GetAll.Providers(Repository.Status.All, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                foreach (var DataRow in DataRows)
                {
                    Row = new ProviderGridModel();

                    //Setup row returned back to json grid
                    Row.LastName = DataRow.LastName;
                    Row.FirstName = DataRow.FirstName;
                    Row.ProviderId = DataRow.ProviderId;

                    if (DataRow.Active)
                    {
                        Row.Status = "Active";
                    }
                    else
                    {
                        Row.Status = "Inactive";
                    }

                    DetailedPractice = new Practice();
                    // A failed practice lookup for any provider aborts the whole grid request, not
                    // just that row.
                    DetailedPractice = Repository.Get.Practice(DataRow.PracticeId, out Message);
                    if (!string.IsNullOrEmpty(Message))
                    {
                        throw new Exception(Message);
                    }

                    Row.Practice = DetailedPractice.Practice1;

                    Data.Add(Row);
                }

                //Setup searching
                if (!string.IsNullOrEmpty(searchPhrase))
                {
                    // Search covers the first and last names and the resolved practice name, so it
                    // depends on the lookups above having filled Practice.
                    Data = Data.Where(u => u.LastName.ToLower().Contains(searchPhrase.ToLower())
                                        || u.FirstName.ToLower().Contains(searchPhrase.ToLower())
                                        || u.Practice.ToLower().Contains(searchPhrase.ToLower())).ToList();
                }

                //Setup sorting
                if (string.IsNullOrEmpty(sortDirection))
                {
                    sortDirection = "desc";
                }
                switch (sortColumn)
                {
                    case "LastName":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.LastName).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.LastName).ToList();
                        }
                        break;
                    case "FirstName":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.FirstName).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.FirstName).ToList();
                        }
                        break;
                    // Sorting by Practice orders by the practice name text, not by PracticeId.
                    case "Practice":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.Practice).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.Practice).ToList();
                        }
                        break;
                    case "Status":
                        if (sortDirection == "desc")
                        {
                            Data = Data.OrderByDescending(s => s.Status).ToList();
                        }
                        else
                        {
                            Data = Data.OrderBy(s => s.Status).ToList();
                        }
                        break;
                }

                //Will be used in order to skip to the appropriate page
                if (current == 1)
                {
                    RowsToSkip = 0;
                }
                else
                {
                    // The skip for page current is rowCount × (current − 1); page 4 with 5-row
                    // pages skips 15 rows.
                    RowsToSkip = (rowCount * current) - rowCount;
                }

                //Get the total
                TotalRecords = Data.Count();

                //Page the data
                if (Data != null)
                {
                    Data = Data.Skip(RowsToSkip).Take(rowCount).ToList();
                }

                var rows = new
                {
                    current = current,
                    rowCount = rowCount,
                    total = TotalRecords,
                    rows = Data.ToArray()
                };

                return Json(rows, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Errors are sent as plain text and the response is ended, as in the user grid.
                Response.Write(ex.Message);
                Response.Flush();
                Response.End();
            }

            return Json(EmptyJsonReturn, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Fills the provider edit form. SelectedPractice and SelectedState are ids that pick items
        /// in the two dropdowns, which are built from active practices and active states.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpGet]
        public ActionResult EditProvider(int ProviderId)
        {
            var Message = string.Empty;
            var OutboundModel = new EditProviderModel();
            var DetailedProvider = new Provider();

            try
            {
                DetailedProvider = Repository.Get.Provider(ProviderId, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                OutboundModel.ProviderId = DetailedProvider.ProviderId;
                OutboundModel.SelectedPractice = DetailedProvider.PracticeId;
                OutboundModel.FirstName = DetailedProvider.FirstName;
                OutboundModel.LastName = DetailedProvider.LastName;
                OutboundModel.Title = DetailedProvider.Title;
                OutboundModel.AddressLine1 = DetailedProvider.AddressLine1;
                OutboundModel.AddressLine2 = DetailedProvider.AddressLine2;
                OutboundModel.City = DetailedProvider.City;
                OutboundModel.SelectedState = DetailedProvider.StateId;
                OutboundModel.Zip = DetailedProvider.Zip;
                OutboundModel.WorkPhone = DetailedProvider.WorkPhone;
                OutboundModel.Active = DetailedProvider.Active;
                OutboundModel.Email = DetailedProvider.Email;

                //Retrieve the dropdown lists
                OutboundModel.PracticeList = Repository.GetAll.Practices(Repository.Status.Active, out Message);
                OutboundModel.StateList = Repository.GetAll.States(Repository.Status.Active, out Message);
            }
            catch (Exception ex)
            {
                // On failure both dropdown lists are still rebuilt so the blank form renders.
                Danger(ex.Message, false);
                OutboundModel = new EditProviderModel();
                OutboundModel.PracticeList = Repository.GetAll.Practices(Repository.Status.Active, out Message);
                OutboundModel.StateList = Repository.GetAll.States(Repository.Status.Active, out Message);
            }

            return View("EditProvider", OutboundModel);
        }

        /// <summary>
        /// Saves a provider edit by reloading the stored Provider, copying each posted field onto
        /// it, and updating it. Cancel returns first without loading anything.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditProvider(EditProviderModel InboundModel, string Command)
        {
            var Message = string.Empty;
            var DetailedProvider = new Provider();
            bool Saved = false;

            try
            {
                if (Command == "Cancel")
                {
                    return RedirectToAction("Administration");
                }

                DetailedProvider = Repository.Get.Provider(InboundModel.ProviderId, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }

                DetailedProvider.PracticeId = InboundModel.SelectedPractice;
                DetailedProvider.FirstName = InboundModel.FirstName;
                DetailedProvider.LastName = InboundModel.LastName;
                DetailedProvider.Title = InboundModel.Title;
                DetailedProvider.AddressLine1 = InboundModel.AddressLine1;
                // An empty or null AddressLine2 is stored as an empty string, so this path never
                // stores null there.
                if (!string.IsNullOrEmpty(InboundModel.AddressLine2))
                {
                    DetailedProvider.AddressLine2 = InboundModel.AddressLine2;
                }
                else
                {
                    DetailedProvider.AddressLine2 = string.Empty;
                }
                DetailedProvider.City = InboundModel.City;
                // SelectedPractice and SelectedState are dropdown ids and go straight into the
                // provider's id fields.
                DetailedProvider.StateId = InboundModel.SelectedState;
                DetailedProvider.Zip = InboundModel.Zip;
                DetailedProvider.WorkPhone = InboundModel.WorkPhone;
                DetailedProvider.Email = InboundModel.Email;
                DetailedProvider.Active = InboundModel.Active;

                Saved = Repository.Update.Provider(DetailedProvider, out Message);
                if (!string.IsNullOrEmpty(Message))
                {
                    throw new Exception(Message);
                }
            }
            catch (Exception ex)
            {
                Danger(ex.Message, false);
                // The form is redisplayed blank with both dropdown lists rebuilt.
                InboundModel = new EditProviderModel();
                InboundModel.PracticeList = Repository.GetAll.Practices(Repository.Status.Active, out Message);
                InboundModel.StateList = Repository.GetAll.States(Repository.Status.Active, out Message);
                return View("EditProvider", InboundModel);
            }

            Success("Provider saved", false);
            return RedirectToAction("Administration");
        }
        #endregion


        #region CommunicationsToVPSSubjects

        /// <summary>
        /// Emails the survey to one address taken from the posted model. Each stage has its own try
        /// block, so a failure becomes a fixed message naming that stage, and the inner exception's
        /// details are not passed on.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EmailAVPSSurvey(SurveyAdministrationModel InboundModel)
        {
            string Message = string.Empty;
            var FromEmail = string.Empty;
            var SurveyAddress = string.Empty;
            var Body = string.Empty;
            MailMessage Email = new MailMessage();

            try
            {
                // The sender and the survey address come from appSettings; a missing key yields
                // null.
                FromEmail = ConfigurationManager.AppSettings["FromEmail"];
                SurveyAddress = ConfigurationManager.AppSettings["AVPSSurveyAddress"];

                try
                {
                    // The message body is only the configured survey address, and it is sent as
                    // HTML.
                    Body = SurveyAddress;
                }
                catch
                {
                    throw new Exception("Error Populating Email Text");
                }

                try
                {
                    Email.From = new MailAddress(FromEmail);
                    // The address is trimmed before being added. A null or malformed address
                    // throws here and is reported as the setup error.
                    Email.To.Add(InboundModel.Email.Trim());
                    Email.Subject = "Adolescent Vaccination Parctices Survey";
                    Email.Body = Body.Trim();
                    Email.IsBodyHtml = true;
                }
                catch
                {
                    throw new Exception("Error Setting Up Server Email Message");
                }

                try
                {
                    // The SMTP host comes from the smtpServer setting. Credentials are set only
                    // when both the username and password settings differ from "". A missing key
                    // returns null, which also differs from "", so it passes this check too.
                    SmtpClient Client = new SmtpClient(ConfigurationManager.AppSettings.Get("smtpServer"));
                    if (ConfigurationManager.AppSettings.Get("smtpServerUsername") != "" && ConfigurationManager.AppSettings.Get("smtpServerPassword") != "")
                    {
                        Client.UseDefaultCredentials = false;
                        Client.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings.Get("smtpServerUsername"), ConfigurationManager.AppSettings.Get("smtpServerPassword"));
                    }
                    // Send is synchronous, so the request waits for the SMTP server before the
                    // success message is set.
                    Client.Send(Email);

                }
                catch
                {
                    throw new Exception("SMTP Error Sending Email");
                }
            }
            catch (Exception ex)
            {
                Danger(ex.Message, false);
                // On failure the Administration view is rendered directly with the posted model
                // instead of redirecting.
                return View("Administration", InboundModel);
            }

            Success("Survey Email Sent", false);
            // Redirecting after success means a browser refresh reloads the Administration page
            // instead of resending the form.
            return RedirectToAction("Administration");
        }
        #endregion

        /// <summary>
        /// Alert levels nested inside the controller, so code outside it names the type
        /// AdministrationController.MessageType.
        /// </summary>
        public enum MessageType
        {
            Success,
            Warning,
            Danger
        }
    }
}
