/*
 * Asset that lists the filter buttons TravelView builds: one Prefab instance per Buttons entry,
 * with the entries serialized through Odin.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holding Configuration for TravelFilterButton
/// </summary>
[CreateAssetMenu(fileName = "TravelFilterButton_", menuName ="UI/Travel/Button")]
public class TravelFilterSetting : SerializedScriptableObject
{
    public TravelFilterButton Prefab;

    [OdinSerialize]
    public List<FilterButtonStruct> Buttons;
}
