/*
 * Supplies the shared test host and the means to talk to it: AppFixture runs the program once for
 * the App collection, and each Browser acts as one visitor. Tests drive pages through Browser by
 * reading forms out of the returned HTML. They check results by querying, through Rows and Scalar,
 * the same SQLite file the host writes. Disposing the fixture kills the host's whole process tree.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Unity_MVC6.Tests;

/// <summary>Starts the real host (scripts/start.sh: nginx + fastcgi-mono-server4) on free loopback ports,
/// with a database folder of its own that the start fills from App_Data/Unity.sql.</summary>
public sealed class AppFixture : IDisposable
{
    /// <summary>
    /// SignedIn uses these by default, and it asserts Home appears, so the account must already
    /// exist in the database the start fills.
    /// </summary>
    public const string AdminName = "admin", AdminPassword = "UnityAdmin1";
    public string BaseUrl { get; }
    public string DataDirectory { get; }
    readonly Process host;

    public AppFixture()
    {
        var top = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(top, "scripts", "start.sh"))) top = Path.GetDirectoryName(top);
        // A fresh temp folder keeps this run's data and run files apart from any other run.
        var work = Directory.CreateTempSubdirectory("unity-tests-").FullName;
        DataDirectory = Path.Combine(work, "data");
        Directory.CreateDirectory(DataDirectory);
        // FreePort releases the port before returning, so the host binds it afterwards; a second
        // call picks the FastCGI port.
        var port = FreePort();
        BaseUrl = $"http://127.0.0.1:{port}";
        var start = new ProcessStartInfo("bash", Path.Combine(top, "scripts", "start.sh")) { RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["PORT"] = port.ToString();
        start.Environment["FCGI_PORT"] = FreePort().ToString();
        start.Environment["RUN_DIR"] = Path.Combine(work, "run");
        start.Environment["UNITY_DATA_DIRECTORY"] = DataDirectory;
        host = Process.Start(start);
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        // Polls the login page every half second, up to 121 tries. Connection errors surface from
        // .Result as AggregateException and are retried; on the last try the exception escapes,
        // and a non-OK answer throws.
        for (var tries = 0; ; tries++)
        {
            try { if (client.GetAsync(BaseUrl + "/Authentication/Login").Result.StatusCode == HttpStatusCode.OK) break; }
            catch (AggregateException) when (tries < 120) { }
            if (tries >= 120) throw new Exception("the program did not start");
            Thread.Sleep(500);
        }
    }

    static int FreePort()
    {
        // Port 0 lets the operating system pick a free port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public Browser NewBrowser() => new Browser(BaseUrl);

    /// <summary>
    /// Appends the first eight hex digits of a new Guid, so Unique("added") gives added followed by
    /// eight characters.
    /// </summary>
    public static string Unique(string name) => name + Guid.NewGuid().ToString("N")[..8];

    /// <summary>A practice inserted straight into the database, as set-up data.</summary>
    public long Practice(string name, bool hasMenB = true) => Convert.ToInt64(Scalar(
        "INSERT INTO Practices (Practice1, HasMenB, Active, CreatedOn) VALUES (@p0, @p1, 1, '2026-01-01 00:00:00') RETURNING PracticeId", name, hasMenB ? 1 : 0));

    public async Task<Browser> SignedIn(string user = AdminName, string password = AdminPassword)
    {
        var browser = NewBrowser();
        var page = await browser.SignIn(user, password);
        Assert.Contains("<h2>Home</h2>", page);
        return browser;
    }

    /// <summary>First column of the first row of a query on the program's database.</summary>
    public object Scalar(string sql, params object[] args) => Rows(sql, args).Select(r => r[0]).FirstOrDefault();

    public List<object[]> Rows(string sql, params object[] args)
    {
        using var connection = new SqliteConnection($"Data Source={Path.Combine(DataDirectory, "Unity.db")}");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        for (var i = 0; i < args.Length; i++) command.Parameters.AddWithValue("@p" + i, args[i]);
        using var reader = command.ExecuteReader();
        var rows = new List<object[]>();
        // GetValues fills one array per row, in column order.
        while (reader.Read()) { var row = new object[reader.FieldCount]; reader.GetValues(row); rows.Add(row); }
        return rows;
    }

    public void Dispose()
    {
        // Kills the host and its children, then waits up to ten seconds; an
        // InvalidOperationException from either call is ignored.
        try { host.Kill(entireProcessTree: true); host.WaitForExit(10000); } catch (InvalidOperationException) { }
    }
}

/// <summary>A person at a browser: cookies kept, redirects followed, forms posted with the page's anti-forgery token.</summary>
public sealed class Browser
{
    /// <summary>
    /// One client per Browser, so its cookie container holds that visitor's session.
    /// </summary>
    readonly HttpClient client;
    /// <summary>
    /// Set by Read to the final request URI, after any redirect was followed.
    /// </summary>
    public Uri LastUrl { get; private set; }

    public Browser(string baseUrl)
    {
        // HttpClientHandler follows redirects by default, and cookies persist in the container
        // between calls.
        client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(baseUrl), Timeout = TimeSpan.FromSeconds(60) };
    }

    public async Task<string> Get(string path) => await Read(await client.GetAsync(path));

    public async Task<string> Post(string path, IEnumerable<KeyValuePair<string, string>> fields) => await Read(await client.PostAsync(path, new FormUrlEncodedContent(fields)));

    /// <summary>Opens a page and posts its form to action with the page's anti-forgery token and the fields given.</summary>
    public async Task<string> Submit(string page, string action, params (string Name, string Value)[] fields)
    {
        // The page is fetched for a current token, which is appended after the given fields.
        var token = Token(await Get(page));
        return await Post(action, fields.Select(f => KeyValuePair.Create(f.Name, f.Value)).Append(KeyValuePair.Create("__RequestVerificationToken", token)));
    }

    /// <summary>Posts the page's form to its action with its hidden fields (token, ProviderId, HasMenB, unticked boxes) and the answers,
    /// each of which must be a field of the page.</summary>
    public async Task<string> Answer(string page, params (string Name, string Value)[] answers)
    {
        // Only the first form on the page is used.
        var action = Regex.Match(page, "<form action=\"([^\"]*)\"").Groups[1].Value;
        var fields = new Dictionary<string, string>();
        // Hidden inputs are copied first, and TryAdd keeps the first value of a repeated name, so
        // unticked boxes post their hidden false unless an answer overrides it.
        foreach (Match hidden in Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*>"))
            fields.TryAdd(Regex.Match(hidden.Value, "name=\"([^\"]*)\"").Groups[1].Value, WebUtility.HtmlDecode(Regex.Match(hidden.Value, "value=\"([^\"]*)\"").Groups[1].Value));
        foreach (var (name, value) in answers)
        {
            // Each answer must name a field on the page, so a field the page should not show, such
            // as a MenB one, fails the test.
            Assert.Contains($"name=\"{name}\"", page);
            // Later answers replace earlier ones, which lets tests append overrides to a base
            // array; the dictionary also means one value per name.
            fields[name] = value;
        }
        return await Post(action, fields);
    }

    public Task<string> SignIn(string user, string password) => Submit("/Authentication/Login", "/Authentication/Login", ("Username", user), ("Password", password));

    /// <summary>
    /// Expects the attribute order name, type, value as rendered, and gives an empty string when no
    /// token is found.
    /// </summary>
    public static string Token(string page) => Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;

    async Task<string> Read(HttpResponseMessage response)
    {
        LastUrl = response.RequestMessage.RequestUri;
        var body = await response.Content.ReadAsStringAsync();
        // Any non-success status fails the test and shows the response body.
        Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode} from {LastUrl}: {body}");
        return body;
    }
}

/// <summary>
/// Binds the App collection to one AppFixture, so every test class marked App shares one host and
/// database.
/// </summary>
[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<AppFixture> { }
