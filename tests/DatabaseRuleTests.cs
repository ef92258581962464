using System;
using System.Collections.Generic;
using System.Linq;
using Core.System;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The review totals, edit and ban rules and the parsers of DatabaseHandler, through the calls the screens make.</summary>
public class DatabaseRuleTests : StandInTest
{
    static string Totals(int count, int sum, float star, int five, int four, int three, int two, int one) =>
        $"{{'reviewcount':{count},'reviewsum':{sum},'reviewstar':{star},'fivestar':{five},'fourstar':{four},'threestar':{three},'twostar':{two},'onestar':{one}}}";

    static string Site(string totals) =>
        "{'category':'temple','name':{'th':'วัด','en':'Temple','cn':'寺'},'description':{'th':'ท','en':'About','cn':'关于'}," +
        "'image_urls':'file:///none.png','contact':{'description':'c','phone':'021234567','url':'http://site.example'}," +
        "'geocoordinate':{'latitude':13.75,'longitude':100.49},'range':500" + (totals == null ? "" : ",'reviewproperty':" + totals) + "}";

    static string Review(string user, int star, string text = "t") =>
        $"{{'userID':'{user}','star':{star},'text':'{text}','timestamp':'2024-05-01T10:00:00'}}";

    static void AssertTotals(string site, int count, int sum, float star, int five, int four, int three, int two, int one)
    {
        var p = DatabaseAt($"locations/{site}/reviewproperty");
        Assert.Equal(new[] { count, sum, five, four, three, two, one },
            new[] { "reviewcount", "reviewsum", "fivestar", "fourstar", "threestar", "twostar", "onestar" }.Select(k => (int)p[k]));
        Assert.Equal(star, (float)p["reviewstar"], 3);
    }

    static Review Submit(string site, string user, string text, int star) =>
        Await(ReviewSystem.Instance.SubmitUserReview(site, user, text, star, null));

    [Fact]
    public void ReviewTotals_FollowAddEditAndDelete()
    {
        SeedDatabase($"{{'locations':{{'L1':{Site(Totals(1, 5, 5, 1, 0, 0, 0, 0))}}},'reviews':{{'L1':{{'u1':{Review("u1", 5)}}}}}}}");

        Submit("L1", "u2", "nice", 3);
        AssertTotals("L1", 2, 8, 4f, 1, 0, 1, 0, 0);
        Assert.Equal(3, (int)DatabaseAt("reviews/L1/u2/star"));

        // A second submit by the same user edits that review: 5 -> 2 is one review less of 5, one more of 2.
        Submit("L1", "u1", "worse", 2);
        AssertTotals("L1", 2, 5, 2.5f, 0, 0, 1, 1, 0);
        Assert.Equal("worse", (string)DatabaseAt("reviews/L1/u1/text"));

        AwaitCallback<bool>(cb => DatabaseHandler.Instance.DeleteReview("L1", new Review { UID = "u2", Star = 3 }, cb));
        AssertTotals("L1", 1, 2, 2f, 0, 0, 0, 1, 0);
        Assert.Null(DatabaseAt("reviews/L1/u2"));

        // The last review gone: the average is 0, not a division by zero.
        AwaitCallback<bool>(cb => DatabaseHandler.Instance.DeleteReview("L1", new Review { UID = "u1", Star = 2 }, cb));
        AssertTotals("L1", 0, 0, 0f, 0, 0, 0, 0, 0);
    }

    [Fact]
    public void ReviewPush_ReportsTheNewTotals_PushedAgainEditsTheReview()
    {
        SeedDatabase($"{{'locations':{{'L1':{Site(Totals(1, 5, 5, 1, 0, 0, 0, 0))}}},'reviews':{{'L1':{{'u1':{Review("u1", 5)}}}}}}}");
        (List<Location>, bool) Push(int star, string text) => AwaitCallback<(List<Location>, bool)>(cb => DatabaseHandler.Instance.PushReview("L1",
            new Review { UserID = "u2", Star = star, Text = text, TimeStamp = DateTime.Now }, (l, success) => cb((l, success))));

        var (result, ok) = Push(3, "ok");
        Assert.True(ok);
        Assert.Equal((2, 8, 4f), (result[0].ReviewPropertys.ReviewCount, result[0].ReviewPropertys.ReviewSum, result[0].ReviewPropertys.ReviewStar));

        Push(4, "better");
        AssertTotals("L1", 2, 9, 4.5f, 1, 1, 0, 0, 0);
        Assert.Equal("better", (string)DatabaseAt("reviews/L1/u2/text"));
    }

