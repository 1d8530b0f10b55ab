/*
 * Drives the anonymous AVPS survey through a Browser that is not signed in, then checks the
 * program's SQLite database and the admin provider grid. Start adds a practice, posts the contact
 * page and reads back the new ProviderId. Walk then answers the demographics, age goals,
 * discussion and two well visit pages in order, and each page's form posts to the next page. The
 * answer builders produce field names and values, and AssertSaved and SavedPairs turn those same
 * arrays into SQL, so saved rows are compared one to one with what was posted. All test classes
 * share the App fixture, so each test finds only its own rows through a distinct last name.
 */
using System.Text.Json;
using Xunit;

namespace Unity_MVC6.Tests;

/// <summary>The anonymous AVPS survey, from GenerateAVPSSurvey to ThankYou, answered page by page as a provider would.</summary>
[Collection("App")]
public class AVPSSurveyTests(AppFixture app)
{
    /// <summary>
    /// Order matters: Pairs uses a member's position plus one as its employee type id, so the
    /// position must match the id the program stores.
    /// </summary>
    static readonly string[] StaffNames = ["Receptionist", "MedicalAssistant", "Nurse"];          // AVPSEmployeeTypeId 1, 2, 3
    /// <summary>
    /// Pairs numbers these by position from 1, and Staff pairs each one with every staff name to
    /// build the VaccComm_Member_Interaction box names.
    /// </summary>
    static readonly string[] Interactions = ["Provides", "Discusses", "Answers", "Recommends"];   // AVPSInteractionTypeId 1 to 4

    /// <summary>
    /// Both Asian and Other are ticked, and the first test expects them saved as ProviderRaces rows
    /// 3 and 7, with only the second carrying Mixed.
    /// </summary>
    static readonly (string, string)[] Demographics =
        [("SelectedGender", "2"), ("Age", "45"), ("PracticeYears", "15"), ("ClinicYears", "7"), ("Asian", "true"), ("Other", "true"), ("OtherExplanation", "Mixed")];

    /// <summary>
    /// The last name also identifies the provider in Start and GridStatus; the contact-page test
    /// passes an empty one to get the Required message.
    /// </summary>
    static (string, string)[] ContactInfo(long practiceId, string lastName) =>
        [("SelectedPractice", practiceId.ToString()), ("FirstName", "Pat"), ("LastName", lastName), ("Title", "MD"), ("AddressLine1", "1 Main St"),
         ("AddressLine2", ""), ("City", "Springfield"), ("SelectedState", "5"), ("Zip", "02134"), ("WorkPhone", "555-0100"), ("Email", "pat@example.com")];

    /// <summary>
    /// MenB is appended last and only when menB is true, so answers name MenB fields exactly where
    /// the page is expected to show them.
    /// </summary>
    static string[] Vaccines(bool menB, params string[] vaccines) => menB ? [.. vaccines, "MenB"] : vaccines;

    /// <summary>prefix_vaccine answers, each a different value of low .. low+count-1.</summary>
    static (string, string)[] Grid(string[] prefixes, string[] vaccines, int low, int count) =>
        prefixes.SelectMany((p, i) => vaccines.Select((v, j) => (p + "_" + v, (low + (i * vaccines.Length + j) % count).ToString()))).ToArray();

    /// <summary>
    /// Values run 9 to 18. With MenB there are six vaccines, so FAgeGoal_Tdap is index 6 and gets 9
    /// + 6 % 10 = 15; without MenB it is index 5 and gets 14.
    /// </summary>
    static (string, string)[] AgeGoals(bool menB) => Grid(["MAgeGoal", "FAgeGoal"], Vaccines(menB, "Tdap", "HPVInit", "HPVComp", "ACWY", "ACWYBoost"), 9, 10);

    /// <summary>
    /// Values cycle 1 to 5. With MenB, MRec_Tdap is index 5 of five vaccines, so it gets 1 + 5 % 5
    /// = 1.
    /// </summary>
    static (string, string)[] Discussion(bool menB) => Grid(["MDisc", "MRec", "FDisc", "FRec"], Vaccines(menB, "Tdap", "HPV", "ACWY", "ACWYBoost"), 1, 5);

