/*
 * Extension helpers for Razor views that turn stored status messages into HTML and build an image
 * wrapped in a link. RenderMessages checks each MessageType name as a key in ViewData and then
 * TempData, and adds one styled div per message found. ImageLink builds the link address from
 * routing through the current controller's URL helper and puts an img tag inside the anchor. The
 * nested AlertStyles and Alert types only hold data: style names and an alert model with its
 * TempData key.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace Unity_MVC6.Business
{
    public static class HtmlHelperExtension
    {
        public static HtmlString RenderMessages(this HtmlHelper htmlHelper)
        {
            string retVal = string.Empty;
            foreach (var type in Enum.GetNames(typeof(MessageType)))
            {
                // ViewData wins over TempData when both hold the same key, and a TempData entry is
                // only read when ViewData lacks it.
                var message = htmlHelper.ViewContext.ViewData.ContainsKey(type) ? htmlHelper.ViewContext.ViewData[type] : htmlHelper.ViewContext.TempData.ContainsKey(type) ? htmlHelper.ViewContext.TempData[type] : null;
                if (message != null)
                {
                    var tag = new TagBuilder("div");
                    // For example, the name "Error" gives the classes "messagebox error".
                    tag.AddCssClass(string.Format("messagebox {0}", type.ToLowerInvariant()));
                    // SetInnerText HTML-encodes the message, so markup in it shows as text.
                    tag.SetInnerText(message.ToString());
                    retVal += tag.ToString();
                }
            }

            // With no messages found this returns an empty string.
            return MvcHtmlString.Create(retVal);
        }

        public static MvcHtmlString ImageLink(
    this HtmlHelper htmlHelper,
    string imgSrc,
    string alt,
    string actionName,
    string controllerName,
    object routeValues,
    string htmlAttribute,
    object imgHtmlAttributes)
        {
            // The cast throws when the view's controller is not derived from Controller.
            var urlHelper = ((Controller)htmlHelper.ViewContext.Controller).Url;

            var imgBuilder = new TagBuilder("img");
            var linkBuilder = new TagBuilder("a");

            imgBuilder.MergeAttribute("src", imgSrc);
            imgBuilder.MergeAttribute("id", htmlAttribute);
            imgBuilder.MergeAttribute("alt", alt);
            // MergeAttributes does not replace keys already set, so src, id and alt above win over
            // the same keys here.
            imgBuilder.MergeAttributes(HtmlHelper.AnonymousObjectToHtmlAttributes(imgHtmlAttributes));

            var url = urlHelper.Action(actionName, controllerName, routeValues);
            linkBuilder.MergeAttribute("href", url);

            // InnerHtml is assigned as-is, so the img markup is not encoded.
            linkBuilder.InnerHtml = imgBuilder.ToString();

            imgBuilder.MergeAttribute("id", htmlAttribute);

            return MvcHtmlString.Create(linkBuilder.ToString());

        }
        


        public static class AlertStyles
        {
            public const string Success = "success";
            public const string Information = "info";
            public const string Warning = "warning";
            public const string Danger = "danger";
        }

        public class Alert
        {
            public const string TempDataKey = "TempDataAlerts";

            public string AlertStyle { get; set; }
            public string Message { get; set; }
            public bool Dismissable { get; set; }
        }

    }

}
