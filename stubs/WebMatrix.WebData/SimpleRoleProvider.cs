// Stand-in for WebMatrix.WebData.SimpleRoleProvider (ASP.NET Web Pages SimpleMembership), which no package
// registry serves: the role provider behind System.Web.Security.Roles, reading webpages_Roles and
// webpages_UsersInRoles through the connection that WebSecurity.InitializeDatabaseConnection names.
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Web.Security;

namespace WebMatrix.WebData
{
    public class SimpleRoleProvider : RoleProvider
    {
        public override string ApplicationName { get; set; }

        private static string UserIdOf(string username)
        {
            return "(SELECT \"" + WebSecurity.UserIdColumn + "\" FROM \"" + WebSecurity.UserTableName + "\" WHERE \"" + WebSecurity.UserNameColumn + "\" = " + username + ")";
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            return Convert.ToInt32(WebSecurity.Scalar("SELECT COUNT(*) FROM webpages_UsersInRoles ur JOIN webpages_Roles r ON r.RoleId = ur.RoleId WHERE ur.UserId = " + UserIdOf("@p0") + " AND r.RoleName = @p1", username, roleName)) > 0;
        }

        public override string[] GetRolesForUser(string username)
        {
            var roles = new List<string>();
            using (var connection = WebSecurity.Open())
            using (var command = WebSecurity.Command(connection, "SELECT r.RoleName FROM webpages_UsersInRoles ur JOIN webpages_Roles r ON r.RoleId = ur.RoleId WHERE ur.UserId = " + UserIdOf("@p0"), new object[] { username }))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read()) { roles.Add(reader.GetString(0)); }
            }
            return roles.ToArray();
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            foreach (var username in usernames)
            {
                if (WebSecurity.GetUserId(username) == -1) { throw new ProviderException("No user was found that has the name \"" + username + "\"."); }
                foreach (var roleName in roleNames)
                {
                    if (WebSecurity.Scalar("SELECT RoleId FROM webpages_Roles WHERE RoleName = @p0", roleName) == null) { throw new ProviderException("No role was found that has the name \"" + roleName + "\"."); }
                    WebSecurity.Execute("INSERT INTO webpages_UsersInRoles (UserId, RoleId) SELECT " + UserIdOf("@p0") + ", RoleId FROM webpages_Roles WHERE RoleName = @p1", username, roleName);
                }
            }
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            foreach (var username in usernames)
            {
                foreach (var roleName in roleNames)
                {
                    WebSecurity.Execute("DELETE FROM webpages_UsersInRoles WHERE UserId = " + UserIdOf("@p0") + " AND RoleId = (SELECT RoleId FROM webpages_Roles WHERE RoleName = @p1)", username, roleName);
                }
            }
        }

        public override bool RoleExists(string roleName)
        {
            return WebSecurity.Scalar("SELECT RoleId FROM webpages_Roles WHERE RoleName = @p0", roleName) != null;
        }

        /// <summary>
        /// These five methods throw NotSupportedException in this stub, unlike WebMatrix's
        /// SimpleRoleProvider, which creates, deletes and lists roles and role members in its
        /// tables.
        /// </summary>
        public override void CreateRole(string roleName) { throw new NotSupportedException(); }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
        public override string[] GetAllRoles() { throw new NotSupportedException(); }
        public override string[] GetUsersInRole(string roleName) { throw new NotSupportedException(); }
    }
}