    /// <summary>
    /// This is static because the 11-12 page has no MenB fields; AssertSaved strips Selected, so
    /// SelectedVaccRecTimeId is checked against the VaccRecTimeId column.
    /// </summary>
    static readonly (string, string)[] WellVisit11 =
        [.. Grid(["RecomConf", "AddrQues", "FirstVisitRec"], ["Tdap", "HPV", "ACWY"], 1, 5), ("VaccTimePct", "30"), ("SelectedVaccRecTimeId", "2"),
         ("SelectedRecomConf_GenderDiffId", "3"), ("SelectedAddrQues_GenderDiffId", "1"), ("SelectedFirstVisitRec_GenderLikeId", "2")];

    /// <summary>
    /// The MenB count is spliced in only when menB is true, and its value 1 lies inside the 0 to 5
    /// range that the last test probes; the grid values here run 2 to 5.
    /// </summary>
    static (string, string)[] WellVisit16(bool menB) =>
        [.. Grid(["RecomConf", "AddrQues", "FirstVisitRec"], Vaccines(menB, "ACWY"), 2, 4), ("ACWYBoostRecCt", "3"), .. menB ? [("MenBRecCt", "1")] : Array.Empty<(string, string)>(),
         ("VaccTimePct", "40"), ("SelectedVaccRecTimeId", "3"), ("SelectedRecomConf_GenderDiffId", "1"), ("SelectedAddrQues_GenderDiffId", "2"), ("SelectedFirstVisitRec_GenderLikeId", "3")];

    /// <summary>Ticks the staff members given and every interaction box of all three.</summary>
    static (string, string)[] Staff(params string[] members) =>
        [.. members.Select(m => ("VaccComm_" + m, "true")), .. from m in StaffNames from a in Interactions select ($"VaccComm_{m}_{a}", "true")];

    /// <summary>
    /// Builds expected pairs as type-interaction strings, so Nurse gives 3-1 to 3-4. Staff ticks
    /// every interaction of all three members, yet only the named members' pairs are expected to be
    /// saved. The order matches SavedPairs only when members are passed in StaffNames order.
    /// </summary>
    static string[] Pairs(params string[] members) =>
        members.SelectMany(m => Interactions.Select((_, i) => $"{Array.IndexOf(StaffNames, m) + 1}-{i + 1}")).ToArray();

    /// <summary>
    /// The message is inserted into the pattern unescaped, so it is read as a regular expression
    /// and may match text inside the span after other text.
    /// </summary>
    static void AssertMessage(string page, string field, string message) =>
        Assert.Matches($"data-valmsg-for=\"{field}\" data-valmsg-replace=\"true\">[^<]*{message}</span>", page);

    /// <summary>Opens the emailed link without signing in and sends the contact page; returns the demographics page and the new provider.</summary>
    async Task<(Browser Browser, string Page, long ProviderId)> Start(string lastName, bool hasMenB)
    {
        // Each test gets its own practice, and hasMenB decides whether MenB questions appear on
        // the later pages.
        var practiceId = app.Practice(lastName + " Practice", hasMenB);
        var browser = app.NewBrowser();
        // No sign-in cookie is set, so this also checks that the survey opens anonymously.
        var page = await browser.Get("/Survey/GenerateAVPSSurvey");
        Assert.Contains("<h2>Provider Contact Information</h2>", page);
        page = await browser.Answer(page, ContactInfo(practiceId, lastName));
        Assert.Contains("<h2>About You</h2>", page);
        // The provider row exists as soon as the contact page is accepted; its id is read from the
        // database and then checked against the page's hidden field.
        var providerId = Convert.ToInt64(app.Scalar("SELECT ProviderId FROM Providers WHERE LastName = @p0", lastName));
        Assert.Contains($"name=\"ProviderId\" type=\"hidden\" value=\"{providerId}\"", page);
        // A bool formats as True or False, which is the text this check and the later HasMenB
        // check compare against.
        Assert.Contains($"name=\"HasMenB\" type=\"hidden\" value=\"{hasMenB}\"", page);
        return (browser, page, providerId);
    }

