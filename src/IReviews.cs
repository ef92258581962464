/// <summary>
/// A review or comment with its star rating.
/// </summary>
public interface IReviews : IContent
{
    ITierRating GetRating();
}
