using System.Collections.Generic;
using UnityEngine;
using System;

public class GetLocation : MonoBehaviour
{

  List<Location> Locations;

  public void Get()
  {
    FirebaseHandler db = FirebaseHandler.Instance;
    // Locations is assigned only after IsSuccess is checked, so a failed call keeps the earlier
    // list.
    db.GetLocations((result) =>
    {
      if (result.IsSuccess == false)
      {
        Debug.Log("getlocation fail " + result.Error);
        return;
      }
      this.Locations = result.Value;
      Debug.Log("Get location success count :" + Locations.Count);
    });
  }
}
