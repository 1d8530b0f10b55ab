// Stand-in for WebMatrix.WebData.WebSecurity (ASP.NET Web Pages SimpleMembership), which no package registry
// serves. Only the members Unity_MVC6 calls: users live in the application's user table, their hashed passwords
// (System.Web.Helpers.Crypto) in webpages_Membership; sign-in is the forms authentication cookie.
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Security;

namespace WebMatrix.WebData
{
    public static class WebSecurity
    {
        private static ConnectionStringSettings ConnectionSettings;
        internal static string UserTableName;
        internal static string UserIdColumn;
        internal static string UserNameColumn;

        /// <summary>
        /// autoCreateTables is ignored in this stub, unlike WebMatrix, which creates the user and
        /// membership tables when it is true; here those tables must already exist.
        /// </summary>
        public static void InitializeDatabaseConnection(string connectionStringName, string userTableName, string userIdColumn, string userNameColumn, bool autoCreateTables)
        {
            ConnectionSettings = ConfigurationManager.ConnectionStrings[connectionStringName];
            if (ConnectionSettings == null) { throw new ArgumentException("Connection string \"" + connectionStringName + "\" was not found.", "connectionStringName"); }
            UserTableName = userTableName;
            UserIdColumn = userIdColumn;
            UserNameColumn = userNameColumn;
        }

        public static string CurrentUserName
        {
            get
            {
                var context = HttpContext.Current;
                return context != null && context.User != null ? context.User.Identity.Name : string.Empty;
            }
        }

        public static int CurrentUserId
        {
            get { return GetUserId(CurrentUserName); }
        }

        public static int GetUserId(string userName)
        {
            var id = Scalar("SELECT \"" + UserIdColumn + "\" FROM \"" + UserTableName + "\" WHERE \"" + UserNameColumn + "\" = @p0", userName);
            return id == null ? -1 : Convert.ToInt32(id);
        }

        public static bool Login(string userName, string password, bool persistCookie = false)
        {
            var hash = Scalar("SELECT Password FROM webpages_Membership WHERE UserId = @p0", GetUserId(userName)) as string;
            if (hash == null || password == null || !Crypto.VerifyHashedPassword(hash, password)) { return false; }
            FormsAuthentication.SetAuthCookie(userName, persistCookie);
            return true;
        }

        public static void Logout()
        {
            FormsAuthentication.SignOut();
        }

        /// <summary>
        /// requireConfirmationToken is ignored in this stub, which stores every account as
        /// confirmed and always returns null; WebMatrix instead returns a confirmation token and
        /// leaves the account unconfirmed when it is true.
        /// </summary>
        public static string CreateUserAndAccount(string userName, string password, object propertyValues = null, bool requireConfirmationToken = false)
        {
            if (string.IsNullOrEmpty(userName)) { throw new MembershipCreateUserException(MembershipCreateStatus.InvalidUserName); }
            if (string.IsNullOrEmpty(password)) { throw new MembershipCreateUserException(MembershipCreateStatus.InvalidPassword); }
            if (GetUserId(userName) != -1) { throw new MembershipCreateUserException(MembershipCreateStatus.DuplicateUserName); }

            var properties = propertyValues == null ? new PropertyDescriptor[0] : TypeDescriptor.GetProperties(propertyValues).Cast<PropertyDescriptor>().ToArray();
            var columns = new[] { UserNameColumn }.Concat(properties.Select(p => p.Name)).Select(c => "\"" + c + "\"");
            var values = new object[] { userName }.Concat(properties.Select(p => p.GetValue(propertyValues))).ToArray();
            Execute("INSERT INTO \"" + UserTableName + "\" (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values);

            Execute("INSERT INTO webpages_Membership (UserId, CreateDate, IsConfirmed, Password, PasswordChangedDate, PasswordSalt) VALUES (@p0, @p1, 1, @p2, @p1, '')",
                GetUserId(userName), DateTime.UtcNow, Crypto.HashPassword(password));
            return null;
        }

        internal static object Scalar(string sql, params object[] args)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
            {
                var value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        internal static int Execute(string sql, params object[] args)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        internal static DbConnection Open()
        {
            if (ConnectionSettings == null) { throw new InvalidOperationException("You must call the \"WebSecurity.InitializeDatabaseConnection\" method before you call any other method of the \"WebSecurity\" class."); }
            var connection = DbProviderFactories.GetFactory(ConnectionSettings.ProviderName).CreateConnection();
            connection.ConnectionString = ConnectionSettings.ConnectionString;
            connection.Open();
            return connection;
        }

        internal static DbCommand Command(DbConnection connection, string sql, object[] args)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = args[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }
}
