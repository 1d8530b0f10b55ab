/*
 * Holds a user's key, login name, names, email and Active flag; UserId and Username share the
 * column names that Application_Start gives WebSecurity for the Users table.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class User
    {
        public int UserId { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
