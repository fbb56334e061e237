/*
 * Haptic notification kinds, Success, Warning and Error, valued 0 to 2.
 */
namespace TapticPlugin
{
    public enum NotificationFeedback
    {
        Success, Warning, Error
    }
}
