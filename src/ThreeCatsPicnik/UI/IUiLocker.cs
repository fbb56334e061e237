namespace ThreeCatsPicnik.UI
{
    public interface IUiLocker
    {
        bool IsLocked();
        /// <summary>
        /// Locks are keyed by object, so each caller passes itself.
        /// </summary>
        bool IsLocked(object locker);
        void ChangeLockState(object obj, bool state, string text = null);
        void Lock(object obj, string text = "");
        void Unlock(object obj);
    }
}
