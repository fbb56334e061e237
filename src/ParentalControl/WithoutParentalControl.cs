using System;

namespace ParentalControl
{
    /// <summary>
    /// No gate: there is no question, and every transition runs at once as a passed check.
    /// </summary>
    public class WithoutParentalControl : IParentalControl
    {
        public event Action<bool> OnParentalControlResult;

        public string Question
        {
            get { return string.Empty; }
        }

        public void ControlTransition(Action transition, Action parentalControl)
        {
            transition();
            if (OnParentalControlResult != null)
            {
                OnParentalControlResult(true);
            }
        }
    }
}
