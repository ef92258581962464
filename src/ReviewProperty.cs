/*
 * Aggregate rating data for a location: sum and count of reviews, a star value, and how many
 * reviews gave each star from five down to one. Two serializations differ in scope.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class ReviewProperty
{
    public ReviewProperty() { }

    /// <summary>
    /// Parameters run from the summary values to the per-star counts, five stars first.
    /// </summary>
    public ReviewProperty(int reviewSum, int reviewCount, float reviewStar, int fivestar, int fourstar, int threestar, int twostar, int onestar)
    {
        ReviewSum = reviewSum;
        ReviewCount = reviewCount;
        ReviewStar = reviewStar;
        FiveStar = fivestar;
        FourStar = fourstar;
        ThreeStar = threestar;
        TwoStar = twostar;
        OneStar = onestar;
    }

    public int ReviewSum { get; set; }
    public int ReviewCount { get; set; }
    public float ReviewStar { get; set; }
    public int FiveStar { get; set; }
    public int FourStar { get; set; }
    public int ThreeStar { get; set; }
    public int TwoStar { get; set; }
    public int OneStar { get; set; }

    /// <summary>
    /// Returns only the three summary values; the per-star counts that ToJson writes are left out.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        return new Dictionary<string, object>() {
                {"reviewsum", ReviewSum},{"reviewcount", ReviewCount},{"reviewstar", ReviewStar}
            };
    }

    /// <summary>
    /// Writes all eight fields, with the summary values under the same keys ToDictionary uses.
    /// </summary>
    public JObject ToJson()
    {
        JObject res = new JObject();
        res.Add("reviewcount", ReviewCount);
        res.Add("reviewsum", ReviewSum);
        res.Add("reviewstar", ReviewStar);
        res.Add("fivestar", FiveStar);
        res.Add("fourstar", FourStar);
        res.Add("threestar", ThreeStar);
        res.Add("twostar", TwoStar);
        res.Add("onestar", OneStar);
        return res;
    }
}
