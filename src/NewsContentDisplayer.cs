/*
 * Full news article view, reachable through a static Instance that is set during initialization.
 * Open fills the topic and body text from an IContent, loads its gallery images into a slide view,
 * and then shows itself.
 */
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;


public class NewsContentDisplayer : CanvasUI {
    public static NewsContentDisplayer Instance { get; private set; }
    public Text TopicText;
    public Text ContentText;

    public SlideView ImageGallery;

    protected override void OnInitialize() {
        base.OnInitialize();
        Instance = this;
    }

    public void Open(IContent Content) {
        TopicText.Set(Content?.GetName());
        ContentText.Set(Content?.GetContent());
        // If Content is null, the whole chain yields null, and that null is passed on to the
        // gallery.
        var sliders = Content?.GetGalleryImages().CreateISlider();
        ImageGallery.Set(sliders);
        ImageGallery.Open();
        Open();
    }
}
