/*
 * Downloads an AssetBundle from Firebase Storage when the component awakes, logs the asset names
 * it holds, and instantiates every GameObject asset in it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectCreation : MonoBehaviour
{

  public int count;
  public GameObject Prefabs;

  public float Range = 100f;

  void Awake()
  {
    StartCoroutine(LoadAssetbutndle());
  }

  // Update is called once per frame
  void Update()
  {
  }

  public IEnumerator LoadAssetbutndle()
  {
    string url = "https://firebasestorage.googleapis.com/v0/b/example-project.appspot.com/o/xrmode?alt=media&token=YOUR_STORAGE_TOKEN";
    using (WWW www = new WWW(url))
    {
      yield return www;
      AssetBundle bundle = www.assetBundle;
      Debug.Log("WWW null ? " + www.bytesDownloaded + ",Bundle is null ? " + (bundle == null));
      // A failed download or a response that is not a bundle gives a null bundle, so the coroutine
      // stops without instantiating anything.
      if (bundle == null) yield break;
      foreach (string assetName in bundle.GetAllAssetNames())
      {
        Debug.Log("have -> " + assetName);
      }
      GameObject[] assets = bundle.LoadAllAssets<GameObject>();
      foreach (GameObject asset in assets)
      {
        GameObject created = Instantiate(asset);
        Debug.Log("Create -> " + created);
      }
    }
  }
}
