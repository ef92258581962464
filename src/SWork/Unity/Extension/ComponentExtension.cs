/*
 * Extension methods that switch GameObjects and Behaviours on or off, and fetch a component's
 * RectTransform. ActiveGameObject and DeactiveGameObject both pass through SetActiveOfGameObject,
 * which holds the null check; Active and Deactive call SetActive on the GameObject directly.
 */
using UnityEngine;

namespace SWork.Unity.Extension
{
    /// <summary>
    /// Shortcuts for active states and transforms; the component forms do nothing on a missing
    /// component.
    /// </summary>
    public static class ComponentExtension
    {
        public static void Active(this GameObject gameObject)
        {
            gameObject.SetActive(true);
        }

        public static void Deactive(this GameObject gameObject)
        {
            gameObject.SetActive(false);
        }

        public static void ActiveGameObject(this Component component)
        {
            component.SetActiveOfGameObject(true);
        }

        public static void DeactiveGameObject(this Component component)
        {
            component.SetActiveOfGameObject(false);
        }

        public static void SetActiveOfGameObject(this Component component, bool active)
        {
            // Unity's overloaded == also counts a destroyed component as null, so a destroyed one
            // is skipped here.
            if (component != null)
            {
                component.gameObject.SetActive(active);
            }
        }

        public static void SetEnable(this Behaviour behaviour, bool enable)
        {
            if (behaviour != null)
            {
                behaviour.enabled = enable;
            }
        }

        public static RectTransform GetRectTransform(this Component component)
        {
            // The as-cast gives null when the object has a plain Transform.
            return component.transform as RectTransform;
        }

        /// <summary>
        /// Null for a missing or destroyed object, so ?. can follow.
        /// </summary>
        public static T ObjectOrNull<T>(this T obj) where T : Object
        {
            // Unity's == is true for destroyed objects, but ?. checks only for real null, so a
            // true null is returned in that case.
            return obj == null ? null : obj;
        }
    }
}
