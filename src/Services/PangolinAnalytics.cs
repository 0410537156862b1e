/*
 * Gives the app's analytics events their names and passes each one to Analytics.Track with at most
 * one field. A config change reports the game and language config versions joined by a slash.
 */
using com.torvinex.pangolin.config;

public static class PangolinAnalytics
{
    public static void TrackConfigChange()
    {
        Analytics.Track("config_change", "version", GameConfigHandler.Instance.Data.version + "/" + LangConfigHandler.Instance.Data.version);
    }

    public static void TrackSessionStart()
    {
        Analytics.Track("app_session_start");
    }

    public static void TrackDeeplinkHandled(string refId)
    {
        Analytics.Track("deeplink_handled", "ref", refId);
    }

    public static void TrackDeeplinkRedeem(string refId)
    {
        Analytics.Track("deeplink_redeem", "ref", refId);
    }

    public static void TrackAppView(string view)
    {
        Analytics.Track("app_view", "view", view);
    }
}
