namespace SWork.Unity.Extension
{
    /// <summary>
    /// Totals of star tiers; a null array counts as no ratings.
    /// </summary>
    public static class TierRatingExtension
    {
        public static int GetTotalQuantity(this ITierRating[] ratings)
        {
            int total = 0;
            foreach (var rating in ratings ?? new ITierRating[0])
            {
                total += rating.GetQuantity();
            }
            return total;
        }

        /// <summary>
        /// The tiers averaged by their quantities, e.g. two 5s and one 2 give 4; 0 with no ratings.
        /// </summary>
        public static float GetAverageTier(this ITierRating[] ratings)
        {
            int total = ratings.GetTotalQuantity();
            if (total == 0)
                return 0;

            float sum = 0;
            foreach (var rating in ratings)
            {
                sum += rating.GetTier() * rating.GetQuantity();
            }
            return sum / total;
        }
    }
}
