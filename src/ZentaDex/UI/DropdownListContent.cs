/*
 * Shows and hides a dropdown's list panel by switching its own GameObject active or inactive.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZentaDex.UI
{
    public class DropdownListContent : MonoBehaviour
    {
        [Tooltip("List item will instantiate in content body , if content body is null item will spawn in this object body(transform)")]
        public RectTransform ContentBody;



        public void Show()
        {
            // The parameterless overload passes a null data list to the overload below.
            Show(null);
        }

        public void Show(List<DropdownItemData> data)
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            // Deactivating also hides every child object under this one.
            gameObject.SetActive(false);
        }
    }
}
