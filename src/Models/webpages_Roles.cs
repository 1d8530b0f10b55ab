/*
 * Holds the RoleId and RoleName columns that SimpleRoleProvider queries.
 */
namespace Unity_MVC6.Models
{
    public partial class webpages_Roles
    {
        public int RoleId { get; set; }
        public string RoleName { get; set; }
    }
}
