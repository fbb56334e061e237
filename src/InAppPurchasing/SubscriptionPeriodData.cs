using System;

namespace InAppPurchasing
{
    /// <summary>
    /// One paid period of a subscription, in UTC as the store reports it.
    /// </summary>
    public class SubscriptionPeriodData
    {
        public DateTime Start { get; }
        public DateTime End { get; }

        public SubscriptionPeriodData(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }
    }
}
