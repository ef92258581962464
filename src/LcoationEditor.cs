/*
 * Reads a new location's name, description, image URL, range and coordinates from text fields and
 * hands them, with the chosen Category, to DatabaseHandler.PushLocation; it can also sign the user
 * out.
 */
using UnityEngine;
using TMPro;
using System;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine.SceneManagement;
using Firebase;
using System.Globalization;


public class LcoationEditor : MonoBehaviour
{
    public Category cat;
    public TMP_InputField _name;
    public TMP_InputField _description;
    public TMP_InputField _imgurl_location;
    public TMP_InputField _range;
    public TMP_InputField lat;
    public TMP_InputField logt;
    DatabaseHandler db;
    // Start is called before the first frame update
    void Start()
    {
        // The handler is created in Start, so AddButton relies on Start having run first.
        db = new DatabaseHandler();
    }


    public void AddButton()
    {
        Debug.Log("lat : "+lat.text+",long : "+logt.text);
        // double.Parse throws on empty or malformed text, so a bad field stops AddButton before
        // anything is pushed.
        double latitude = double.Parse(lat.text, CultureInfo.InvariantCulture);
        double longitude= double.Parse(logt.text, CultureInfo.InvariantCulture);
        // All three are parsed with the invariant culture, so the decimal separator is always ".".
        Double range=  double.Parse(_range.text.ToString(), CultureInfo.InvariantCulture);
        db.PushLocation(_name.text, _description.text, _imgurl_location.text, range,latitude,longitude, cat);
    }

    public void Signout()
    {
        FirebaseAuth.DefaultInstance.SignOut();
        SceneManager.LoadScene("Login_Scene_New");
    }

}
