// Stand-in for the Mobile Native Popups plug-in (MNP, MNPopup): not the plug-in's code; written from the callers.
// A popup is written to the log and stays open until StandIn.PopupHost.Press presses one of its actions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MNPopup
{
    public delegate void MNPopupAction();

    internal readonly List<KeyValuePair<string, MNPopupAction>> Actions = new List<KeyValuePair<string, MNPopupAction>>();

    public MNPopup(string title, string message)
    {
        Title = title;
        Text = message;
    }

    public string Title { get; }
    public string Text { get; }
    public string[] ActionTitles => Actions.Select(a => a.Key).ToArray();

    public void AddAction(string title, MNPopupAction action) => Actions.Add(new KeyValuePair<string, MNPopupAction>(title, action));

    public void Show() => StandIn.PopupHost.Open(this);
}

public static class MNP
{
    public static void ShowPreloader(string title, string message) => StandIn.PopupHost.SetPreloader(title + ": " + message);

    public static void HidePreloader() => StandIn.PopupHost.SetPreloader(null);
}

namespace StandIn
{
    /// <summary>The user's side of the native popups: what is open, and pressing a button.</summary>
    public static class PopupHost
    {
        private static readonly List<MNPopup> _open = new List<MNPopup>();

        /// <summary>The newest open popup, or null.</summary>
        public static MNPopup Current => _open.LastOrDefault();
        public static bool PreloaderShown => PreloaderText != null;
        public static string PreloaderText { get; private set; }

        internal static void Open(MNPopup popup)
        {
            if (_open.Contains(popup)) return;
            _open.Add(popup);
            Debug.Log("[popup] " + popup.Title + ": " + popup.Text + " [" + string.Join(" | ", popup.ActionTitles) + "]");
        }

        internal static void SetPreloader(string text)
        {
            if (text == PreloaderText) return;
            PreloaderText = text;
            Debug.Log(text == null ? "[preloader] hidden" : "[preloader] " + text);
        }

        /// <summary>Presses the action with that title on the newest popup: it closes and the action runs.</summary>
        public static void Press(string actionTitle)
        {
            var popup = Current;
            var action = popup?.Actions.FirstOrDefault(a => a.Key == actionTitle);
            if (action?.Key == null)
            {
                Debug.Log("[popup] no open popup has the action '" + actionTitle + "'");
                return;
            }
            _open.Remove(popup);
            Debug.Log("[popup] pressed " + actionTitle);
            action.Value.Value?.Invoke();
        }

        public static void Reset()
        {
            _open.Clear();
            PreloaderText = null;
        }
    }
}
