/// <summary>
/// One slide of a SlideView.
/// </summary>
public interface ISlider
{
    ITexture GetImage();
}
