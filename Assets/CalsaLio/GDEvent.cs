/*
 * Defines the framework's events as a fixed set of static instances. The constructor is private,
 * so no others can exist and reference equality identifies an event, which lets each one key a
 * table. EventID holds the name given, and ToString returns it for logging.
 */
namespace CalsaLio
{
    /// <summary>
    /// The app's framework events. Each event is one shared instance, so it can key event tables.
    /// </summary>
    public class GDEvent
    {
        public static readonly GDEvent OnAppInit = new GDEvent("OnAppInit");
        public static readonly GDEvent OnSettingLoaded = new GDEvent("OnSettingLoaded");
        public static readonly GDEvent OnAppStart = new GDEvent("OnAppStart");
        public static readonly GDEvent OnAppPaused = new GDEvent("OnAppPaused");
        public static readonly GDEvent OnAppResumed = new GDEvent("OnAppResumed");
        public static readonly GDEvent OnAppDestroy = new GDEvent("OnAppDestroy");
        public static readonly GDEvent OnAppLogInfo = new GDEvent("OnAppLogInfo");
        public static readonly GDEvent OnAppLogWarning = new GDEvent("OnAppLogWarning");
        public static readonly GDEvent OnAppLogError = new GDEvent("OnAppLogError");

        public string EventID { get; private set; }

        /// <summary>
        /// Private, so the nine static fields above are the only instances.
        /// </summary>
        private GDEvent(string eventID)
        {
            EventID = eventID;
        }

        public override string ToString()
        {
            return EventID;
        }
    }
}
