/*
 * Handles sign-in and sign-out through WebMatrix WebSecurity, reporting failures as alerts through
 * the Danger helper inherited from BaseController. The GET Login shows an empty form, and the POST
 * checks the model, rejects accounts in the "Disabled" role, then logs in with a persistent
 * cookie. On success the old session is discarded and a fresh session ID is issued before
 * redirecting to Home. Logout ends the security context, clears the session and returns to Login.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.SessionState;
using WebMatrix.WebData;
using Unity_MVC6.Models;

namespace Unity_MVC6.Controllers
{
    /// <summary>
    /// The class-level Authorize means any action without AllowAnonymous, such as Logout, can only
    /// be reached by a signed-in user.
    /// </summary>
    [Authorize]
    public class AuthenticationController : BaseController
    {
        #region ActionResults

        #region Login
        [AllowAnonymous, HttpGet]
        public ActionResult Login()
        {
            AuthenticationModel AuthModel = new AuthenticationModel { LoginModel = new LoginModel() };

            return View("Login", AuthModel);
        }

        [AllowAnonymous, HttpPost, ValidateAntiForgeryToken]
        public ActionResult Login(LoginModel InboundModel)
        {
            bool auth = false;
            string err = string.Empty;

            if (ModelState.IsValid)
            {
                // The role check runs before the password is checked, so a disabled account gets
                // its own message whatever password was sent.
                if (Roles.IsUserInRole(InboundModel.Username, "Disabled"))
                {
                    Danger("Account Disabled");
                    return View("Login", new AuthenticationModel { LoginModel = InboundModel });
                }
                else
                    auth = WebSecurity.Login(InboundModel.Username, InboundModel.Password, persistCookie: true);
            }

            // Auth is still false both when the model state is invalid and when WebSecurity.Login
            // fails, so both cases show the same dismissable message.
            if (!auth)
            {
                Danger("Invalid Credentials", true);
                return View("Login", new AuthenticationModel { LoginModel = InboundModel });
            }
            else
            {
                //Destroy current session variables.
                Session.Clear();
                Session.Abandon();

                //Causes ASP.NET to issue another session cookie to the client
                Response.Cookies.Add(new HttpCookie("ASP.NET_SessionId", ""));

                //Session id associated with this cookie is replaced with a new one
                SessionIDManager Manager = new SessionIDManager();
                Manager.Initialize();
                Manager.RemoveSessionID(System.Web.HttpContext.Current);
                string newID = Manager.CreateSessionID(System.Web.HttpContext.Current);
                bool isAdded = true, isRedir = true;
                Manager.SaveSessionID(System.Web.HttpContext.Current, newID, out isRedir, out isAdded);

                return RedirectToAction("Home", "Home");
            }
        }
        #endregion

        #region Logout
        [HttpGet]
        public ActionResult Logout()
        {
            //Close WebMatrix security context.
            WebSecurity.Logout();

            //Destroy current session variables.
            Session.Clear();
            Session.Abandon();

            //Causes ASP.NET to issue another session cookie to the client
            Response.Cookies.Add(new HttpCookie("ASP.NET_SessionId", ""));

            return RedirectToAction("Login");
        }
        #endregion

        #endregion
    }
}
