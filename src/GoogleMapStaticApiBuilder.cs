/*
 * Builds a Static Maps image URL from Center, the fixed zoom 15 and a Width x Height size in
 * pixels. It adds one markers parameter per Maker, and the key when the resource has text. Each
 * Maker renders itself through ToString, whose coordinates go through GoogleMapUrlBuilder.ToText
 * so the decimal point is culture invariant.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds a Google Static Maps picture URL around Center with the given markers. The API key is a
/// setting: the text of the GoogleMapApiKey resource.
/// </summary>
public class GoogleMapStaticApiBuilder
{
    private const string BaseUrl = "https://maps.googleapis.com/maps/api/staticmap";
    private const int Zoom = 15;
    private static string _apiKey;

    private static string ApiKey
    {
        get
        {
            if (_apiKey == null)
            {
                // The key is read once and cached. A missing resource caches an empty string, so
                // the lookup is not repeated and the key parameter is left out.
                _apiKey = Resources.Load<TextAsset>("GoogleMapApiKey")?.text.Trim() ?? string.Empty;
            }
            return _apiKey;
        }
    }

    public GeoCoordinate Center;
    public int Width;
    public int Height;
    public Maker[] Makers;

    public class Maker
    {
        public enum MakerSize
        {
            Tiny,
            Small,
            Mid
        }

        public GeoCoordinate[] Coordinate;
        public Color Color;
        public MakerSize Size;
        public string Label;

        /// <summary>
        /// For example "size:mid|color:0xFF0000|label:A|13.75,100.5".
        /// </summary>
        public override string ToString()
        {
            var res = new StringBuilder("size:" + Size.ToString().ToLowerInvariant());
            res.Append("|color:0x" + Hex(Color.r) + Hex(Color.g) + Hex(Color.b));
            if (!string.IsNullOrEmpty(Label))
            {
                res.Append("|label:" + Uri.EscapeDataString(Label));
            }
            foreach (var coordinate in Coordinate ?? new GeoCoordinate[0])
            {
                res.Append("|" + GoogleMapUrlBuilder.ToText(coordinate));
            }
            return res.ToString();
        }

        private static string Hex(float channel)
        {
            // Each colour channel from 0 to 1 is clamped and scaled to two hex digits: r = 1 gives
            // FF, and g = 0.5 gives 80 because 127.5 rounds to 128.
            return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255).ToString("X2");
        }
    }

    public string GetTextureURL()
    {
        var url = new StringBuilder(BaseUrl);
        url.Append("?center=" + GoogleMapUrlBuilder.ToText(Center));
        // Width and Height form the size parameter, so 640 and 480 give size=640x480.
        url.Append("&zoom=" + Zoom + "&size=" + Width + "x" + Height);
        foreach (var maker in Makers ?? new Maker[0])
        {
            url.Append("&markers=" + maker);
        }
        if (ApiKey.Length > 0)
        {
            url.Append("&key=" + ApiKey);
        }
        return url.ToString();
    }
}
