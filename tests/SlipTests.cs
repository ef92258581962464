using Core.System;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Plain slips that a unit of the project's code reaches; each fails on the old line.</summary>
public class SlipTests : StandInTest
{
    [Fact]
    public void SiteRating_IsTheAverageNotTheSum()
    {
        // Three reviews, 5, 5 and 4 stars: the review page shows 4.67, not 14 (nor 4 or 5 rounded).
        SeedDatabase("{'locations':{'L1':{'category':'temple','name':{'th':'วัด'},'description':{'th':'ท'},'image_urls':'file:///none.png'," +
                     "'contact':{'phone':'02'},'geocoordinate':{'latitude':13.7,'longitude':100.5}," +
                     "'reviewproperty':{'reviewcount':3,'reviewsum':14,'reviewstar':4.6666665,'fivestar':2,'fourstar':1,'threestar':0,'twostar':0,'onestar':0}}}}");

        // The review is requested while the site list is still unloaded, so the result has to come
        // straight from the seeded data. Await keeps running frames until the promise resolves.
        var page = Await(LocationSystem.Instance.GetLocationReview("L1"));   // asked before the site list has loaded

        // 14 divided by 3 is 4.666…, so the check allows a tolerance of 0.01.
        Assert.Equal(4.67f, page.GetRating().GetTier(), 0.01f);
        // The tier quantities run from one star to five stars: onestar 0, twostar 0, threestar 0,
        // fourstar 1 and fivestar 2 give [0,0,0,1,2].
        Assert.Equal(new[] { 0, 0, 0, 1, 2 }, System.Array.ConvertAll(page.GetTierStar(), t => t.GetQuantity()));
        Assert.Equal(("L1", "วัด"), (page.GetIdentify(), page.GetName()));
        bool rejected = false;
        // L9 is not in the seeded data, so the promise must reject. RunUntil fails the test if
        // Catch does not fire within 600 frames.
        LocationSystem.Instance.GetLocationReview("L9").Then(_ => { }).Catch(e => rejected = true);
        RunUntil(() => rejected);
    }

    [Fact]
    public void SiteList_OfAnEmptyDatabase_IsEmpty()
    {
        // Nothing is seeded here, so the database file does not exist.
        Assert.Empty(Await(LocationSystem.Instance.GetLocationList()));
    }

    [Fact]
    public void SiteList_KeepsASiteWithoutDescription_ForASecondSystemWhileTheFirstLoads()
    {
        // The site has only a category and a name, with no description, image, contact or
        // coordinates.
        SeedDatabase("{'locations':{'L1':{'category':'temple','name':{'th':'วัด'}}}}");
        // The singleton has not loaded yet at this point.
        Assert.False(LocationSystem.Instance.IsReady());

        // A separate instance loads the list while the singleton is still not ready.
        var list = Await(new LocationSystem().GetLocationList());

        Assert.Equal("L1", Assert.Single(list).GetIdentify());
    }

    [Fact]
    public void LanguageChange_ReachesEveryTemplateWithOnlyTextNormal()
    {
        var noto = ScriptableObject.CreateInstance<TMP_FontAsset>();
        var host = new GameObject("Labels");
        // The host stays inactive so its fields can be filled before Unity wakes the component.
        host.SetActive(false);
        var container = host.AddComponent<LanguageContainer>();
        TMP_Text Label(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();
        var first = Label("First");
        var second = Label("Second");
        // A separate asset is used for Font_DB, so the Same checks below show that Chinese picks
        // Font_Noto.
        container.Font_DB = ScriptableObject.CreateInstance<TMP_FontAsset>();
        container.Font_Noto = noto;
        container.LanguageTemplate = new[]
        {
            new LanguageTemplate { TextNormal = first, LanguageString = new MultiLanguageString("หนึ่ง", "One", "一") },
            new LanguageTemplate { TextNormal = second, LanguageString = new MultiLanguageString("สอง", "Two", "二") },
        };
        MultiLanguageString.Language = SystemLanguage.Chinese;

        // Activation runs the container's startup, which applies the current language to each
        // template.
        host.SetActive(true);

        Assert.Equal(("一", "二"), (first.text, second.text));
        Assert.Same(noto, first.font);
        Assert.Same(noto, second.font);
    }
}
