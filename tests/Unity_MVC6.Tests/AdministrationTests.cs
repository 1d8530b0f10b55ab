/*
 * Exercises the signed-in administration pages: adding and editing users, practices and providers,
 * the three jQuery Bootgrid data endpoints, the survey email, and the role check on reports. Send
 * fetches a page to read its form action, then Browser.Submit fetches it again for a fresh
 * anti-forgery token before posting. Grid posts Bootgrid's paging, search and sort fields and
 * clones the returned rows. Every name comes from AppFixture.Unique because all tests share one
 * host and database. ReceiveOneMail acts as an SMTP server on port 2525 just long enough to
 * capture one message.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Unity_MVC6.Tests;

[Collection("App")]
public class AdministrationTests(AppFixture app)
{

    /// <summary>Opens a page and posts its form, to the form's own action, with the fields given.</summary>
    static async Task<string> Send(Browser browser, string page, params (string Name, string Value)[] fields)
    {
        // The action is HTML-decoded because attribute values can hold entities such as &amp;
        // inside query strings.
        var action = WebUtility.HtmlDecode(Regex.Match(await browser.Get(page), "<form action=\"([^\"]*)\"").Groups[1].Value);
        return await browser.Submit(page, action, fields);
    }

    /// <summary>Adds an Administrator through the Add User page; returns the grid row found by searching its email, and the temporary password shown.</summary>
    static async Task<(JsonElement Row, string Password)> AddUser(Browser admin, string username)
    {
        // Active is posted twice, true then false, as a checkbox and its hidden companion would
        // be, and the test expects the user to end up Active; role 1 shows as Administrator.
        var page = await Send(admin, "/Administration/AddUser", ("Username", username), ("FirstName", "First" + username),
            ("LastName", "Last" + username), ("Email", username + "@localhost"), ("SelectedRole", "1"), ("Active", "true"), ("Active", "false"), ("Command", "Save"));
        // The password is read from the confirmation text; \S+ stops at the first whitespace or
        // tag boundary.
        var password = WebUtility.HtmlDecode(Regex.Match(page, "User added with temporary password (\\S+)").Groups[1].Value);
        // Assert.Single fails unless exactly one grid row matches the email.
        return (Assert.Single(await Grid(admin, "PopulateUserGridData", username + "@localhost")), password);
    }

    static Task<string> MakeInactive(Browser admin, JsonElement user)
    {
        var url = "/Administration/EditUser?UserId=" + user.GetProperty("UserId").GetInt32();
        // Every edit field is sent again unchanged except Active, which is false so the user
        // becomes inactive.
        return Send(admin, url, ("FirstName", user.GetProperty("FirstName").GetString()), ("LastName", user.GetProperty("LastName").GetString()),
            ("Email", user.GetProperty("Email").GetString()), ("SelectedRole", "1"), ("Active", "false"), ("Command", "Save"));
    }

    /// <summary>The rows a grid of the Administration page gets for a search, as jQuery Bootgrid asks for them.</summary>
    static async Task<JsonElement[]> Grid(Browser admin, string action, string search, string sortColumn = null, string sortDirection = null, int current = 1, int rowCount = 10)
    {
        var fields = new Dictionary<string, string> { ["current"] = current.ToString(), ["rowCount"] = rowCount.ToString(), ["searchPhrase"] = search };
        // The sort fields are sent only when a column is given and are left out otherwise.
        if (sortColumn != null) { fields["sortColumn"] = sortColumn; fields["sortDirection"] = sortDirection; }
        using var json = JsonDocument.Parse(await admin.Post("/Administration/" + action, fields));
        // Rows are cloned because the JsonDocument is disposed when the method returns.
        return json.RootElement.GetProperty("rows").EnumerateArray().Select(r => r.Clone()).ToArray();
    }

    [Fact]
    public async Task AddedUserSignsInWithTheTemporaryPassword()
    {
        var admin = await app.SignedIn();
        var name = AppFixture.Unique("added");
        var (row, password) = await AddUser(admin, name);
        Assert.Equal("Administrator", row.GetProperty("Role").GetString());
        Assert.Equal("Active", row.GetProperty("Status").GetString());

        // SignedIn asserts Home appears, so this proves the temporary password works.
        await app.SignedIn(name, password);
        // Any other password is refused, and a second added user gets a different temporary
        // password.
        Assert.Contains("Invalid Credentials", await app.NewBrowser().SignIn(name, "TEMPORARY_PASSWORD_PLACEHOLDER"));
        Assert.NotEqual(password, (await AddUser(admin, name + "b")).Password);

        // A username already taken re-renders Add User with an error, and the count stays at one
        // row.
        var again = await Send(admin, "/Administration/AddUser", ("Username", name), ("SelectedRole", "1"), ("Command", "Save"));
        Assert.Contains("alert-danger", again);
        Assert.Contains("<h2>Add User</h2>", again);
        Assert.Equal(1L, app.Scalar("SELECT COUNT(*) FROM Users WHERE Username = @p0", name));

        // no role chosen: no account is made
        Assert.Contains("Role not found", await Send(admin, "/Administration/AddUser", ("Username", name + "c"), ("SelectedRole", "0"), ("Command", "Save")));
        Assert.Equal(0L, app.Scalar("SELECT COUNT(*) FROM Users WHERE Username = @p0", name + "c"));
    }

    [Fact]
    public async Task InactiveUserIsDisabledAndGetsAccountDisabledAtSignIn()
    {
        var admin = await app.SignedIn();
        var name = AppFixture.Unique("inactive");
        var (user, password) = await AddUser(admin, name);

        var url = "/Administration/EditUser?UserId=" + user.GetProperty("UserId").GetInt32();
        var edit = await admin.Get(url);
        // The edit form is filled from the saved user.
        Assert.Contains($"value=\"Last{name}\"", edit);
        // An edit with role 0 is refused, and the grid still shows the user as Administrator.
        Assert.Contains("Role not found", await Send(admin, url, ("FirstName", "X"), ("SelectedRole", "0"), ("Active", "true"), ("Command", "Save")));
        Assert.Equal("Administrator", Assert.Single(await Grid(admin, "PopulateUserGridData", name)).GetProperty("Role").GetString());
        Assert.Contains("User saved", await MakeInactive(admin, user));
        // An inactive user is stored in the Disabled role, read here through the role tables
        // directly.
        Assert.Equal("Disabled", app.Scalar("SELECT r.RoleName FROM webpages_UsersInRoles ur JOIN webpages_Roles r ON r.RoleId = ur.RoleId JOIN Users u ON u.UserId = ur.UserId WHERE u.Username = @p0", name));
        Assert.Equal("Inactive", Assert.Single(await Grid(admin, "PopulateUserGridData", name)).GetProperty("Status").GetString());

        var page = await app.NewBrowser().SignIn(name, password);
        // Sign-in distinguishes a disabled account from wrong credentials.
        Assert.Contains("Account Disabled", page);
        Assert.DoesNotContain("Invalid Credentials", page);

        // An unknown UserId re-renders the edit page with a message under a success status, since
        // Read would fail the test on any other status.
        var missing = await Send(admin, "/Administration/EditUser?UserId=999999", ("FirstName", "X"), ("SelectedRole", "1"), ("Command", "Save"));
        Assert.Contains("User Not Found", missing);
        Assert.Contains("<h2>Edit User</h2>", missing);
    }

    [Fact]
    public async Task PracticeIsAddedEditedAndFoundThroughTheGridSearch()
    {
        var admin = await app.SignedIn();
        var name = AppFixture.Unique("Practice ");
        Assert.Contains("Practice added", await Send(admin, "/Administration/AddPractice",
            ("Practice", name), ("HasMenB", "true"), ("HasMenB", "false"), ("Active", "true"), ("Active", "false"), ("Command", "Save")));
        // Searching in upper case still finds the practice, so the grid search ignores case.
        var row = Assert.Single(await Grid(admin, "PopulatePracticeGridData", name.ToUpper()));
        Assert.Equal("Active", row.GetProperty("Status").GetString());
        var url = "/Administration/EditPractice?PracticeId=" + row.GetProperty("PracticeId").GetInt32();
        Assert.Contains($"value=\"{name}\"", await admin.Get(url));

        // Cancel returns to the Administration page and leaves the name unchanged, which the next
        // search confirms.
        await Send(admin, url, ("Practice", name + " cancelled"), ("HasMenB", "false"), ("Active", "false"), ("Command", "Cancel"));
        Assert.Equal("/Administration/Administration", admin.LastUrl.AbsolutePath);
        Assert.Equal(name, Assert.Single(await Grid(admin, "PopulatePracticeGridData", name)).GetProperty("Practice").GetString());

        Assert.Contains("Practice saved", await Send(admin, url, ("Practice", name + " renamed"), ("HasMenB", "false"), ("Active", "false"), ("Command", "Save")));
        row = Assert.Single(await Grid(admin, "PopulatePracticeGridData", name + " renamed"));
        Assert.Equal("Inactive", row.GetProperty("Status").GetString());
        // HasMenB false is stored as 0 and read back as a long.
        Assert.Equal(0L, app.Scalar("SELECT HasMenB FROM Practices WHERE Practice1 = @p0", name + " renamed"));

        var missing = await Send(admin, "/Administration/EditPractice?PracticeId=999999", ("Practice", "X"), ("Command", "Save"));
        Assert.Contains("Practice Not Found", missing);
        Assert.Contains("<h2>Edit Practice</h2>", missing);
    }

    [Fact]
    public async Task ProviderIsEdited()
    {
        var admin = await app.SignedIn();
        var practice = AppFixture.Unique("ProviderPractice ");
        var practiceId = app.Practice(practice);
        var last = AppFixture.Unique("Provider");
        // The provider is inserted directly with Active 0, and RETURNING supplies its id for the
        // edit URL.
        var providerId = app.Scalar("INSERT INTO Providers (PracticeId, FirstName, LastName, Title, AddressLine1, AddressLine2, City, StateId, Zip, Email, WorkPhone, Active, CreatedOn) " +
            "VALUES (@p0, 'Pat', @p1, 'MD', '1 Main St', '', 'Springfield', 1, 12345, 'pat@localhost', '555-555-0100', 0, '2026-01-01 00:00:00') RETURNING ProviderId", practiceId, last);
        var row = Assert.Single(await Grid(admin, "PopulateProviderGridData", last));
        Assert.Equal(practice, row.GetProperty("Practice").GetString());
        Assert.Equal("Inactive", row.GetProperty("Status").GetString());

        var url = "/Administration/EditProvider?ProviderId=" + providerId;
        var edit = await admin.Get(url);
        Assert.Contains("value=\"1 Main St\"", edit);
        // The practice drop-down preselects the provider's practice.
        Assert.Contains($"<option selected=\"selected\" value=\"{practiceId}\">", edit);
        // The array is reused below with only Title blanked, so both posts differ in that one
        // field.
        var fields = new[] { ("SelectedPractice", practiceId.ToString()), ("FirstName", "Pat"), ("LastName", last), ("Title", "DO"), ("AddressLine1", "2 Oak Ave"),
            ("AddressLine2", ""), ("City", "Shelbyville"), ("SelectedState", "3"), ("Zip", "02134"), ("WorkPhone", "555-555-0199"), ("Email", "pat2@localhost"),
            ("Active", "true"), ("Active", "false"), ("Command", "Save") };
        Assert.Contains("Provider saved", await Send(admin, url, fields));
        var saved = app.Rows("SELECT Title, AddressLine1, AddressLine2, City, StateId, Zip, WorkPhone, Email, Active FROM Providers WHERE ProviderId = @p0", providerId).Single();
        // SQLite integers come back as long, hence 3L for StateId and 1L for Active true.
        Assert.Equal(new object[] { "DO", "2 Oak Ave", "", "Shelbyville", 3L, "02134", "555-555-0199", "pat2@localhost", 1L }, saved);

        // A blank Title fails validation: the page is re-rendered with the posted state still
        // selected, and the stored Title stays DO.
        var noTitle = await Send(admin, url, fields.Select(f => f.Item1 == "Title" ? ("Title", "") : f).ToArray());
        Assert.Contains("alert-danger", noTitle);
        Assert.Contains("<h2>Edit Provider</h2>", noTitle);
        Assert.Contains("<option selected=\"selected\" value=\"3\">", noTitle);
        Assert.Equal("DO", app.Scalar("SELECT Title FROM Providers WHERE ProviderId = @p0", providerId));
    }

    [Fact]
    public async Task GridsSortAndPage()
    {
        var admin = await app.SignedIn();
        var page = await admin.Get("/Administration/Administration");
        // Checks that the page's script and links name each grid endpoint, each edit URL and
        // Bootgrid's sort parameters.
        foreach (var wiring in new[] { "PopulateUserGridData", "PopulatePracticeGridData", "PopulateProviderGridData", "EditUser?UserId=", "EditPractice?PracticeId=",
                     "EditProvider?ProviderId=", "href=\"/Administration/AddUser\"", "href=\"/Administration/AddPractice\"", "request.sortColumn", "request.sortDirection" })
            Assert.Contains(wiring, page);
        var prefix = AppFixture.Unique("Sorted ");
        // The practices are inserted out of order, so only the server's sort can put them in
        // order.
        foreach (var letter in new[] { "B", "C", "A" })
            app.Practice(prefix + letter);
        // Each name ends in its letter, so the last character identifies the row.
        string[] Names(JsonElement[] rows) => rows.Select(r => r.GetProperty("Practice").GetString()[^1..]).ToArray();

        // With two rows per page, descending order gives C, B on page 1 and A on page 2, and
        // ascending order gives A, B on page 1.
        Assert.Equal(new[] { "C", "B" }, Names(await Grid(admin, "PopulatePracticeGridData", prefix, "Name", "desc", current: 1, rowCount: 2)));
        Assert.Equal(new[] { "A" }, Names(await Grid(admin, "PopulatePracticeGridData", prefix, "Name", "desc", current: 2, rowCount: 2)));
        Assert.Equal(new[] { "A", "B" }, Names(await Grid(admin, "PopulatePracticeGridData", prefix, "Name", "asc", current: 1, rowCount: 2)));
        var total = await admin.Post("/Administration/PopulatePracticeGridData", new Dictionary<string, string> { ["current"] = "2", ["rowCount"] = "2", ["searchPhrase"] = prefix });
        // total counts all three matches, even though page 2 holds one row.
        Assert.Contains("\"total\":3", total);

        var name = AppFixture.Unique("sorting");
        // b is added before a, so the last-name sort, not insertion order, decides the result.
        await AddUser(admin, name + "b");
        await AddUser(admin, name + "a");
        var users = await Grid(admin, "PopulateUserGridData", name, "LastName", "asc");
        Assert.Equal(new[] { "Last" + name + "a", "Last" + name + "b" }, users.Select(u => u.GetProperty("LastName").GetString()));
    }

    [Fact]
    public async Task SurveyEmailArrivesAtTheSmtpServer()
    {
        var admin = await app.SignedIn();
        var to = AppFixture.Unique("doctor") + "@localhost";
        // Listening starts before the email form is posted, so the program's connection finds the
        // port open.
        var listener = new TcpListener(IPAddress.Loopback, 2525);
        listener.Start();
        try
        {
            // The accept runs in the background while the form is posted; its task is awaited
            // later with a 30 second limit.
            var received = ReceiveOneMail(listener);
            var page = await Send(admin, "/Administration/Administration", ("Email", to));
            Assert.Contains("Survey Email Sent", page);
            var mail = await received.WaitAsync(TimeSpan.FromSeconds(30));
            // The recipient appears in the RCPT TO command, and the message body carries the
            // survey link.
            Assert.Contains($"RCPT TO:<{to}>", mail);
            Assert.Contains("/Survey/GenerateAVPSSurvey", mail);
        }
        finally { listener.Stop(); }

        // An invalid address re-renders the Administration page, keeping the typed value and the
        // user grid.
        var bad = await Send(admin, "/Administration/Administration", ("Email", "not an address"));
        Assert.Contains("Error Setting Up Server Email Message", bad);
        Assert.Contains("value=\"not an address\"", bad);
        Assert.Contains("id=\"UserGrid\"", bad);
    }

    /// <summary>Enough of an SMTP server for one message: returns the commands and the message it was given.</summary>
    static async Task<string> ReceiveOneMail(TcpListener listener)
    {
        using var client = await listener.AcceptTcpClientAsync();
        using var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        // SMTP lines end in CRLF, and AutoFlush sends each reply at once.
        var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
        var mail = new StringBuilder();
        // The greeting goes first because the client waits for it before sending any command.
        await writer.WriteLineAsync("220 localhost");
        for (var line = await reader.ReadLineAsync(); line != null; line = await reader.ReadLineAsync())
        {
            mail.AppendLine(line);
            // After DATA, every line up to a lone dot is the message; the lines are recorded and
            // answered with 250.
            if (line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
            {
                await writer.WriteLineAsync("354 end with .");
                for (line = await reader.ReadLineAsync(); line != null && line != "."; line = await reader.ReadLineAsync()) mail.AppendLine(line);
                await writer.WriteLineAsync("250 queued");
            }
            else if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase)) { await writer.WriteLineAsync("221 bye"); break; }
            else await writer.WriteLineAsync("250 OK");
        }
        // The text is also returned if the client closes without sending QUIT.
        return mail.ToString();
    }

    [Fact]
    public async Task ReportsRefusesANonAdministratorAndShowsForTheAdmin()
    {
        var admin = await app.SignedIn();
        Assert.Contains("<h2>Reports</h2>", await admin.Get("/Report/Reports"));

        var name = AppFixture.Unique("reports");
        var (user, password) = await AddUser(admin, name);
        // The session signs in before the user is made inactive, so the check below happens on a
        // request made after sign-in.
        var session = await app.SignedIn(name, password);
        Assert.Contains("User saved", await MakeInactive(admin, user));

        var page = await session.Get("/Report/Reports");
        // The open session is redirected to the login page instead of seeing the reports page.
        Assert.Equal("/Authentication/Login", session.LastUrl.AbsolutePath);
        Assert.DoesNotContain("<h2>Reports</h2>", page);
    }
}
