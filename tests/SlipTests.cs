using Core.System;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The plain slips of issue 8 that a unit of the project's code reaches; each fails on the old line.</summary>
public class SlipTests : StandInTest
{
    [Fact]
    public void SiteRating_IsTheAverageNotTheSum()
    {
        // Two reviews, 4 and 2 stars: the review page shows 3, not 6.
        SeedDatabase("{'locations':{'L1':{'category':'temple','name':{'th':'วัด'},'description':{'th':'ท'},'image_urls':'file:///none.png'," +
                     "'contact':{'phone':'02'},'geocoordinate':{'latitude':13.7,'longitude':100.5}," +
                     "'reviewproperty':{'reviewcount':2,'reviewsum':6,'reviewstar':3,'fivestar':0,'fourstar':1,'threestar':0,'twostar':1,'onestar':0}}}}");

        var page = Await(LocationSystem.Instance.GetLocationReview("L1"));

        Assert.Equal(3f, page.GetRating().GetTier());
        Assert.Equal(new[] { 0, 1, 0, 1, 0 }, System.Array.ConvertAll(page.GetTierStar(), t => t.GetQuantity()));
    }

    [Fact]
    public void LanguageChange_ReachesEveryTemplateWithOnlyTextNormal()
    {
        var noto = ScriptableObject.CreateInstance<TMP_FontAsset>();
        var host = new GameObject("Labels");
        host.SetActive(false);
        var container = host.AddComponent<LanguageContainer>();
        TMP_Text Label(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();
        var first = Label("First");
        var second = Label("Second");
        container.Font_DB = ScriptableObject.CreateInstance<TMP_FontAsset>();
        container.Font_Noto = noto;
        container.LanguageTemplate = new[]
        {
            new LanguageTemplate { TextNormal = first, LanguageString = new MultiLanguageString("หนึ่ง", "One", "一") },
            new LanguageTemplate { TextNormal = second, LanguageString = new MultiLanguageString("สอง", "Two", "二") },
        };
        MultiLanguageString.Language = SystemLanguage.Chinese;

        host.SetActive(true);

        Assert.Equal(("一", "二"), (first.text, second.text));
        Assert.Same(noto, first.font);
        Assert.Same(noto, second.font);
    }
}
