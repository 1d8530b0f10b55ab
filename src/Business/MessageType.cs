/*
 * Names of these members act as ViewData and TempData keys and CSS classes.
 */
using System.Web;

namespace Unity_MVC6.Business
{
    public enum MessageType
    {
        Success,
        Warning,
        Error
    }

}
