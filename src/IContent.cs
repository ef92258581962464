using System;

/// <summary>
/// A written item (news, review, comment) with its author, time and pictures.
/// </summary>
public interface IContent : IIdentify, IImageGallery
{
    string GetAuthor();
    string GetContent();
    DateTime GetCreatedDate();
}
