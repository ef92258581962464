// Stand-in for the screenshot plug-in (LordaDex.Screenshot: ScreenshotManager, ScreenshotTaker, ScreenshotResolution):
// not the plug-in's code; written from the callers. Nothing is rendered here, so the captured screen is a blank
// texture of the screen's size; it goes through the resolution-update callbacks and is saved as a PNG.
using System;
using System.IO;
using StandIn;
using UnityEngine;

namespace LordaDex.Screenshot
{
    public class ScreenshotResolution
    {
        public Texture2D m_Texture;
    }

    public static class ScreenshotTaker
    {
        /// <summary>Called with each captured resolution before it is saved; handlers may replace m_Texture.</summary>
        public static Action<ScreenshotResolution> onResolutionUpdateEndDelegate;
    }

    public class ScreenshotManager : MonoBehaviour
    {
        public event Action onCaptureBeginDelegate, onCaptureEndDelegate;

        /// <summary>Captures the screen into StandInData.Dir/screenshots/.</summary>
        public void Capture()
        {
            onCaptureBeginDelegate?.Invoke();
            var res = new ScreenshotResolution { m_Texture = new Texture2D(Screen.width, Screen.height) };
            ScreenshotTaker.onResolutionUpdateEndDelegate?.Invoke(res);
            string path = StandInData.PathOf("screenshots", "screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
            File.WriteAllBytes(path, res.m_Texture.EncodeToPNG());
            Debug.Log("Screenshot saved to " + path);
            onCaptureEndDelegate?.Invoke();
        }
    }
}
