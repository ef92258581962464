/*
 * Shows a location's name, main image and distance from the last known device position on a
 * banner. Set stores the location and fills the name and image, with the distance first forced to
 * the out-of-range label. Reload needs a stored location, since it reads it to restore a missing
 * image and to compute the real distance.
 */
using UnityEngine;
using UnityEngine.UI;
using SWork.Extension;
using SWork.Unity.Extension;
using SWork.UnityUtility;

public class LocationBanner : MonoBehaviour, IReload
{
    private ILocation _location;

    public readonly MultiLanguageString DistanceUnit =
    new MultiLanguageString()
    {
        Th = "กม.",
        En = "KM.",
        Cn = "千米"
    };

    public Text Name;
    public Text Distance;
    public RawImage ImageBanner;
    public Button Button
    {
        get { return GetComponent<Button>(); }
    }

    public void Set(ILocation location)
    {
        _location = location;

        string name = location?.GetName() ?? string.Empty;
        string area = location?.GetLocationArea();
        Texture image = (location as IImageGallery)?.GetMainImage().GetTexture();

        Set(name, area, image);
    }

    private void UpdateDistance()
    {
        // The calculated distance is divided by 1000 before display, so a result of 2500 is shown
        // as 2.5.
        float distance = (float)GeoCoordinate.CalculateDistance(_location.GetGeocoordinate(),
    new GeoCoordinate(LocationInput.Instance.LastPosition.Latitude, LocationInput.Instance.LastPosition.Longtitude));
        SetDistance(distance / 1000f);
    }
    private void SetDistance(float distance)
    {

        // Formatting with #,##0.0 turns 1234.56 into 1,234.6; any value outside 0 to 9999,
        // including the -1 that Set passes, shows the fixed >1,000 label.
        if (distance >= 0 && distance <= 9999f)
        {
            Distance.Set(distance.ToString("#,##0.0") + System.Environment.NewLine + GetDistanceUnit());

        }
        else
        {
            Distance.Set(">1,000" + System.Environment.NewLine + GetDistanceUnit());
        }
    }

    private void Set(string name, string area, Texture image)
    {
        Set(name, area, image, -1);
    }

    private void Set(string name, string area, Texture image, double distance)
    {
        Name.Set(name);

        SetImage(image);
        SetDistance((float)distance);
    }

    private void SetImage(Texture texture)
    {
        if (texture != null)
        {
            ImageBanner.texture = texture;
            ImageBanner.enabled = true;
        }
        else
        {
            // A null texture also disables the RawImage, so the banner shows no image until Reload
            // finds one.
            if (ImageBanner.texture != null)
            {
                ImageBanner.texture = texture;
            }

            ImageBanner.enabled = false;
        }
    }

    private string GetDistanceUnit()
    {
        return DistanceUnit.GetByLanguage();
    }

    public ILocation GetLocation()
    {
        return _location;
    }

    public void Reload()
    {
        if (ImageBanner.texture == null)
        {
            Texture texture = (_location as IImageGallery)?.GetMainImage().GetTexture();
            SetImage(texture);
        }

        UpdateDistance();
    }
}
