/*
 * Declares the two location categories and a Location record whose ToJson builds the nested object
 * stored for a location: the category name, contact, trilingual name and description, coordinates
 * and range.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public enum Category
{
    temple,
    special
}

public class Location
{
    public string UID { get; set; }
    public GeoCoordinate Coordinate { get; set; }
    public Contact ContactInfo { get; set; }
    public MultiLanguageString Name { get; set; }
    public MultiLanguageString Description { get; set; }
    public string ImageUrls { get; set; }
    public Category Category { get; set; }
    public string SlideShowUrl { get; set; }
    public double Range { get; set; }
    public string[] Gallary { get; set; }
    public ReviewProperty ReviewPropertys { get; set; }
    public string GetUID()
    {
        return UID;
    }

    public List<Review> Reviews { get; set; }

    /// <summary>
    /// UID, SlideShowUrl, Gallary, ReviewPropertys and Reviews are left out. ContactInfo,
    /// Description, Coordinate and Name are dereferenced, so each must be set or this throws
    /// NullReferenceException.
    /// </summary>
    public JObject ToJson()
    {
        JObject res = new JObject();
        // Enum ToString gives the member name, so Category.temple becomes "temple".
        res.Add("category", this.Category.ToString());
        res.Add("image_urls", ImageUrls);

        var contact = new JObject();
        contact.Add("description", ContactInfo.Description);
        contact.Add("phone", ContactInfo.Phone);
        contact.Add("url", ContactInfo.Url);
        res.Add("contact", contact);

        var description = new JObject();
        description.Add("cn", Description.Cn);
        description.Add("en", Description.En);
        description.Add("th", Description.Th);
        res.Add("description", description);

        var geo = new JObject();
        geo.Add("latitude", Coordinate.Latitude);
        geo.Add("longitude", Coordinate.Longitude);
        res.Add("geocoordinate", geo);

        var name = new JObject();
        name.Add("cn", Name.Cn);
        name.Add("en", Name.En);
        name.Add("th", Name.Th);
        res.Add("name", name);

        res.Add("range", Range);

        return res;
    }
}
