/*
 * Shows a rating breakdown: the average tier to one decimal, the total count, and one bar per
 * whole star from one to five, each filled to its share of the total. Tiers are floored, so 4.7
 * counts toward four stars, and tiers outside one to five are skipped. Bars with no matching tier
 * keep their previous fill; CleanupUI empties all five.
 */
using UnityEngine;
using UnityEngine.UI;
using SWork.Unity.Extension;

public class UserRatingDisplayer : UIAbstraction
{
    public Text AverageReview;
    public Text TotalReview;

    [Header("Rating")] 
    public Progressbar FiveStar;
    public Progressbar FourStar;
    public Progressbar ThreeStar;
    public Progressbar TwoStar;
    public Progressbar OneStar;

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    public void CleanupUI()
    {
        SetProgression(OneStar,0,1);
        SetProgression(TwoStar,0,1);
        SetProgression(ThreeStar,0,1);
        SetProgression(FourStar,0,1);
        SetProgression(FiveStar,0,1);
    }
    
    public void Open(ITierRating[] rating)
    {
        int quantity = rating.GetTotalQuantity();
        rating = rating??new ITierRating[0];
        foreach (var tier in rating)
        {
            switch (Mathf.FloorToInt(tier.GetTier()))
            {
                case 1:
                    SetProgression(OneStar,tier.GetQuantity(), quantity);
                    break;
                case 2:
                    SetProgression(TwoStar,tier.GetQuantity(), quantity);
                    break;
                case 3:
                    SetProgression(ThreeStar,tier.GetQuantity(), quantity);
                    break;
                case 4:
                    SetProgression(FourStar,tier.GetQuantity(), quantity);
                    break;
                case 5:
                    SetProgression(FiveStar,tier.GetQuantity(), quantity);
                    break;
                default:
                    break;
            }
        }
        // The average is shown with one decimal; an average of 4.25 shows as "4.3" under the
        // default midpoint rounding of .NET formatting.
        AverageReview.text = rating.GetAverageTier().ToString("0.0");
        TotalReview.text = quantity + " reviews";
    }

    private void SetProgression(Progressbar bar,float current,float max)
    {
        // The bar shows a fraction on a 0 to 1 scale; 30 of 120 reviews gives 0.25.
        bar.SetCurrentValue(current*1.0f/max);
        bar.SetMaxValue(1);
    }
}
