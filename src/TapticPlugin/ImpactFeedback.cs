/*
 * Haptic impact strengths, Light, Medium and Heavy, valued 0 to 2.
 */
namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Light, Medium, Heavy
    }
}