    [Fact]
    public void ReviewPush_WithoutTotalsNode_StoresReviewButReportsFailure()
    {
        SeedDatabase($"{{'locations':{{'L1':{Site(null)}}}}}");

        var (result, ok) = AwaitCallback<(List<Location>, bool)>(cb => DatabaseHandler.Instance.PushReview("L1",
            new Review { UserID = "u1", Star = 4, Text = "x", TimeStamp = DateTime.Now }, (l, success) => cb((l, success))));

        Assert.Equal((null, false), (result, ok));
        Assert.Equal(4, (int)DatabaseAt("reviews/L1/u1/star"));
        Assert.Null(DatabaseAt("locations/L1/reviewproperty"));

        // The screens' review callbacks hear of such a failure as no review.
        Assert.Null(AwaitCallback<Review>(cb => DatabaseHandler.Instance.PushReview("L1", new Review { UserID = "u2", Star = 3, Text = "y", TimeStamp = DateTime.Now }, cb)));
        Assert.Null(AwaitCallback<Review>(cb => DatabaseHandler.Instance.EditReview("L1", new Review { UID = "u1", UserID = "u1", Star = 4 }, new Review { Star = 2 }, cb)));
    }

    [Fact]
    public void ReviewEdit_StarZeroOrMinusOneAndNullTextKeepOldValues_AuthorAndImagesKept()
    {
        SeedDatabase($"{{'locations':{{'L1':{Site(Totals(1, 4, 4, 0, 1, 0, 0, 0))}}}}}");
        var old = new Review { UID = "u1", UserID = "u1", Text = "old", Star = 4, ImageUrls = new[] { "http://img/a.png" } };

        AwaitCallback<Review>(cb => DatabaseHandler.Instance.EditReview("L1", old, new Review { UserID = "u9", Star = 0, Text = null }, cb));
        var stored = DatabaseAt("reviews/L1/u1");
        Assert.Equal(4, (int)stored["star"]);
        Assert.Equal("old", (string)stored["text"]);
        Assert.Equal("u1", (string)stored["userID"]);
        Assert.Equal("http://img/a.png", (string)stored["image_urls"]["key-0"]);
        AssertTotals("L1", 1, 4, 4f, 0, 1, 0, 0, 0);

        AwaitCallback<Review>(cb => DatabaseHandler.Instance.EditReview("L1", old, new Review { Star = -1, Text = "" }, cb));
        Assert.Equal(4, (int)DatabaseAt("reviews/L1/u1/star"));
        Assert.Equal("", (string)DatabaseAt("reviews/L1/u1/text"));
        AssertTotals("L1", 1, 4, 4f, 0, 1, 0, 0, 0);
    }

    static Comment ReadComment(string site, string review) =>
        AwaitCallback<List<Location>>(cb => DatabaseHandler.Instance.GetComment(site, review, (l, ok) => cb(l)))[0].Reviews[0].Comments.Single();

    [Fact]
    public void CommentEdit_KeepsAuthorAndBanState()
    {
        SeedDatabase("{'comments':{'L1':{'u1':{'C1':{'userID':'u2','text':'first','timestamp':'2024-05-01T10:00:00','is_ban':true}}}}}");
        var old = ReadComment("L1", "u1");

        bool done = false;
        DatabaseHandler.Instance.EditComment("L1", "u1", old, new Comment { UserID = "u9", Text = "edited", IsBan = false }, (l, ok) => done = true);
        RunUntil(() => done);

        var edited = ReadComment("L1", "u1");
        Assert.Equal(("C1", "u2", "edited", true), (edited.UID, edited.UserID, edited.Text, edited.IsBan));
    }

    [Fact]
    public void CommentBan_IsStoredAndReadBackOnTheReviewPage()
    {
        SeedDatabase($"{{'locations':{{'L1':{Site(Totals(1, 5, 5, 1, 0, 0, 0, 0))}}},'reviews':{{'L1':{{'u1':{Review("u1", 5)}}}}}," +
                     "'comments':{'L1':{'u1':{'C1':{'userID':'u2','text':'hi','timestamp':'2024-05-01T10:00:00'}}}}}");
        var site = Await(LocationSystem.Instance.GetLocation("L1"));
        var review = Await(ReviewSystem.Instance.GetAllUserReviews(site)).Single();
        bool Banned() => ((IDisabler)AwaitCallback<List<IReviews>>(cb => ReviewSystem.Instance.GetCommentFromUserReview(site, review, cb)).Single()).IsBaned();
        var comment = new Comment { UID = "C1" };

        Assert.False(Banned());
        AwaitCallback<bool>(cb => DatabaseHandler.Instance.BanComment("L1", "u1", comment, true, cb));
        Assert.True(Banned());
        AwaitCallback<bool>(cb => DatabaseHandler.Instance.BanComment("L1", "u1", comment, false, cb));
        Assert.False(Banned());
        Assert.Equal("hi", (string)DatabaseAt("comments/L1/u1/C1/text"));
    }

    [Fact]
    public void UserEdit_NullKeepsOldValue_EmptyOverwrites()
    {
        SeedDatabase("{'users':{'U1':{'displayName':'Old','avatarUrl':'http://img/a.png','name':'N','surName':'S','call':'1','email':'e@x.example'}}}");
        var old = AwaitTask(DatabaseHandler.Instance.GetUserDataTask("U1"));
        SignIn(old);

        var user = AwaitCallback<User>(cb => DatabaseHandler.Instance.EditUser(old, new User { UID = "U1", DisplayName = "New", Name = "" }, "", cb));

        var stored = DatabaseAt("users/U1");
        Assert.Equal(("New", "", "S", "http://img/a.png"),
            ((string)stored["displayName"], (string)stored["name"], (string)stored["surName"], (string)stored["avatarUrl"]));
        Assert.Equal("New", User.Instance.DisplayName);
        Assert.Equal("http://img/a.png", user.AvatarUrl);
    }

