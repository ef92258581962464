/// <summary>
/// A star tier and how many ratings it holds.
/// </summary>
public interface ITierRating
{
    float GetTier();
    int GetQuantity();
}
