/*
 * Shows a location's cover: its main gallery texture, its name, and a star rating with a review
 * count. Open stores the location and opens the panel, and OnOpen draws it. OnOpen first shows a
 * zero-of-five rating, then, when the location also carries review data, replaces it with the
 * average and total. Reload redraws only the cover image from the stored location. With no stored
 * location, OnOpen blanks everything through CleanupUI instead.
 */
using SWork.Unity.Extension;
using SWork.UnityUtility;
using UnityEngine;

using UnityEngine.UI;

public class CoverImageDisplayer : UIAbstraction,IReload
{
    private ILocation _referenceLocation;
    
    public RawImage Image;
    public Text PlaceName;
    public StarRateBar Rating;
    public Text ReviewCount;

    protected override void OnOpen()
    {
        base.OnOpen();
        this.ActiveGameObject();
        if (_referenceLocation == null)
        {
            CleanupUI();
            return;
        }
            
        // Reset first, so a location without review data doesn't keep the previous location's
        // numbers.
        DisplayReviewRating(0,5,0);
        DisplayCoverName(_referenceLocation);
        DisplayCoverImage(_referenceLocation);
        if (_referenceLocation is ILocationReview)
        {
            var review = _referenceLocation as ILocationReview;
            float average = review?.GetTierStar()?.GetAverageTier()??0;
            int total = review?.GetTierStar()?.GetTotalQuantity()??0;
            DisplayReviewRating(average,5,total);
        }
            
       
    }

    public void CleanupUI()
    {
        Image.texture = null;
        PlaceName.text = string.Empty;
        DisplayReviewRating(0,0,0);
        // Overwrites the "0 Reviews" text that DisplayReviewRating just wrote, since no count is
        // known.
        ReviewCount.text = "- Reviews";
    }
    
    public void Open(ILocation location)
    {
        SetLocation(location);
        Open();
    }

    private void SetLocation(ILocation location)
    {
        _referenceLocation = location;
    }
    
    private void DisplayCoverName(ILocation location)
    {
        PlaceName.Set(location?.GetName() ?? string.Empty);
    }

    private void DisplayCoverImage(ILocation location)
    {
        if (location is IImageGallery)
        {
            var image = location as IImageGallery;
            SetImage((location is IImageGallery)?image.GetMainImage().GetTexture():null);
        }
        else SetImage(null);
    }

    private void SetImage(Texture texture)
    {
        // Skips SetNativeSize when the image is already empty and no texture is given.
        if (texture == null && Image.texture == null)
            return;
        Image.texture = texture;
        Image.SetNativeSize();
    }

    private void DisplayReviewRating(float rating,float max,int reviewCount)
    {
        Rating.SetCurrentValue(rating);
        Rating.SetMaxValue(max);
        ReviewCount.Set(reviewCount + " Reviews");
    }

    public void Reload()
    {
        DisplayCoverImage(_referenceLocation);
    }
}
