/*
 * Needs a TMP_Dropdown alongside it and holds references to it and two other objects; its select
 * and deselect handlers are empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TMP_Dropdown))]
public class DropdownController : MonoBehaviour, ISelectHandler
{
    public TMP_Dropdown Dropdown;
    public GameObject FieldPhoneNumber;
    public GameObject ButtonRegis;

    public void OnSelect(BaseEventData eventData)
    {
    }

    public void OnDeselect(BaseEventData eventData)
    {
    }
}