    /// <summary>Answers the pages from demographics to the 16 year old visit; returns every page shown.</summary>
    static async Task<List<string>> Walk(Browser browser, string page, bool menB, string[] staff11, string[] staff16)
    {
        // The starting demographics page is kept in the list so callers can scan every page, as
        // the MenB-free test does.
        var pages = new List<string> { page };
        pages.Add(page = await browser.Answer(page, Demographics));
        Assert.Contains("<h2>Age Goals</h2>", page);
        pages.Add(page = await browser.Answer(page, AgeGoals(menB)));
        Assert.Contains("<h2>Discussing Vaccines</h2>", page);
        pages.Add(page = await browser.Answer(page, Discussion(menB)));
        Assert.Contains("<h2>The 11-12 Year Old Well Visit</h2>", page);
        // The staff boxes go with the well visit answers; Answer asserts each name is on the page,
        // so staff names must match the page's checkbox names.
        pages.Add(page = await browser.Answer(page, [.. WellVisit11, .. Staff(staff11)]));
        Assert.Contains("<h2>The 16 Year Old Well Visit</h2>", page);
        // The last page is not checked here; callers look for Thank You in it.
        pages.Add(await browser.Answer(page, [.. WellVisit16(menB), .. Staff(staff16)]));
        return pages;
    }

    async Task<string> GridStatus(string lastName)
    {
        // Signs in as the admin on every call, and relies on the last name matching exactly one
        // provider in the shared database.
        var admin = await app.SignedIn();
        var json = await admin.Post("/Administration/PopulateProviderGridData", new Dictionary<string, string> { ["current"] = "1", ["rowCount"] = "10", ["searchPhrase"] = lastName });
        var rows = JsonDocument.Parse(json).RootElement.GetProperty("rows");
        Assert.Equal(1, rows.GetArrayLength());
        Assert.Equal(lastName, rows[0].GetProperty("LastName").GetString());
        return rows[0].GetProperty("Status").GetString();
    }

    /// <summary>The answers are the table's one row of the provider: names are its columns, less a leading "Selected"; staff boxes are left out.</summary>
    void AssertSaved(string table, long providerId, (string Name, string Value)[] answers)
    {
        // Staff boxes are saved to the interaction tables, not this one, so they are dropped
        // before the column list is built.
        var saved = answers.Where(a => !a.Name.StartsWith("VaccComm")).ToArray();
        // Column names come straight from the answer names, so each name must be a real column
        // once Selected is removed; only the provider id is bound as a parameter.
        var rows = app.Rows($"SELECT {string.Join(", ", saved.Select(a => a.Name.Replace("Selected", "")))} FROM {table} WHERE ProviderId = @p0", providerId);
        Assert.Single(rows);
        // Values are compared as strings in column order, so a stored integer 15 matches the
        // posted "15".
        Assert.Equal(saved.Select(a => a.Value), rows[0].Select(v => Convert.ToString(v)));
    }

    /// <summary>
    /// SQLite's || builds text such as 2-3 for each row; ORDER BY 1 sorts those strings, which
    /// matches numeric order while every id is one digit.
    /// </summary>
    string[] SavedPairs(string table, long providerId) =>
        app.Rows($"SELECT AVPSEmployeeTypeId || '-' || AVPSInteractionTypeId FROM {table} WHERE ProviderId = @p0 ORDER BY 1", providerId).Select(r => (string)r[0]).ToArray();

