using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

/// <summary>
/// Fills the country dropdown from the CountryCodes resource, a JSON list of CountryData, and gives
/// the dial code of the chosen country.
/// </summary>
public class ReadJsonCountryData : MonoBehaviour
{
    public TMP_Dropdown Dropdown;
    const string ResourceName = "CountryCodes";

    List<CountryData> _countries;

    void Start()
    {
        LoadCountries();
    }

    /// <summary>
    /// Options read "Thailand (+66)"; the first entry of the list is chosen by default.
    /// </summary>
    void LoadCountries()
    {
        var json = Resources.Load<TextAsset>(ResourceName);
        _countries = JsonConvert.DeserializeObject<List<CountryData>>(json.text);
        Dropdown.ClearOptions();
        Dropdown.AddOptions(_countries.Select(c => c.name + " (" + c.dial_code + ")").ToList());
    }

    /// <summary>
    /// For example "+66" while Thailand is chosen.
    /// </summary>
    public string GetDialCode()
    {
        if (_countries == null)
        {
            LoadCountries();
        }
        return _countries[Dropdown.value].dial_code;
    }
}
