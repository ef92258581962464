public static class CacheImageExtension
{
    /// <summary>
    /// One CacheImage per URL, in order; null gives an empty array.
    /// </summary>
    public static CacheImage[] CreateCacheImages(string[] urls)
    {
        int count = urls?.Length ?? 0;
        CacheImage[] images = new CacheImage[count];
        for (int i = 0; i < count; i++)
        {
            images[i] = new CacheImage(urls[i]);
        }
        return images;
    }
}
