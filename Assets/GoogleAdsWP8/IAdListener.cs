namespace GoogleAdsWP8
{
    /// <summary>
    /// Implementations receive every ad event, so each method must be provided even when the app
    /// ignores that event.
    /// </summary>
    public interface IAdListener
    {
        /// <summary>
        /// Called when ad is received.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        /// Called when ad request failed.
        /// </summary>
        void FireAdFailedToLoad(string message);

        /// <summary>
        /// Fired when ad is clicked by user
        /// </summary>
        void FireAdOpened();

        /// <summary>
        /// Fired when ad is about to be closed.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// Fired when ad is closed by user and control going to return back to host application. 
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// Fired when user is going to be redirected to Landing URL and leaving your application.
        /// </summary>
        void FireAdLeftApplication();
    }
}
