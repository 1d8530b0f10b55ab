/*
 * Sets up the application once when it starts: it chooses the data folder, creates the SQLite
 * database from a SQL script when the file is missing, binds WebSecurity to the Users table, and
 * then registers areas and routes, in that order.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using WebMatrix.WebData;

namespace Unity_MVC6
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            //The database lives in App_Data, or in the folder that UNITY_DATA_DIRECTORY names; it is made from App_Data/Unity.sql when missing
            string DataDirectory = Environment.GetEnvironmentVariable("UNITY_DATA_DIRECTORY") ?? Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            // Connection strings that use |DataDirectory| resolve against this folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", DataDirectory);
            string DatabaseFile = Path.Combine(DataDirectory, "Unity.db");
            // An existing Unity.db, however old or empty, is never rebuilt.
            if (!File.Exists(DatabaseFile))
            {
                using (SQLiteConnection Connection = new SQLiteConnection("Data Source=" + DatabaseFile))
                using (SQLiteCommand Command = Connection.CreateCommand())
                {
                    Connection.Open();
                    // The script always comes from the application's own App_Data, even when the
                    // database goes to another folder, and it runs as a single command.
                    Command.CommandText = File.ReadAllText(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "Unity.sql"));
                    Command.ExecuteNonQuery();
                }
            }

            // autoCreateTables is false, so the user tables have to come from the script.
            WebSecurity.InitializeDatabaseConnection("DefaultConnection", "Users", "UserId", "Username", autoCreateTables: false);

            AreaRegistration.RegisterAllAreas();
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // An empty path goes to the Home action of HomeController, and id may be left off.
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Home", id = UrlParameter.Optional });
        }
    }
}
