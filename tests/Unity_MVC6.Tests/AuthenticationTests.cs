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
        await browser.Get("/Home/Home");
        Assert.Equal("/Authentication/Login", browser.LastUrl.AbsolutePath);
    }

    [Fact]
    public async Task UserInRoleDisabledGetsAccountDisabled()
    {
        var userId = Convert.ToInt64(app.Scalar("INSERT INTO Users (Username, FirstName, LastName, Email, Active) VALUES ('disabled1', 'D', 'User', 'd@localhost', 0) RETURNING UserId"));
        app.Scalar("INSERT INTO webpages_UsersInRoles (UserId, RoleId) SELECT @p0, RoleId FROM webpages_Roles WHERE RoleName = 'Disabled'", userId);

        var page = await app.NewBrowser().SignIn("disabled1", "whatever");
        Assert.Contains("Account Disabled", page);
        Assert.DoesNotContain("Invalid Credentials", page);
    }
}
