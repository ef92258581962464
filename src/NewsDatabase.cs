using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The news shown on the home page; pictures are URLs loaded as CacheImage.
/// </summary>
[CreateAssetMenu(fileName = "NewsDatabase", menuName = "UI/News/Database")]
public class NewsDatabase : ScriptableObject
{
    public List<News> Data;

    [Serializable]
    public class News : IContent
    {
        public string ID;
        public string Name;
        public string Content;
        public string Author;
        public DateTime Date;
        public string[] ImageUrls;

        public string GetIdentify()
        {
            return ID;
        }

        public string GetName()
        {
            return Name;
        }

        public string GetContent()
        {
            return Content;
        }

        public string GetAuthor()
        {
            return Author;
        }

        public DateTime GetCreatedDate()
        {
            return Date;
        }

        /// <summary>
        /// The first picture, or null when there is none.
        /// </summary>
        public ITexture GetMainImage()
        {
            return ImageUrls != null && ImageUrls.Length > 0 ? new CacheImage(ImageUrls[0]) : null;
        }

        public ITexture[] GetGalleryImages()
        {
            return CacheImageExtension.CreateCacheImages(ImageUrls);
        }
    }
}
