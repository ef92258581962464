/// <summary>
/// A site's review page: the site, its description as a review, its contact and its star counts.
/// </summary>
public interface ILocationReview : ILocation, IReviews, IContact
{
    ITierRating[] GetTierStar();
}
