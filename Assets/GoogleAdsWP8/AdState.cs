using System.Linq;

namespace GoogleAdsWP8
{
    /// <summary>
    /// The values run from zero upward and are only meaningful as this set; a new state needs its
    /// own distinct number.
    /// </summary>
    public enum AdState
    {
        /// <summary>
        /// Represents the state of an ad where it hasnt been created.
        /// </summary>
        None = 0,

        /// <summary>
        /// Represents the state of an ad where it was created.
        /// </summary>
        Created = 1,

        /// <summary>
        /// Represents the state of an ad where is being loaded.
        /// </summary>
        Loading = 2,

        /// <summary>
        /// Represents the state of an ad where it was loaded successfully.
        /// </summary>
        Success = 3,

        /// <summary>
        /// Represents the state of an ad where it is shown to the user.
        /// </summary>
        Show = 4,

        /// <summary>
        /// Represents the state of an ad where it is hidden from the user.
        /// </summary>
        Hide = 5,

        /// <summary>
        /// Represents the state of an ad where it failed to be loaded.
        /// </summary>
        Fail = 6,
    }
}
