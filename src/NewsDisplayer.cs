/*
 * News banner that shows a slideable list of items plus a title and a short excerpt for the
 * focused item. Open stores the array, wraps each item in a private adapter so the slide view can
 * take it, and opens the view, which forces focus onto the first slide. Focus changes reported by
 * the slide view update the title and excerpt. The slide view's callback opens the full article in
 * NewsContentDisplayer.
 */
using System;
using System.Linq;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;


public class NewsDisplayer : UIAbstraction {
    IContent[] _news;

    [Header("Component")] public Text NewsNameText;

    public Text ExcerptText;

    public SlideView SliderView;

    protected override void OnSetup() {
        base.OnSetup();
        SliderView.OnChangeFocusEvent += OnFocusContent;
    }

    void OnFocusContent(int index) {
        if (_news == null || _news.Length <= 0) {
            return;
        }
        // Keeps slide indices inside the stored array; for example, index 7 with 5 items shows
        // item 4.
        index = Mathf.Clamp(index, 0, _news.Length - 1);

        FocusNews(_news[index]);
    }

    void FocusNews(IContent news) {
        NewsNameText.Set(news?.GetName());
        string excerpt = news?.GetContent() ?? string.Empty;
        // The excerpt is cut to at most 50 characters, and the ellipsis is added whenever the
        // length reaches 50. A 120-character text shows 50 characters plus "...", and a text of
        // exactly 50 characters also gets one.
        int lenght = Math.Min(excerpt.Length, 50);
        ExcerptText.Set(excerpt.Substring(0, lenght) + (lenght == 50 ? "..." : string.Empty));
    }

    protected override void OnOpen() {
        SliderView.Open();
        SliderView.ForceFocus(0);
        base.OnOpen();
    }


    public void Open(IContent[] Data) {
        _news = Data;
        SliderView.Set(CreateSlider(Data), OpenNewsContentDisplayer);

        Open();
    }
    private void OpenNewsContentDisplayer(ISlider slider) {
        // Slides are NewsWrapper objects, which also implement IContent, so this cast recovers the
        // news item.
        IContent content = slider as IContent;
        if (content != null) {
            Debug.Log("Open -> some content");
            NewsContentDisplayer.Instance.Open(content);
        }
    }

    ISlider[] CreateSlider(IContent[] news) {
        // A null input gives an empty slider array.
        int amount = news?.Length ?? 0;
        ISlider[] viewContainer = new ISlider[amount];
        for (int i = 0; i < amount; i++) {
            viewContainer[i] = new NewsWrapper() {
                News = news[i]
            };
        }

        return viewContainer;
    }

    /// <summary>
    /// Adapter that forwards each call to the wrapped News; GetImage returns the main image.
    /// </summary>
    class NewsWrapper:ISlider,IContent,IIdentify,IImageGallery {
        
        
        public IContent News;

        public string GetAuthor() {
            return News.GetAuthor();
        }

        public string GetContent() {
            return News.GetContent();
        }

        public DateTime GetCreatedDate() {
            return News.GetCreatedDate();
        }

        public string GetIdentify() {
            return News.GetIdentify();
        }

        public string GetName() {
            return News.GetName();
        }

        public ITexture[] GetGalleryImages() {
            return News.GetGalleryImages();
        }

        public ITexture GetMainImage() {
            return News.GetMainImage();
        }

        public ITexture GetImage() {
            return GetMainImage();
        }
    }
}
