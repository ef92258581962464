/// <summary>
/// Serializable XRData entry that also holds a ModelObject reference.
/// </summary>
[System.Serializable]
public class ModelData : XRData
{
    public ModelObject Model;
}
