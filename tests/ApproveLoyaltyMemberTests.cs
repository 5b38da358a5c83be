// Tests against the site that ./start.sh serves: each seeds the database, then uses the pages over HTTP as a browser would.
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

public class ApproveLoyaltyMemberTests
{
    const string Page = "ApproveLoyaltyMember.aspx";
    /// <summary>
    /// This is the text the page shows when no row matches, as asserted after an empty seed and
    /// after a search for an unknown name.
    /// </summary>
    const string Empty = "ไม่พบข้อมูลที่ทำการค้นหา";

    /// <summary>
    /// The cookie container carries session cookies from one request to the next. xUnit builds a
    /// new class instance for each test, so each test gets its own client.
    /// </summary>
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        // The trailing slash keeps relative page names under this folder; without it, Uri
        // resolution would replace the last path segment.
        BaseAddress = new Uri("http://127.0.0.1:8080/SyncDataToLIM/")
    };

    static string Sql(string sql)
    {
        // -N drops the column header, so a query for one value prints just that value.
        ProcessStartInfo psi = new ProcessStartInfo("mariadb", "-h 127.0.0.1 -u loyalty -ployalty loyalty -N") { RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process p = Process.Start(psi);
        p.StandardInput.Write(sql);
        // Closing stdin ends the client's input so that it can exit. Stdout is read fully before
        // WaitForExit, so a full pipe cannot block the client.
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd().Trim();
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
        return output;
    }

    // Groups 1 Gold, 2 Silver and the deleted 3 Old; then one member a tuple: id, code, first name, group, status, insert date.
    static void Seed(params (int id, string code, string first, int group, int status, string date)[] members)
    {
        // With no members this leaves only the three groups, which the first test uses to reach
        // the empty page.
        string sql = "DELETE FROM loyaltymemberinfo; DELETE FROM members; DELETE FROM membergroup;"
            + "INSERT INTO membergroup VALUES (1,'Gold',0),(2,'Silver',0),(3,'Old',1);";
        foreach (var m in members)
            sql += $"INSERT INTO members VALUES ({m.id},2,'{m.code}','{m.first}','Last{m.id}','{m.code}@mail.test',{m.group},0);"
                + $"INSERT INTO loyaltymemberinfo VALUES ({m.id},1,{m.status},'{m.date}');";
        Sql(sql);
    }

    /// <summary>
    /// The value comes back as client text, for example "99" for a cancelled row.
    /// </summary>
    static string Status(int id) => Sql($"SELECT AuthenStatus FROM loyaltymemberinfo WHERE MemberID = {id}");

    static string RadioName(string html, int id) =>
        Regex.Match(html, $@">\s*<td>{id}</td>.*?name=""([^""]+rdStatus)""", RegexOptions.Singleline).Groups[1].Value;

    static string[] Codes(string html) =>
        Regex.Matches(html, @"<td>(M\d+)</td>").Select(m => m.Groups[1].Value).ToArray();

    // Posts the form of the page last shown, with its hidden fields and the given fields.
    Task<string> Post(string html, params (string name, string value)[] fields) => PostTo(Page, html, fields);

    async Task<string> PostTo(string url, string html, params (string name, string value)[] fields)
    {
        // This collects the hidden inputs, such as view state, from the previous page and decodes
        // their HTML entities. It needs type, name and value in that order. ToDictionary throws if
        // two hidden inputs share a name.
        Dictionary<string, string> form = Regex.Matches(html, @"<input type=""hidden"" name=""([^""]+)""[^>]*value=""([^""]*)""")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        foreach (var f in fields) form[f.name] = f.value;
        HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form));
        return await response.Content.ReadAsStringAsync();
    }

    Task<string> Search(string html, string type, string text, string status = "-1", string date = "") =>
        Post(html, ("radioListType", type), ("txtFilter", text), ("ddlAuthenStatus", status), ("txtInsertDate", date), ("Button1", "x"));

    [Fact]
    public async Task Open_ShowsLabelsCountsAndOneRowPerLoyaltyMember()
    {
        Seed((1, "M001", "Pending", 1, 0, "2026-12-01 10:00"), (2, "M002", "Approved", 2, 1, "2026-12-02 10:00"), (3, "M003", "Gone", 1, 99, "2026-12-03 10:00"));
        // Member 3 is marked deleted yet still counted: the summary shows three loyalty members,
        // one approved (status 1) and one cancelled (status 99), while the grid lists only M001
        // and M002.
        Sql("UPDATE members SET Deleted = 1 WHERE MemberID = 3;");

        string html = await client.GetStringAsync(Page);

        Assert.Contains("ยืนยันข้อมูล Loyalty Member", html);
        Assert.Contains("Loyalty Member:3 คน   Approved:1  คน  Cancel:1  คน", html);
        Assert.Equal(new[] { "M001", "M002" }, Codes(html));
        Assert.Contains("<span style=\"color:black;\">Pending</span>", html);
        Assert.Contains("<span style=\"color:green;\">Send</span>", html);
        // Member 2 has status 1, so its rdApprove radio comes pre-checked.
        Assert.Matches(@"name=""" + Regex.Escape(RadioName(html, 2)) + @""" value=""rdApprove"" checked", html);
        // The links are URL-encoded, so they are decoded before the script calls are matched.
        string links = Uri.UnescapeDataString(html);
        Assert.Contains("UpdateSingleRow('1','Pending Last1')", links);
        Assert.Contains("ClearSingleRow('2','Approved Last2')", links);
        Assert.Contains("ChangeMemberGroup.aspx?groupId=2&memId=2", html);
        Assert.Contains("id=\"btnSubmit\"", html);

        // A quote in a name stays inside the link's string, as the browser decodes the link.
        Sql("UPDATE members SET MemberLastName = 'O''Brien' WHERE MemberID = 1;");
        links = Uri.UnescapeDataString(WebUtility.HtmlDecode(await client.GetStringAsync(Page)));
        Assert.Contains("UpdateSingleRow('1','Pending O\\u0027Brien');", links);

        Seed();
        html = await client.GetStringAsync(Page);
        Assert.Contains(Empty, html);
        // With no rows the submit button is not rendered at all.
        Assert.DoesNotContain("id=\"btnSubmit\"", html);
    }

    [Fact]
    public async Task Search_NarrowsByEachFilter()
    {
        Seed((1, "M001", "Alice", 1, 0, "2026-12-01 10:00"), (2, "M002", "Bob", 1, 1, "2026-12-02 10:00"), (3, "M003", "Carol", 2, 99, "2026-12-02 18:00"));
        string html = await client.GetStringAsync(Page);

        // Type 0 matches the code, 1 the first name (aro in Carol), 2 the last name and 3 the
        // e-mail.
        Assert.Equal(new[] { "M002" }, Codes(await Search(html, "0", "002")));
        Assert.Equal(new[] { "M003" }, Codes(await Search(html, "1", "aro")));
        Assert.Equal(new[] { "M001" }, Codes(await Search(html, "2", "Last1")));
        Assert.Equal(new[] { "M002" }, Codes(await Search(html, "3", "M002@")));
        Assert.Equal(new[] { "M003" }, Codes(await Search(html, "0", "", "99")));
        // The date filter matches both rows of that day, at 10:00 and 18:00, so it compares by day
        // rather than by time.
        Assert.Equal(new[] { "M002", "M003" }, Codes(await Search(html, "0", "", "-1", "2026-12-02")));
        Assert.Equal(new[] { "M002" }, Codes(await Search(html, "0", "M", "1", "2026-12-02")));
        Assert.Contains(Empty, await Search(html, "1", "Nobody"));
    }

    [Fact]
    public async Task SortAndPaging_KeepTheSearch()
    {
        // There are 40 members and the first 33 are named Keep. The grid shows 30 rows per page,
        // so the Keep search yields one full page and a second page of three rows.
        var members = Enumerable.Range(1, 40).Select(i => (i, $"M{i:000}", i <= 33 ? "Keep" : "Other", 1, 0, "2026-12-01 10:00")).ToArray();
        Seed(members);
        string html = await Search(await client.GetStringAsync(Page), "1", "Keep");
        Assert.Equal(30, Codes(html).Length);

        // The search is kept across paging: page 2 holds M031 to M033, not the rows of the
        // unfiltered list.
        string page2 = await Post(html, ("__EVENTTARGET", "GridRedeem"), ("__EVENTARGUMENT", "Page$2"));
        Assert.Equal(new[] { "M031", "M032", "M033" }, Codes(page2));

        // The first sort on MemberCode puts M033 first. Page 2 then holds the sorted tail, and
        // sorting again from that state goes back to ascending.
        string desc = await Post(html, ("__EVENTTARGET", "GridRedeem"), ("__EVENTARGUMENT", "Sort$MemberCode"));
        Assert.Equal("M033", Codes(desc)[0]);
        Assert.Equal(new[] { "M003", "M002", "M001" }, Codes(await Post(desc, ("__EVENTTARGET", "GridRedeem"), ("__EVENTARGUMENT", "Page$2"))));
        string asc = await Post(desc, ("__EVENTTARGET", "GridRedeem"), ("__EVENTARGUMENT", "Sort$MemberCode"));
        Assert.Equal("M001", Codes(asc)[0]);
    }

    [Fact]
    public async Task Submit_SavesTheChosenStatusesAndTellsTheLoyaltyServer()
    {
        Seed((1, "M001", "A", 1, 0, "2026-12-01 10:00"), (2, "M002", "B", 1, 0, "2026-12-01 10:00"), (3, "M003", "C", 1, 0, "2026-12-01 10:00"));
        string html = await client.GetStringAsync(Page);

        // Member 1 is approved, member 2 is cancelled and member 3 is left alone, which the
        // database stores as 1, 99 and 0.
        string result = await Post(html, (RadioName(html, 1), "rdApprove"), (RadioName(html, 2), "rdCancel"), ("btnSubmit", "Submit"));

        Assert.StartsWith("00|", result);
        Assert.Contains("alert('Send Success')", result);
        Assert.Equal(new[] { "1", "99", "0" }, new[] { Status(1), Status(2), Status(3) });
    }

    [Fact]
    public async Task Submit_WithNothingChosen_AlertsAndSavesNothing()
    {
        Seed((1, "M001", "A", 1, 0, "2026-12-01 10:00"));
        string html = await client.GetStringAsync(Page);

        string result = await Post(html, ("btnSubmit", "Submit"));

        Assert.Contains("alert('ยังไม่ได้เลือกรายการ');", result);
        Assert.Equal("0", Status(1));
    }

    [Fact]
    public async Task Send_SavesThatRowAlone()
    {
        Seed((1, "M001", "A", 1, 0, "2026-12-01 10:00"), (2, "M002", "B", 1, 0, "2026-12-01 10:00"));
        string html = await client.GetStringAsync(Page);

        string result = await Post(html, (RadioName(html, 1), "rdApprove"), (RadioName(html, 2), "rdCancel"),
            ("__EVENTTARGET", "MyServerSideFunction"), ("__EVENTARGUMENT", "1"));

        Assert.Contains("alert('Send Success')", result);
        Assert.Equal(new[] { "1", "0" }, new[] { Status(1), Status(2) });
    }

    [Fact]
    public async Task Send_ForARemovedRecord_FailsAndSavesNothing()
    {
        Seed((1, "M001", "A", 1, 0, "2026-12-01 10:00"));
        string html = await client.GetStringAsync(Page);
        // The row is removed after the page is built, so the later Send finds nothing and must not
        // insert it again.
        Sql("DELETE FROM loyaltymemberinfo;");

        string result = await Post(html, (RadioName(html, 1), "rdApprove"), ("__EVENTTARGET", "MyServerSideFunction"), ("__EVENTARGUMENT", "1"));

        Assert.Contains("alert('Send Failed')", result);
        Assert.Equal("", Sql("SELECT * FROM loyaltymemberinfo"));
    }

    [Fact]
    public async Task Clear_DeletesTheRecord_AndSaysWhenThereIsNone()
    {
        Seed((1, "M001", "A", 1, 0, "2026-12-01 10:00"), (2, "M002", "B", 1, 0, "2026-12-01 10:00"));
        string html = await client.GetStringAsync(Page);

        string result = await Post(html, ("__EVENTTARGET", "MyClearFunction"), ("__EVENTARGUMENT", "1"));
        Assert.Contains("alert('Clear Success')", result);
        Assert.Equal("2", Sql("SELECT GROUP_CONCAT(MemberID) FROM loyaltymemberinfo"));

        // This reposts the old page, so the same id now finds no record.
        result = await Post(html, ("__EVENTTARGET", "MyClearFunction"), ("__EVENTARGUMENT", "1"));
        Assert.Contains("alert('No member data in loyalty member info table.')", result);
    }

    [Fact]
    public async Task ChangeMemberGroup_SavesTheChosenGroup()
    {
        Seed((1, "M001", "A", 1, 0, "2026-12-01 10:00"));
        string html = await client.GetStringAsync(Page);
        // The link carries the member's current group and id, here groupId=1&memId=1.
        string link = Regex.Match(html, @"ChangeMemberGroup\.aspx\?[^']+").Value;

        string form = await client.GetStringAsync(link);
        Assert.Contains("<option selected=\"selected\" value=\"1\">Gold</option>", form);
        // The deleted group Old is left out of the list.
        Assert.DoesNotContain("Old", form);

        string saved = await PostTo(link, form, ("ddlMemberGroup", "2"), ("btnSave", "Save"));

        Assert.Contains("Save Success", saved);
        Assert.Equal("2", Sql("SELECT MemberGroupID FROM members WHERE MemberID = 1"));
        // After the save the grid shows the new group's name as link text.
        Assert.Contains(">Silver</a>", await client.GetStringAsync(Page));
    }
}
