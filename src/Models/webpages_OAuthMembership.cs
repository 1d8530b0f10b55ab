namespace Unity_MVC6.Models
{
    public partial class webpages_OAuthMembership
    {
    }
}
