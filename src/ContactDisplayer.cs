/*
 * Shows a contact's description, phone, e-mail and website, hiding each text that ends up empty,
 * plus a static map image centred on and marked at the contact's location. Open stores the contact
 * through SetData before opening, and Call later reads that stored contact, so Call can only dial
 * after a contact has been opened. CleanupUI passes null, which blanks every field and still
 * requests a map, for a default GeoCoordinate.
 */
using System;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;


public class ContactDisplayer : UIAbstraction
{
    public RawImageLoader MapImage;
    public Text Description;
    public Text Telphone;
    public Text Email;
    public Text Website;

    /// <summary>
    /// Read only by Call; null before the first Open and after CleanupUI.
    /// </summary>
    private IContact _contact;

    public void CleanupUI()
    {
        SetData(null);
    }
    
    private void SetData(IContact contact)
    {
        _contact = contact;
        Description.Set(contact?.GetContactDescription() ?? String.Empty);
        Description.HideIfNoText();
        Telphone.Set(contact?.GetTelphone()?? String.Empty);
        Telphone.HideIfNoText();
        Email.Set(contact?.GetEmail() ?? String.Empty);
        Email.HideIfNoText();
        Website.Set(contact?.GetWebsite() ?? String.Empty);
        Website.HideIfNoText();
        
        // With no contact, the map is still requested, for a default-constructed coordinate.
        string textureURL = GetGoogleMapTextureURL(contact?.GetContactLocation()??new GeoCoordinate());
        MapImage.SetImage(textureURL, true);
    }

    public void Open(IContact contact)
    {
        SetData(contact);
        Open();
    }

    public void Call()
    {
        Debug.Log("call phone");
        // An empty number, "-" and no contact at all count as no number.
        if (!(_contact?.GetTelphone()).SafeNull().Equals(String.Empty) && !_contact.GetTelphone().Equals("-"))
        {
            Application.OpenURL("tel://" + _contact.GetTelphone());
        }

    }

    private string GetGoogleMapTextureURL(GeoCoordinate coordinate)
    {
        GoogleMapStaticApiBuilder builder = new GoogleMapStaticApiBuilder();
        builder.Center = coordinate;
        // The map is requested at the image rect's current size, cut down to whole pixels; a rect
        // of 320.7 by 180.2 asks for 320 by 180.
        builder.Width = (int)MapImage.Image.rectTransform.rect.size.x;
        builder.Height = (int)MapImage.Image.rectTransform.rect.size.y;
        builder.Makers = new[]
        {
            new GoogleMapStaticApiBuilder.Maker()
            {
                // One red mid-size marker with a fixed label sits on the same point as the map
                // centre.
                Coordinate = new [] {new GeoCoordinate(coordinate.Latitude,coordinate.Longitude)},
                Color = Color.red,
                Size = GoogleMapStaticApiBuilder.Maker.MakerSize.Mid,
                Label = "จุดหมาย"
            }
        };
        
        return builder.GetTextureURL();
    }
}
