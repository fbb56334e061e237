/*
 * UI lock contract keyed by locker objects, with optional text; IsLocked is overloaded with and
 * without a locker.
 */
namespace ThreeCatsPicnik.UI
{
    public interface IUiLocker
    {
        bool IsLocked();
        bool IsLocked(object locker);
        void ChangeLockState(object locker, bool state, string text = null);
        void Lock(object locker, string text = "");
        void Unlock(object locker);
    }
}