    [Fact]
    public void LocationParser_DropsBadRecords_DefaultsMissingParts()
    {
        var a = Site(Totals(2, 9, 4.5f, 1, 1, 0, 0, 0))[..^1] + ",'gallary':{'g1':'http://img/1.png','g2':'http://img/2.png'}}";
        SeedDatabase($"{{'locations':{{'A':{a},'B':{{'category':'special','name':{{'th':'บี'}}}}," +
                     "'C':{'category':'museum','name':{'en':'C'}},'D':{'category':'temple','geocoordinate':{'latitude':'north'}}}}");

        var list = AwaitCallback<List<Location>>(cb => DatabaseHandler.Instance.GetLocation(cb));

        Assert.Equal(new[] { "A", "B" }, list.Select(l => l.UID));
        var first = list[0];
        Assert.Equal(("Temple", "021234567", 100.49, 500.0, 9, 1), (first.Name.En, first.ContactInfo.Phone, first.Coordinate.Longitude, first.Range, first.ReviewPropertys.ReviewSum, first.ReviewPropertys.FourStar));
        Assert.Equal(new[] { "http://img/1.png", "http://img/2.png" }, first.Gallary);
        var b = list[1];
        Assert.Equal(Category.special, b.Category);
        Assert.Null(b.Name.En);
        Assert.Null(b.Description);
        Assert.Null(b.ContactInfo.Phone);
        Assert.Null(b.Gallary);
        Assert.Equal((0.0, 0, 0), (b.Coordinate.Latitude, b.ReviewPropertys.ReviewCount, b.ReviewPropertys.FiveStar));
    }

    [Fact]
    public void ReviewParsers_SkipOrKeepPartlyReadReviews()
    {
        SeedDatabase("{'reviews':{'L1':{" +
                     "'u1':{'userID':'u1','star':4,'text':'a','timestamp':'2024-05-01T10:00:00','image_urls':{'key-0':'i0','key-1':'i1'},'comments':{'c1':{'userID':'u2','text':'c'}}}," +
                     "'u2':{'userID':'u2','star':3,'text':'b'}," +
                     "'u3':{'text':'broken','star':'many'}}}}");

        var site = AwaitCallback<Location>(cb => DatabaseHandler.Instance.GetReviews("L1", cb));
        Assert.Equal(new[] { "u1", "u2" }, site.Reviews.Select(r => r.UID));
        Assert.Equal(new[] { "i0", "i1" }, site.Reviews[0].ImageUrls);
        Assert.Equal("c", site.Reviews[0].Comments.Single().Text);
        Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), site.Reviews[0].TimeStamp);
        Assert.Null(site.Reviews[1].ImageUrls);
        Assert.Equal(default(DateTime), site.Reviews[1].TimeStamp);

        // One review read alone (the poster's lookup): no comments give an empty list; a bad field gives a partial review.
        var single = Await(ReviewSystem.Instance.GetUserReview("L1", "u2"));
        Assert.Equal((3, "b"), (single.Star, single.Text));
        Assert.Empty(single.Comments);
        var partial = Await(ReviewSystem.Instance.GetUserReview("L1", "u3"));
        Assert.Equal(("broken", 0), (partial.Text, partial.Star));
        Assert.Null(Await(ReviewSystem.Instance.GetUserReview("L1", "nobody")));
    }

    [Fact]
    public void CommentAndUserParsers_DefaultMissingFields()
    {
        SeedDatabase("{'comments':{'L1':{'u1':{'c1':{'userID':'u2','text':'plain'},'c2':{'userID':'u3','text':'banned','is_ban':true},'c3':{'text':'bad','timestamp':'not a date'}}}}," +
                     "'users':{'U1':{'uid':'other','displayName':'D','name':5,'email':'e@x.example'}}}");

        var comments = AwaitCallback<List<Location>>(cb => DatabaseHandler.Instance.GetComment("L1", "u1", (l, ok) => cb(l)))[0].Reviews[0].Comments;
        Assert.Equal(new[] { ("c1", false), ("c2", true) }, comments.Select(c => (c.UID, c.IsBan)));

        var user = AwaitTask(DatabaseHandler.Instance.GetUserDataTask("U1"));
        Assert.Equal(("U1", "D", null, null, "e@x.example"), (user.UID, user.DisplayName, user.Name, user.AvatarUrl, user.Email));
        Assert.Null(AwaitTask(DatabaseHandler.Instance.GetUserDataTask("U2")));
    }

    [Fact]
    public void ReviewPropertyParser_KeepsFieldsReadBeforeABadOne()
    {
        var p = DatabaseHandler.ParseReviewProperty(JObject.Parse("{'reviewcount':3,'reviewstar':'bad','reviewsum':9,'fivestar':2}"));
        Assert.Equal((3, 0f, 0, 0), (p.ReviewCount, p.ReviewStar, p.ReviewSum, p.FiveStar));
    }
}
