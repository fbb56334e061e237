namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Values run from 0 to 7 in order; inserting a member shifts later values.
    /// </summary>
    public enum NotificationIcon
    {
        anp_bell,
        anp_clock,
        anp_event,
        anp_heart,
        anp_message,
        anp_star,
        notifyiconsmall,
        Alert
    }
}
