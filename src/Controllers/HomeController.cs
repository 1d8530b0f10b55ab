/*
 * Serves the home view to any signed-in user; login redirects here.
 */
using System.Web;
using System.Web.Mvc;

namespace Unity_MVC6.Controllers
{
    [Authorize]
    public class HomeController : Controller
    {
        [Authorize, HttpGet]
        public ActionResult Home()
        {
            return View("Home");
        }
    }
}