    [Fact]
    public async Task SurveyOfMenBPracticeReachesThankYouSavesTheAnswersAndActivatesTheProvider()
    {
        var (browser, page, providerId) = await Start("AvpsMenB", true);
        // Before the last page the provider is stored with Active 0 and the grid shows it as
        // Inactive.
        Assert.Equal("0", Convert.ToString(app.Scalar("SELECT Active FROM Providers WHERE ProviderId = @p0", providerId)));
        Assert.Equal("Inactive", await GridStatus("AvpsMenB"));

        // All three staff are ticked at 11-12 but only two at 16, so the two interaction tables
        // must hold different pairs.
        var pages = await Walk(browser, page, true, StaffNames, ["Receptionist", "Nurse"]);
        Assert.Contains("<h2>Thank You</h2>", pages[^1]);
        // LastUrl is the final request after any redirect HttpClient followed, so this is where
        // the last post ended up.
        Assert.Equal("/Survey/CompleteAVPSSurvey", browser.LastUrl.AbsolutePath);
        // Finishing the survey is what turns the provider Active in the grid.
        Assert.Equal("Active", await GridStatus("AvpsMenB"));

        // The contact answers, plus the practice name through the join, are checked in one
        // concatenated row.
        Assert.Equal(new[] { "Pat|MD|1 Main St|Springfield|5|02134|555-0100|pat@example.com|AvpsMenB Practice" },
            app.Rows("SELECT FirstName || '|' || Title || '|' || AddressLine1 || '|' || City || '|' || StateId || '|' || Zip || '|' || WorkPhone || '|' || Email || '|' || Practice1 FROM Providers JOIN Practices USING (PracticeId) WHERE ProviderId = @p0", providerId).Select(r => (string)r[0]));
        Assert.Equal(new[] { "2|45|15|7" }, app.Rows("SELECT GenderId || '|' || Age || '|' || PracticeYears || '|' || ClinicYears FROM AVPSDemographics WHERE ProviderId = @p0", providerId).Select(r => (string)r[0]));
        // Two ticked race boxes give two rows; only the Other row keeps an explanation, and IFNULL
        // turns the null in the other row into an empty string.
        Assert.Equal(new[] { "3|", "7|Mixed" }, app.Rows("SELECT RaceId || '|' || IFNULL(OtherExplanation, '') FROM ProviderRaces WHERE ProviderId = @p0 ORDER BY RaceId", providerId).Select(r => (string)r[0]));
        AssertSaved("AVPSAgeGoals", providerId, AgeGoals(true));
        AssertSaved("AVPSDiscussions", providerId, Discussion(true));
        AssertSaved("AVPS11To12WellVisit", providerId, WellVisit11);
        AssertSaved("AVPS16WellVisit", providerId, WellVisit16(true));
        Assert.Equal(Pairs(StaffNames), SavedPairs("AVPS11To12EmployeeInteraction", providerId));
        Assert.Equal(Pairs("Receptionist", "Nurse"), SavedPairs("AVPS16EmployeeInteraction", providerId));
    }

    [Fact]
    public async Task SurveyOfPracticeWithoutMenBAsksAndSavesNoMenBAnswers()
    {
        var (browser, page, providerId) = await Start("AvpsPlain", false);
        // The staff sets are the reverse of the first test: one member at 11-12 and all three at
        // 16.
        var pages = await Walk(browser, page, false, ["MedicalAssistant"], StaffNames);
        Assert.Contains("<h2>Thank You</h2>", pages[^1]);
        // No page, including the first demographics page, may render a MenB field or the MenB
        // count.
        Assert.All(pages, p => { Assert.DoesNotContain("_MenB", p); Assert.DoesNotContain("MenBRecCt", p); });
        Assert.Equal("Active", await GridStatus("AvpsPlain"));

        AssertSaved("AVPSAgeGoals", providerId, AgeGoals(false));
        AssertSaved("AVPSDiscussions", providerId, Discussion(false));
        AssertSaved("AVPS16WellVisit", providerId, WellVisit16(false));
        // Single requires the joined row to exist, and every MenB column in it must be NULL, which
        // the reader returns as DBNull.
        Assert.All(app.Rows("SELECT MAgeGoal_MenB, FAgeGoal_MenB, MDisc_MenB, MRec_MenB, FDisc_MenB, FRec_MenB, MenBRecCt, RecomConf_MenB, AddrQues_MenB, FirstVisitRec_MenB " +
            "FROM AVPSAgeGoals JOIN AVPSDiscussions USING (ProviderId) JOIN AVPS16WellVisit USING (ProviderId) WHERE ProviderId = @p0", providerId).Single(), v => Assert.IsType<DBNull>(v));
        Assert.Equal(Pairs("MedicalAssistant"), SavedPairs("AVPS11To12EmployeeInteraction", providerId));
        Assert.Equal(Pairs(StaffNames), SavedPairs("AVPS16EmployeeInteraction", providerId));
    }

    [Fact]
    public async Task ContactPageWithMissingAnswerShowsAlertAndRequiredAndCreatesNoProvider()
    {
        var practiceId = app.Practice("AvpsNoName Practice", true);
        var browser = app.NewBrowser();
        // Answer applies fields in order, so the later City entry replaces Springfield with a
        // marker that the count below searches for.
        var page = await browser.Answer(await browser.Get("/Survey/GenerateAVPSSurvey"), [.. ContactInfo(practiceId, ""), ("City", "AvpsNoName")]);
        Assert.Contains("<h2>Provider Contact Information</h2>", page);
        Assert.Contains("alert-danger", page);
        AssertMessage(page, "LastName", "Required");
        // The re-rendered page still fills the state drop-down, checked through one known option.
        Assert.Contains(">California</option>", page);
        Assert.Equal(0L, app.Scalar("SELECT COUNT(*) FROM Providers WHERE City = 'AvpsNoName'"));
    }

