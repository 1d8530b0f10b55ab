/*
 * Collects alert messages in TempData under Alert.TempDataKey so that they survive into the next
 * request, where a view can render them. The four public helpers differ only in the AlertStyles
 * value they pass to AddAlert.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using static Unity_MVC6.Business.HtmlHelperExtension;

namespace Unity_MVC6.Controllers
{
    public class BaseController : Controller
    {
        public void Success(string message,bool dismissable = false)
        {
            AddAlert(AlertStyles.Success, message, dismissable);
        }
        public void Information(string message, bool dismissable = false)
        {
            AddAlert(AlertStyles.Information, message, dismissable);
        }
        public void Warning(string message, bool dismissable = false)
        {
            AddAlert(AlertStyles.Warning, message, dismissable);
        }
        public void Danger(string message, bool dismissable = false)
        {
            AddAlert(AlertStyles.Danger, message, dismissable);
        }

        private void AddAlert(string alertStyle, string message, bool dismissable)
        {
            // Any list already stored is reused, so several alerts raised in one request are all
            // kept instead of the last one replacing the rest.
            List<Alert> alerts = TempData.ContainsKey(Alert.TempDataKey)
                ? (List<Alert>)TempData[Alert.TempDataKey]
                : new List<Alert>();

            alerts.Add(new Alert { AlertStyle = alertStyle, Message = message, Dismissable = dismissable });

            TempData[Alert.TempDataKey] = alerts;
        }
    }
}
