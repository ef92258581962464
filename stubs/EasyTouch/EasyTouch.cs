// Stand-in for the EasyTouch plug-in (HedgehogTeam.EasyTouch): not the plug-in's code; written from the callers.
// Gestures come from the host: StandIn.TouchHost raises them.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaPinch;
    }

    public static class EasyTouch
    {
        public static event Action<Gesture> On_SimpleTap, On_DoubleTap, On_Pinch, On_TouchDown;

        internal static void SimpleTap(Gesture g) => Raise("simple tap", On_SimpleTap, g);
        internal static void DoubleTap(Gesture g) => Raise("double tap", On_DoubleTap, g);
        internal static void Pinch(Gesture g) => Raise("pinch " + g.deltaPinch, On_Pinch, g);
        internal static void TouchDown(Gesture g) => Raise("touch down, moved " + g.deltaPosition, On_TouchDown, g);

        private static void Raise(string what, Action<Gesture> handler, Gesture gesture)
        {
            Debug.Log("[touch] " + what + " at " + gesture.position);
            handler?.Invoke(gesture);
        }

        internal static void Reset() => On_SimpleTap = On_DoubleTap = On_Pinch = On_TouchDown = null;
    }
}

namespace StandIn
{
    using HedgehogTeam.EasyTouch;

    /// <summary>The user's fingers on the screen (screen pixels).</summary>
    public static class TouchHost
    {
        public static void Tap(float x, float y) => EasyTouch.SimpleTap(new Gesture { position = new Vector2(x, y) });
        public static void DoubleTap(float x, float y) => EasyTouch.DoubleTap(new Gesture { position = new Vector2(x, y) });
        public static void Pinch(float delta) => EasyTouch.Pinch(new Gesture { deltaPinch = delta });

        /// <summary>A finger down at (x, y) that moved by (dx, dy) since the last frame.</summary>
        public static void TouchDown(float x, float y, float dx, float dy) =>
            EasyTouch.TouchDown(new Gesture { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) });

        /// <summary>Drops every handler (the objects that added them are gone after an engine reset).</summary>
        public static void Reset() => EasyTouch.Reset();
    }
}
