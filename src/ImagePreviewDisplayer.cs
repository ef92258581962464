/*
 * Fills a fixed array of ImageSlot components from textures or URLs, pairing slot i with element
 * i. A slot is shown only when its element holds data, and the displayer's own GameObject only if
 * some slot received data.
 */
using UnityEngine;
using SWork.Extension;
using SWork.Unity.Extension;

public class ImagePreviewDisplayer : MonoBehaviour
{
    [SerializeField]
    private ImageSlot[] Images;

    /// <summary> แสดงภาพด้วย ITexture[] </summary>
    public void Display(ITexture[] textures)
    {
        bool isHavadataSet = false;

        // If Images is null, i < Images?.Length compares against null and is false, so the loop is
        // skipped and the displayer hides itself.
        for (int i = 0; i < Images?.Length; i++)
        {
            ITexture texture = textures.GetIndex(i);
            ImageSlot slot = Images.GetIndex(i);
            slot.SetActiveOfGameObject(texture != null);

            // ใส่ Data
            if (texture!=null)
            {
                slot.SetImage(texture);
                isHavadataSet |= true;
            }

        }

        this.SetActiveOfGameObject(isHavadataSet);
    }

    /// <summary> แสดงภาพ ด้วย url[] </summary>
    public void Display(string[] imgUrls)
    {
        bool isHavadataSet = false;

        for (int i = 0; i < Images.Length; i++)
        {
            string url = imgUrls.GetIndex(i);
            ImageSlot slot = Images.GetIndex(i);
            // Null and empty URLs both count as no image; for example ["a", "", null] over three
            // slots shows slot 0, hides slots 1 and 2, and keeps the displayer visible.
            slot.SetActiveOfGameObject(url != null && !url.Equals(string.Empty));

            if (url != null && !url.Equals(string.Empty))
            {
                slot.SetImage(url);
                isHavadataSet |= true;
            }
                

        }

        this.SetActiveOfGameObject(isHavadataSet);
    }

    /// <summary> แสดงภาพ ด้วย Texture[] </summary>
    public void Display(Texture[] textures)
    {
        bool isHavadataSet = false;

        for (int i = 0; i < Images.Length; i++)
        {
            Texture texture = textures.GetIndex(i);
            ImageSlot slot = Images.GetIndex(i);
            slot.SetActiveOfGameObject(texture != null);

            // ใส่ Data
            if (texture != null)
            {
                slot.SetImage(texture);
                isHavadataSet |= true;
            }

        }

        this.SetActiveOfGameObject(isHavadataSet);
    }
}
