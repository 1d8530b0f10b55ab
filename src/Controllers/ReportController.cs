/*
 * Serves the report view only to users in the Administrator role, which is required both on the
 * class and on the action.
 */
using System.Web;
using System.Web.Mvc;

namespace Unity_MVC6.Controllers
{
    [Authorize(Roles = "Administrator")]
    public class ReportController : Controller
    {
        #region ActionResults

        #region Main Content
        [Authorize(Roles = "Administrator"), HttpGet]
        public ActionResult Reports()
        {
            return View("Report");
        }
        #endregion

        #endregion
    }
}
