/*
 * Runs the survey workflow end to end for a practice and provider inserted just for the test. An
 * admin generates a survey code, then the patient or provider survey is answered through its
 * rendered forms. Saved answers are read back from the database with the fixture's SQL helpers.
 * NewCode is the common starting point, GridRow reads the JSON rows behind the Surveys grid, and
 * Message scrapes validation text from a re-rendered page. Names from AppFixture.Unique let each
 * test find its own rows apart from those written by other tests in the "App" collection.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Unity_MVC6.Tests;

[Collection("App")]
public class SurveyTests(AppFixture app)
{
    /// <summary>
    /// Inserts a provider straight into the table with first name 'First', StateId 1 and a fixed
    /// creation time, storing active as 1 or 0. RETURNING hands back the new id, which
    /// Convert.ToInt64 turns from the scalar's object into a long. LoadProviders' "Last, First"
    /// text depends on that fixed first name.
    /// </summary>
    long Provider(long practiceId, string lastName, bool active) => Convert.ToInt64(app.Scalar(
        "INSERT INTO Providers (PracticeId, FirstName, LastName, StateId, Zip, Active, CreatedOn) VALUES (@p0, 'First', @p1, 1, 12345, @p2, '2026-01-01 00:00:00') RETURNING ProviderId",
        practiceId, lastName, active ? 1 : 0));

    /// <summary>A signed-in admin who generated a code on the Surveys page for a new practice and provider.</summary>
    async Task<(Browser Browser, long CodeId, string Practice)> NewCode(bool hasMenB, int surveyAgeId)
    {
        var name = AppFixture.Unique("Practice");
        var practiceId = app.Practice(name, hasMenB);
        var providerId = Provider(practiceId, AppFixture.Unique("Provider"), true);
        var browser = await app.SignedIn();
        // The three selections are posted through the Surveys page's form to GenerateCode, and
        // success shows as "Code generated" on the returned page.
        var page = await browser.Submit("/Survey/Surveys", "/Survey/GenerateCode",
            ("SelectedPractice", practiceId.ToString()), ("SelectedProvider", providerId.ToString()), ("SelectedAge", surveyAgeId.ToString()));
        Assert.Contains("Code generated", page);
        // The provider was created just above, so its one SurveyCodes row is the code that was
        // generated.
        return (browser, Convert.ToInt64(app.Scalar("SELECT SurveyCodeId FROM SurveyCodes WHERE ProviderId = @p0", providerId)), name);
    }

    /// <summary>The validation message shown for a key ("" when the page has its place but no message, null when it has no place).</summary>
    static string Message(string page, string key) =>
        Regex.Match(page, $"data-valmsg-for=\"{key}\" data-valmsg-replace=\"true\">([^<]*)<") is { Success: true } m ? m.Groups[1].Value : null;

    /// <summary>
    /// Asks for page 1 with up to 1000 rows and an empty search, then picks the row with this
    /// SurveyCodeId. Single throws if the code is absent from that page or appears twice, so the
    /// test fails rather than reading the wrong row.
    /// </summary>
    static async Task<JsonElement> GridRow(Browser browser, long codeId)
    {
        var json = await browser.Post("/Survey/PopulateSurveyGridData", new Dictionary<string, string> { ["current"] = "1", ["rowCount"] = "1000", ["searchPhrase"] = "" });
        return JsonDocument.Parse(json).RootElement.GetProperty("rows").EnumerateArray().Single(r => r.GetProperty("SurveyCodeId").GetInt64() == codeId);
    }

    [Fact]
    public async Task GenerateCodeListsItInTheGridAndRefusesADuplicateUnusedCombination()
    {
        var (browser, codeId, practice) = await NewCode(false, 1);
        var surveys = await browser.Get("/Survey/Surveys");
        Assert.Contains($">{practice}</option>", surveys);
        // Age id 1 is offered in the age list as "11-12", the label the grid row shows below.
        Assert.Contains("<option value=\"1\">11-12</option>", surveys);

        var row = await GridRow(browser, codeId);
        Assert.Equal(practice, row.GetProperty("Practice").GetString());
        Assert.Equal(Convert.ToInt64(app.Scalar("SELECT SurveyCode1 FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId)), row.GetProperty("SurveyCode").GetInt64());
        Assert.Equal("11-12", row.GetProperty("SurveyAge").GetString());
        // Neither survey has been opened yet, so both statuses read N/A.
        Assert.Equal("N/A", row.GetProperty("PatientStatus").GetString());
        Assert.Equal("N/A", row.GetProperty("ProviderStatus").GetString());

        // NewCode returns only the code id, so the practice and provider are read back from the
        // code row; the scalar comes back as a long and is cast directly.
        var (practiceId, providerId) = ((long)app.Scalar("SELECT PracticeId FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId), (long)app.Scalar("SELECT ProviderId FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId));
        var again = await browser.Submit("/Survey/Surveys", "/Survey/GenerateCode", ("SelectedPractice", practiceId.ToString()), ("SelectedProvider", providerId.ToString()), ("SelectedAge", "1"));
        Assert.Contains("A code has already been generated with that combination of parameters.", again);
        // The refused request must not have added a second row for the provider.
        Assert.Equal(1L, app.Scalar("SELECT COUNT(*) FROM SurveyCodes WHERE ProviderId = @p0", providerId));
        // the other age is another combination
        Assert.Contains("Code generated", await browser.Submit("/Survey/Surveys", "/Survey/GenerateCode", ("SelectedPractice", practiceId.ToString()), ("SelectedProvider", providerId.ToString()), ("SelectedAge", "2")));
        // The second age makes a new code, giving the provider two rows.
        Assert.Equal(2L, app.Scalar("SELECT COUNT(*) FROM SurveyCodes WHERE ProviderId = @p0", providerId));
    }

    [Fact]
    public async Task LoadProvidersReturnsTheActiveProvidersOfThePracticeOnly()
    {
        var practiceId = app.Practice(AppFixture.Unique("Practice"), true);
        var active = AppFixture.Unique("Active");
        var activeId = Provider(practiceId, active, true);
        // An inactive provider of the same practice and an active provider of another practice are
        // both expected to be filtered out.
        Provider(practiceId, AppFixture.Unique("Inactive"), false);
        Provider(app.Practice(AppFixture.Unique("Other"), true), AppFixture.Unique("OtherPractice"), true);

        var browser = await app.SignedIn();
        var items = JsonDocument.Parse(await browser.Get($"/Survey/LoadProviders?PracticeId={practiceId}")).RootElement.EnumerateArray().ToList();
        // Assert.Single fails if either filtered provider leaks into the list.
        var item = Assert.Single(items);
        Assert.Equal(activeId.ToString(), item.GetProperty("Value").GetString());
        Assert.Equal(active + ", First", item.GetProperty("Text").GetString());
    }

    [Fact]
    public async Task ParentSurveyAnsweredToThankYouSavesItAndCompletesTheCode()
    {
        // Age id 2 with a practice that has no MenB.
        var (browser, codeId, _) = await NewCode(false, 2);
        var demographics = await browser.Get($"/Survey/GeneratePatientSurvey?SurveyCodeId={codeId}");
        // Opening the patient survey redirects to the demographics page and marks the code as
        // patient-started.
        Assert.Equal("/Survey/DualDemographics", browser.LastUrl.AbsolutePath);
        Assert.Contains("<h2>Demographics</h2>", demographics);
        Assert.Equal(1L, app.Scalar("SELECT PatientStarted FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId));

        var parent = await browser.Answer(demographics,
            ("SelectedParentGender", "2"), ("ParentAge", "41"), ("ParentWhite", "true"), ("ParentOther", "true"), ("ParentOtherExplanation", "Mixed"),
            ("SelectedChildGender", "1"), ("ChildAge", "16"), ("ChildAsian", "true"));
        Assert.Contains("<h2>Parent Survey</h2>", parent);
        Assert.Contains("name=\"MenBRecommended\"", parent); // the "16" age asks about MenB

        // two shots recommended: the order of the others is left empty
        (string, string)[] answers = [("TdapRecommended", "true"), ("MenBRecommended", "true"), ("TdapOrder", "1"), ("MenACWYOrder", ""), ("MenBOrder", "2"), ("HPVOrder", ""),
            ("ShotRecommendation", "b"), ("ShotImpression", "a"), ("AllShotsRecommended", "Y"), ("AskProviderQuestions", "N"),
            ("TdapReceived", "true"), ("MenBNotReceivedReason", "e"), ("EverDelayed", "N"), ("CanDiscuss", "Y")];
        var done = await browser.Answer(parent, answers);
        Assert.Contains("<h2>Thank You</h2>", done);
        // the page sent again (back in the browser) is refused: the survey is completed
        Assert.Contains("This survey is not open.", await browser.Answer(parent, answers));
        Assert.Equal(1L, app.Scalar("SELECT COUNT(*) FROM DualParentSurveys WHERE SurveyCodeId = @p0", codeId));

        // Each row comes back as an object array with integers as longs, so the expected values
        // are written as longs.
        Assert.Equal(new object[] { 2L, 41L, 1L, 16L }, app.Rows("SELECT ParentGenderId, ParentAge, ChildGenderId, ChildAge FROM DualDemographics WHERE SurveyCodeId = @p0", codeId).Single());
        // Races are joined as "id:explanation". The test expects the White and Other boxes as ids
        // 5 and 7, with only Other carrying its explanation and an empty string where there is
        // none.
        Assert.Equal(new[] { "5:", "7:Mixed" }, app.Rows("SELECT RaceId || ':' || IFNULL(OtherExplanation, '') FROM DualParentRaces WHERE SurveyCodeId = @p0 ORDER BY RaceId", codeId).Select(r => (string)r[0]));
        // The child's Asian box is expected as race id 3.
        Assert.Equal(3L, app.Scalar("SELECT RaceId FROM DualChildRaces WHERE SurveyCodeId = @p0", codeId));
        // HPVRecommended was not posted and is stored as 0, while MenACWYOrder, posted empty, is
        // stored as NULL. The form field AllShotsRecommended lands in the AllShotsRecommendation
        // column.
        Assert.Equal(new object[] { 2L, 1L, 1L, 0L, 1L, DBNull.Value, 2L, 1L, "e", "b", "a", "Y", "N", "N", "Y" }, app.Rows(
            "SELECT SurveyAgeId, TdapRecommended, MenBRecommended, HPVRecommended, TdapOrder, MenACWYOrder, MenBOrder, TdapReceived, MenBNotReceivedReason, " +
            "ShotRecommendation, ShotImpression, AllShotsRecommendation, AskProviderQuestions, EverDelayed, CanDiscuss FROM DualParentSurveys WHERE SurveyCodeId = @p0", codeId).Single());
        // Saving the parent survey also flags the code as patient-completed.
        Assert.Equal(1L, app.Scalar("SELECT PatientCompleted FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId));

        // the staff user was signed out for the person on site; signed in again, the grid shows it done and the code can't be reopened
        await browser.Get("/Survey/Surveys");
        Assert.Equal("/Authentication/Login", browser.LastUrl.AbsolutePath);
        browser = await app.SignedIn();
        Assert.Equal("Completed", (await GridRow(browser, codeId)).GetProperty("PatientStatus").GetString());
        // Asking for the patient survey of a completed code is refused with a message instead of a
        // redirect to demographics.
        Assert.Contains("This survey has already been completed.", await browser.Get($"/Survey/GeneratePatientSurvey?SurveyCodeId={codeId}"));
    }

    [Fact]
    public async Task ProviderSurveyAnsweredToThankYouSavesItAndCompletesTheCode()
    {
        // This practice has MenB, so the provider survey shows MenB questions for age id 2.
        var (browser, codeId, _) = await NewCode(true, 2);
        var survey = await browser.Get($"/Survey/GenerateProviderSurvey?SurveyCodeId={codeId}");
        Assert.Equal("/Survey/DualProvider", browser.LastUrl.AbsolutePath);
        Assert.Contains("<h2>Provider Survey</h2>", survey);
        Assert.Contains("name=\"MenBRecommended\"", survey); // the practice has MenB
        // Opening the provider survey marks the code as provider-started.
        Assert.Equal(1L, app.Scalar("SELECT ProviderStarted FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId));

        (string, string)[] answers = [("TdapRecommended", "true"), ("MenBRecommended", "true"), ("HPVRecommended", "true"), ("HPVDose", "2"), ("BelieveConsent", "Y"),
            ("TdapOrder", "2"), ("MenACWYOrder", ""), ("MenBOrder", "3"), ("HPVOrder", "1"), ("BundlesRecommended", "N"), ("AllShotsRecommended", "Y"),
            ("AskProviderQuestions", "Y"), ("QuestionEffectiveness", "d"), ("TdapReceived", "true"), ("HPVReceived", "true"),
            ("MenBNotReceivedReason", "c"), ("MenBWorriedAboutSafetyReason", "Fainting")];
        // the hesitation forgotten: the page comes back, still with the practice's MenB questions
        var again = await browser.Answer(survey, answers);
        Assert.Equal("Required", Message(again, "OverallHesitation"));
        Assert.Contains("name=\"MenBRecommended\"", again);
        (string, string)[] completed = [.. answers, ("OverallHesitation", "b")];
        var done = await browser.Answer(again, completed);
        Assert.Contains("<h2>Thank You</h2>", done);
        // Posting the same page again after completion is refused just as for the parent survey.
        Assert.Contains("This survey is not open.", await browser.Answer(again, completed));

        // Checkboxes that were not posted are stored as 0, so MenACWYRecommended and MenBReceived
        // read 0 even though a MenB reason was given. The HPVDose field is stored in
        // HPVRecommendedDose.
        Assert.Equal(new object[] { 1L, 0L, 1L, 1L, 2L, "Y", 2L, DBNull.Value, 3L, 1L, "N", "Y", "Y", "d", 1L, 0L, "c", "Fainting", "b" }, app.Rows(
            "SELECT TdapRecommended, MenACWYRecommended, MenBRecommended, HPVRecommended, HPVRecommendedDose, BelieveConsent, TdapOrder, MenACWYOrder, MenBOrder, HPVOrder, " +
            "BundlesRecommendation, AllShotsRecommendation, AskProviderQuestions, QuestionEffectiveness, HPVReceived, MenBReceived, MenBNotReceivedReason, " +
            "MenBWorriedAboutSafetyReason, OverallHesitation FROM DualProviderSurveys WHERE SurveyCodeId = @p0", codeId).Single());
        Assert.Equal(1L, app.Scalar("SELECT ProviderCompleted FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId));

        browser = await app.SignedIn();
        var row = await GridRow(browser, codeId);
        Assert.Equal("Completed", row.GetProperty("ProviderStatus").GetString());
        // Only the provider side was answered, so the patient status is still N/A.
        Assert.Equal("N/A", row.GetProperty("PatientStatus").GetString());
    }

    [Fact]
    public async Task MissingOrWrongAnswersReRenderThePageWithTheirMessagesAndSaveNothing()
    {
        // Age id 1 with a practice without MenB.
        var (browser, codeId, _) = await NewCode(false, 1);

        // demographics: no race, no age
        var demographics = await browser.Get($"/Survey/GeneratePatientSurvey?SurveyCodeId={codeId}");
        // ChildOther is ticked without its explanation, and no parent race or parent age is given.
        var page = await browser.Answer(demographics, ("SelectedParentGender", "1"), ("ParentAge", ""), ("SelectedChildGender", "1"), ("ChildAge", "12"), ("ChildOther", "true"));
        Assert.Contains("<h2>Demographics</h2>", page);
        Assert.Equal("Required", Message(page, "ParentRaceValidation"));
        Assert.Equal("Required", Message(page, "ParentAge"));
        Assert.Equal("Required", Message(page, "ChildOtherExplanation"));
        // The child does have a race (Other), so its race message place is present but empty.
        Assert.Equal("", Message(page, "ChildRaceValidation"));
        // A refused page writes nothing, not even the demographics row or the races.
        Assert.Equal(0L, app.Scalar("SELECT COUNT(*) FROM DualDemographics WHERE SurveyCodeId = @p0", codeId));
        Assert.Equal(0L, app.Scalar("SELECT COUNT(*) FROM DualChildRaces WHERE SurveyCodeId = @p0", codeId));

        // Posting the corrected answers from the re-rendered page moves on to the parent survey.
        var parent = await browser.Answer(page, ("SelectedParentGender", "1"), ("ParentAge", "40"), ("ParentAsian", "true"), ("SelectedChildGender", "1"), ("ChildAge", "12"), ("ChildAsian", "true"));
        Assert.Contains("<h2>Parent Survey</h2>", parent);
        Assert.DoesNotContain("MenBRecommended", parent); // no MenB for 11-12

        // parent, one shot recommended and not received
        page = await browser.Answer(parent, ("HPVRecommended", "true"), ("AllShotsRecommended", "Y"), ("AskProviderQuestions", "Y"));
        Assert.Contains("<h2>Parent Survey</h2>", page);
        foreach (var key in new[] { "QuestionEffectiveness", "HPVNotReceivedReason", "EverDelayed", "CanDiscuss" }) Assert.Equal("Required", Message(page, key));
        Assert.Equal("", Message(page, "ShotRecommendation")); // asked only when two or more are recommended

        // parent, two shots recommended: orders missing, then the same order twice
        page = await browser.Answer(page, ("TdapRecommended", "true"), ("HPVRecommended", "true"), ("TdapReceived", "true"), ("HPVReceived", "true"));
        // Recommending two shots makes both orders and the follow-up questions required.
        foreach (var key in new[] { "TdapOrder", "HPVOrder", "ShotRecommendation", "ShotImpression", "AllShotsRecommended", "AskProviderQuestions" }) Assert.Equal("Required", Message(page, key));
        page = await browser.Answer(page, ("TdapRecommended", "true"), ("HPVRecommended", "true"), ("TdapOrder", "1"), ("HPVOrder", "1"),
            ("ShotRecommendation", "a"), ("ShotImpression", "b"), ("AllShotsRecommended", "Y"), ("AskProviderQuestions", "N"), ("TdapReceived", "true"), ("HPVReceived", "true"));
        // Two shots given the same order 1 are reported as an invalid order.
        Assert.Equal("Invalid", Message(page, "ShotOrder"));
        // None of the refused parent pages saved a survey or completed the code.
        Assert.Equal(0L, app.Scalar("SELECT COUNT(*) FROM DualParentSurveys WHERE SurveyCodeId = @p0", codeId));
        Assert.Equal(0L, app.Scalar("SELECT PatientCompleted FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId));

        // provider: the reasons a provider gives for "did not recommend" (b) and "worried about safety" (c)
        browser = await app.SignedIn();
        var provider = await browser.Get($"/Survey/GenerateProviderSurvey?SurveyCodeId={codeId}");
        Assert.DoesNotContain("MenBRecommended", provider); // the practice has no MenB
        // A reason of 101 characters is over the length limit, and the "worried about safety"
        // answer for MenACWY is given without its reason.
        page = await browser.Answer(provider, ("TdapRecommended", "true"), ("MenACWYRecommended", "true"), ("TdapOrder", "1"), ("MenACWYOrder", "2"),
            ("TdapNotReceivedReason", "b"), ("TdapVaccineNotRecommendedReason", new string('x', 101)), ("MenACWYNotReceivedReason", "c"));
        Assert.Contains("<h2>Provider Survey</h2>", page);
        Assert.Equal("Must be less than 100 characters", Message(page, "TdapVaccineNotRecommendedReason"));
        foreach (var key in new[] { "MenACWYWorriedAboutSafetyReason", "BelieveConsent", "BundlesRecommended", "AllShotsRecommended", "AskProviderQuestions", "OverallHesitation" })
            Assert.Equal("Required", Message(page, key));
        Assert.Equal("", Message(page, "HPVDose")); // no dose posted for a shot not recommended
        // The refused provider page saved nothing and left the code open.
        Assert.Equal(0L, app.Scalar("SELECT COUNT(*) FROM DualProviderSurveys WHERE SurveyCodeId = @p0", codeId));
        Assert.Equal(0L, app.Scalar("SELECT ProviderCompleted FROM SurveyCodes WHERE SurveyCodeId = @p0", codeId));
    }
}
