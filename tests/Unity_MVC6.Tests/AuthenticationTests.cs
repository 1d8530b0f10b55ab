/*
 * Drives sign-in and sign-out through a browser from the shared app fixture. It checks the path
 * each request ends on after redirects, and text from the page that comes back. A signed-in admin
 * reaches the home page, with links to administration, surveys and reports. Anonymous or failed
 * sign-ins land on the login page.
 */
using Xunit;

namespace Unity_MVC6.Tests;

[Collection("App")]
public class AuthenticationTests(AppFixture app)
{
    [Fact]
    public async Task SignInReachesHomeAndLogoutReturnsToLogin()
    {
        var browser = await app.SignedIn();
        Assert.EndsWith("/", browser.LastUrl.AbsolutePath);
        var home = await browser.Get("/Home/Home");
        Assert.Contains("href=\"/Administration/Administration\"", home);
        Assert.Contains("href=\"/Survey/Surveys\"", home);
        Assert.Contains("href=\"/Report/Reports\"", home);

        var login = await browser.Get("/Authentication/Logout");
        Assert.Equal("/Authentication/Login", browser.LastUrl.AbsolutePath);
        Assert.Contains("<h2>Login</h2>", login);
        // After logout the same browser no longer gets through, so asking for home ends on the
        // login page again.
        await browser.Get("/Home/Home");
        Assert.Equal("/Authentication/Login", browser.LastUrl.AbsolutePath);
    }

    [Fact]
    public async Task HomeWithoutSigningInRedirectsToLogin()
    {
        var browser = app.NewBrowser();
        var page = await browser.Get("/");
        Assert.Equal("/Authentication/Login", browser.LastUrl.AbsolutePath);
        Assert.Contains("<h2>Login</h2>", page);
    }

    [Fact]
    public async Task WrongPasswordShowsInvalidCredentials()
    {
        var browser = app.NewBrowser();
        var page = await browser.SignIn(AppFixture.AdminName, "not the password");
        Assert.Contains("Invalid Credentials", page);
        // A failed sign-in must leave the browser without a session, which this request to home
        // confirms by ending on login.
        await browser.Get("/Home/Home");
        Assert.Equal("/Authentication/Login", browser.LastUrl.AbsolutePath);
    }
}
