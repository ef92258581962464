/// <summary>
/// A main image and the gallery it belongs to.
/// </summary>
public interface IImageGallery
{
    ITexture GetMainImage();
    ITexture[] GetGalleryImages();
}
