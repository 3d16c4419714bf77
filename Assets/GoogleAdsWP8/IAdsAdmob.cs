namespace GoogleAdsWP8
{
    public interface IAdsAdmob
    {
        /// <summary>
        /// Creates an ad.
        /// </summary>
        /// <param name="adUnitId">The AdMob ad unit ID.</param>
        /// <param name="position">Enum value for position on the screen</param>		                      
        bool CreateAds(string adUnitId, int position = 0);

        /// <summary>
        /// With the defaults, a smart banner is requested and the zero width and height are not
        /// used as a size.
        /// </summary>
        void SetSize(bool isSmartBanner = true, float width = 0f, float height = 0f);

        /// <summary>
        /// Initiates an AdMob ad request.
        /// </summary>
        /// <param name="request">contains the ad configuration</param>
        /// <returns>true: Was able to load ad. FALSE: Failed to load add</returns>
        bool LoadAds(AdRequest request);

        void ShowAds();

        void HideAds();

        void DestroyAds();

        /// <summary>
        /// Checks if an ad was loaded sucessfully
        /// </summary>
        /// <returns> TRUE: Ad was loaded. FALSE: Ad was not loaded</returns>
        bool IsLoaded();
        /// <summary>
        /// The returned number is meant to be read as an AdState value, so the two must stay in
        /// step.
        /// </summary>
        int GetCurrentState();
    }
}
