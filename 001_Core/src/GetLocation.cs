using System.Collections.Generic;
using UnityEngine;
using System;

public class GetLocation : MonoBehaviour
{

  List<Location> Locations;

  public void Get()
  {
    FirebaseHandler db = FirebaseHandler.Instance;
    // Locations is assigned before IsSuccess is checked, so a failed call may overwrite it with an
    // empty or null value.
    db.GetLocations((i) =>
    {
      this.Locations = i.Value;
      if (i.IsSuccess == false)
      {
        Debug.Log("getlocation fail " + i.Error);
        return;
      }
      Debug.Log("Get location success count :" + Locations.Count);
    });
  }
}