    [Fact]
    public async Task MissingAnswersReRenderTheirPageWithRequiredAndSaveNothing()
    {
        var (browser, page, providerId) = await Start("AvpsMissing", true);
        // A local helper that counts this provider's rows in one table.
        long Count(string table) => (long)app.Scalar($"SELECT COUNT(*) FROM {table} WHERE ProviderId = @p0", providerId);

        // The appended false values override the two ticks in Demographics, leaving no race, which
        // is reported on RaceValidation.
        page = await browser.Answer(page, [.. Demographics, ("Asian", "false"), ("Other", "false")]);
        Assert.Contains("<h2>About You</h2>", page);
        AssertMessage(page, "RaceValidation", "Required");
        // Other stays ticked while its explanation is blank.
        page = await browser.Answer(page, [.. Demographics, ("OtherExplanation", "")]);
        AssertMessage(page, "OtherExplanation", "Required");
        // Neither failed post may write demographics or races.
        Assert.Equal(0L, Count("AVPSDemographics") + Count("ProviderRaces"));
        // The complete answers move on to Age Goals, which the next post relies on without
        // asserting.
        page = await browser.Answer(page, Demographics);

        page = await browser.Answer(page, [.. AgeGoals(true), ("MAgeGoal_MenB", ""), ("FAgeGoal_Tdap", "")]);
        Assert.Contains("<h2>Age Goals</h2>", page);
        AssertMessage(page, "MAgeGoal_MenB", "Required");
        AssertMessage(page, "FAgeGoal_Tdap", "Required");
        // The re-rendered page must still carry HasMenB as True, so the retry posts it again and
        // the MenB fields stay.
        Assert.Contains("name=\"HasMenB\" type=\"hidden\" value=\"True\"", page);
        Assert.Equal(0L, Count("AVPSAgeGoals"));
        page = await browser.Answer(page, AgeGoals(true));

        page = await browser.Answer(page, [.. Discussion(true), ("MDisc_MenB", ""), ("FRec_MenB", "")]);
        Assert.Contains("<h2>Discussing Vaccines</h2>", page);
        AssertMessage(page, "MDisc_MenB", "Required");
        AssertMessage(page, "FRec_MenB", "Required");
        Assert.Equal(0L, Count("AVPSDiscussions"));
        page = await browser.Answer(page, Discussion(true));

        page = await browser.Answer(page, [.. WellVisit11, .. Staff("Nurse"), ("VaccTimePct", ""), ("RecomConf_HPV", "")]);
        Assert.Contains("<h2>The 11-12 Year Old Well Visit</h2>", page);
        AssertMessage(page, "VaccTimePct", "Required");
        AssertMessage(page, "RecomConf_HPV", "Required");
        // Neither the well visit table nor the interaction table may gain rows from a failed post,
        // even with a staff box ticked.
        Assert.Equal(0L, Count("AVPS11To12WellVisit") + Count("AVPS11To12EmployeeInteraction"));
        page = await browser.Answer(page, WellVisit11);

        // 7 is outside the allowed count, so the range message is shown rather than Required.
        page = await browser.Answer(page, [.. WellVisit16(true), .. Staff("Nurse"), ("MenBRecCt", "7")]);
        Assert.Contains("<h2>The 16 Year Old Well Visit</h2>", page);
        AssertMessage(page, "MenBRecCt", "between 0 and 5");
        // This retry sends no staff boxes, leaving only the page's hidden fields for them.
        page = await browser.Answer(page, [.. WellVisit16(true), ("MenBRecCt", ""), ("RecomConf_MenB", "")]);
        AssertMessage(page, "MenBRecCt", "Required");
        AssertMessage(page, "RecomConf_MenB", "Required");
        Assert.Equal(0L, Count("AVPS16WellVisit") + Count("AVPS16EmployeeInteraction"));
        // Asking for the thank-you page early is answered with a not-completed message, and the
        // provider stays inactive.
        Assert.Contains("This survey has not been completed.", await browser.Get($"/Survey/CompleteAVPSSurvey?ProviderId={providerId}"));
        Assert.Equal(0L, app.Scalar("SELECT Active FROM Providers WHERE ProviderId = @p0", providerId));
        // The survey finishes only once every page has been accepted.
        page = await browser.Answer(page, WellVisit16(true));
        Assert.Contains("<h2>Thank You</h2>", page);
    }
}
