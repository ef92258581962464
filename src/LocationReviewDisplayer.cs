/*
 * Shows one location review: its name, star tier, description, and a slide view of its gallery
 * images, each wrapped as an ISlider. Open fills these, or blanks them for a null review, then
 * opens the panel and forces an immediate layout rebuild so the new content is laid out at once.
 * CleanupUI blanks the same fields and also sets the star maximum to one.
 */
using SWork.Extension;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;

public class LocationReviewDisplayer : UIAbstraction,IView
{
    public Text LocationName;
    public StarRateBar StarRating;
    public SlideView PostImages;
    public Text DescriptionText;


    public void CleanupUI()
    {
        LocationName.Set(string.Empty);
        StarRating.SetCurrentValue(0);
        StarRating.SetMaxValue(1);
        
        PostImages.Set(new ISlider[0]);
        DescriptionText.Set(string.Empty);
    }

    public void Open(ILocationReview post)
    {
        if (post == null)
        {
            LocationName.text = string.Empty;
            PostImages.Set(new ISlider[0]);
            DescriptionText.text = string.Empty;
            StarRating.SetCurrentValue(0);
        }
        else
        {
            LocationName.text = post?.GetName().SafeNull();
            PostImages.Set(CreateSlider(post));
            DescriptionText.text = post.GetContent();
            // The star value is the review rating's tier; the maximum is left as it was.
            StarRating.SetCurrentValue(post.GetRating().GetTier());
        }
        
        Open();
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransform());
    }

    protected override void OnOpen()
    {
        PostImages.Open();
        base.OnOpen();
    }

    private ISlider[] CreateSlider(ILocationReview posts)
    {
        // An empty gallery gives an empty slider array, so the slide view shows nothing.
        int count = posts.GetGalleryImages().Length;
        ISlider[] sliders = new ISlider[count];
        for (int i = 0; i < count; i++)
        {
            sliders[i] = new ImageWrapper()
            {
                Texture = posts.GetGalleryImages().GetIndex(i)
            };
        }
        return sliders;
    }

    /// <summary>
    /// Wraps one gallery texture so the slide view can read it through ISlider.
    /// </summary>
    private class ImageWrapper : ISlider
    {
        public ITexture Texture;
        public ITexture GetImage()
        {
            return Texture;
        }
    }
}
