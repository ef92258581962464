/*
 * Wraps each texture of an array in a private ISlider whose GetImage hands it back, so a texture
 * list can feed a slide view.
 */
namespace SWork.Unity.Extension
{
    public static class SliderExtension
    {
        class TextureSlider : ISlider
        {
            public ITexture Texture;

            public ITexture GetImage()
            {
                return Texture;
            }
        }

        /// <summary>
        /// One slide per texture, in order; null gives no slides.
        /// </summary>
        public static ISlider[] CreateISlider(this ITexture[] textures)
        {
            int count = textures?.Length ?? 0;
            ISlider[] sliders = new ISlider[count];
            for (int i = 0; i < count; i++)
            {
                // A null texture still makes a slide, whose GetImage then returns null.
                sliders[i] = new TextureSlider() { Texture = textures[i] };
            }
            return sliders;
        }
    }
}
