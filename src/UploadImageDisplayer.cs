/*
 * Holds a fixed set of image upload slots and collects the paths they hold. ImagePaths builds a
 * new list on each read, in slot order, skipping empty slots. Open activates every slot and
 * Cleanup clears each one.
 */
using System.Collections.Generic;
using SWork.Unity.Extension;
using UnityEngine;

public class UploadImageDisplayer : MonoBehaviour
{
    [Header("Image Slots")]
    public UploadImageSlot[] PreviewSlots;
    public Transform PreviewContent;

    public List<string> ImagePaths
    {
        get
        {
            // A fresh list on each read, so callers can change it without affecting the slots.
            List<string> images = new List<string>();
            foreach (UploadImageSlot image in PreviewSlots)
            {
                if (!string.IsNullOrEmpty(image.ImagePath))
                {
                    string imagePath = image.ImagePath;
                    images.Add(imagePath);
                    Debug.Log("Get upload image path = " + imagePath);
                }
            }

            return images;
        }
    }

    public void Open()
    {
        foreach (UploadImageSlot image in PreviewSlots) image.ActiveGameObject();
    }

    public void Cleanup()
    {
        foreach(UploadImageSlot image in PreviewSlots)
        {
            image.Cleanup();
        }
    }
}
