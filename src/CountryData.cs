/*
 * A plain serializable record of a country's name, dial code and code.
 */
using UnityEngine;

[System.Serializable]
public class CountryData
{
    public string name { get; set; }
    public string dial_code { get; set; }
    public string code { get; set; }
}
