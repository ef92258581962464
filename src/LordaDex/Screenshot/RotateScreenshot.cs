/*
 * Rotates each finished screenshot a quarter turn, replacing the texture that ScreenshotTaker
 * passes with its resolution-update-end event with a copy whose width and height are swapped.
 */
using UnityEngine;

namespace LordaDex.Screenshot
{
	[ExecuteInEditMode]
	public class RotateScreenshot : MonoBehaviour 
	{
		void OnEnable()
		{
			// Removing first keeps a repeated OnEnable from subscribing the handler twice.
			ScreenshotTaker.onResolutionUpdateEndDelegate -= this.EndCallback;
			ScreenshotTaker.onResolutionUpdateEndDelegate += this.EndCallback;
		}

		void OnDisable()
		{
			ScreenshotTaker.onResolutionUpdateEndDelegate -= this.EndCallback;
		}

		void EndCallback(ScreenshotResolution res)
		{
			this.RotateTexture(res);
		}

		void RotateTexture(ScreenshotResolution res)
		{
			Texture2D flippedTexture = new Texture2D(res.m_Texture.height, res.m_Texture.width, res.m_Texture.format, false);

			for (int i = 0; i < res.m_Texture.width; i++)
			{
				for (int j = 0; j < res.m_Texture.height; j++)
				{
					// Source pixel (width-1-i, j) lands at (j, i): in a 4x2 texture, (3,0) goes to
					// (0,0) and (0,1) to (1,3).
					Color color = res.m_Texture.GetPixel(res.m_Texture.width - 1 - i, j);
					flippedTexture.SetPixel(j, i, color);
				}
			}

			flippedTexture.Apply();

			Debug.Log ("Screenshot rotated");
			// The old texture is destroyed before its reference is replaced, so res holds only the
			// rotated copy.
			DestroyImmediate(res.m_Texture);
			res.m_Texture = flippedTexture;
		}
	}
}
