/*
 * Scan-mode choice panel. Each time it opens, it checks whether the device supports a gyroscope
 * and a location service, writes a warning line for each missing feature in the current language
 * and enables the buttons to match. Scanning GPS needs both features, previewing GPS needs only
 * the gyroscope, and the marker and back buttons are left as they are.
 */
using UnityEngine.UI;
using SWork.Unity.Extension;

using UnityEngine;

using System;




using GameObject = UnityEngine.GameObject;

using System.Security.Cryptography;
using SWork;
using SWork.Data;
using RSG;
using Gaia.Application;
using Core.System;
using Registry.UI;




[Serializable]
public class ARSelectionModeDisplayer : CanvasUI
{
    MultiLanguageString _noGPSString = new MultiLanguageString()
    {
        Th = "อุปกรณ์ของคุณไม่รองรับ GPS / การค้นหาสถานที่ของคุณ",
        En = "Your device doesn't support GPS / Location service.",
        Cn = "您的设备不支持GPS /定位服务。"
    };
    MultiLanguageString _noGyroString = new MultiLanguageString()
    {
        Th = "อุปกรณ์ของคุณไม่รองรับ Gyroscope",
        En = "Your device doesn't support Gyroscope.",
        Cn = "您的设备不支持陀螺仪。"
    };

    [Tooltip("Error text are attach in script. bcuz i lazy to implement unity serialize.")]
    public Text WarningText;

    [Header("Button")]
    public UnityEngine.UI.Button ScanGPSButton;

    public UnityEngine.UI.Button ScanMarkerButton;
    public UnityEngine.UI.Button PreviewGPSButton;
    public UnityEngine.UI.Button BackButton;

    protected override void OnOpen()
    {
        base.OnOpen();

        // The warning text is cleared first so messages from an earlier opening don't pile up.
        WarningText.Set(string.Empty);
        if (!SystemInfo.supportsGyroscope)
        {
            // The newline puts a following GPS warning on its own line, so a device lacking both
            // features shows two lines.
            WarningText.Set(_noGyroString.GetByLanguage() + Environment.NewLine);
        }

        if (!SystemInfo.supportsLocationService)
        {
            // Appends to the current text; when the gyroscope is present that text is empty, so
            // only the GPS message shows.
            WarningText.Set(WarningText.text + _noGPSString.GetByLanguage());
        }

        // Example: with a gyroscope but no location service, Scan GPS is disabled and Preview GPS
        // stays enabled.
        ScanGPSButton.interactable = SystemInfo.supportsGyroscope && SystemInfo.supportsLocationService;
        PreviewGPSButton.interactable = SystemInfo.supportsGyroscope;
    }
}
