using System.Collections.Generic;
using Zenject;

namespace Analytics
{
    /// <summary>
    /// Sends the events that are not a game's own (popups shown, rates, push answers) and gives the
    /// static AnalyticsController the bound service at start.
    /// </summary>
    public class AnalyticsBaseEventsSender : IInitializable
    {
        /// <summary>
        /// The whole minutes that a time-to-finish event may report; a count not listed reports 0.
        /// </summary>
        public static readonly List<int> PeriodDatas = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20, 30, 45, 60 };

        private readonly IAnalyticsService _analyticsService;

        public AnalyticsBaseEventsSender(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public void Initialize()
        {
            AnalyticsController.Init(_analyticsService);
        }

        public void ReportFullVersionPopupShowed()
        {
            _analyticsService.LogEvent("popup_full_version", new List<string> { "show" });
        }

        public void ReportRatePopupShowed()
        {
            _analyticsService.LogEvent("popup_rate", new List<string> { "show" });
        }

        public void ReportRatePopupRated(int starsCount)
        {
            _analyticsService.LogEvent("popup_rate", new List<string> { "rated", starsCount.ToString() });
        }

        public void ReportRatePush(bool state)
        {
            _analyticsService.LogEvent("popup_push", new List<string> { "answer", state ? "yes" : "no" });
        }
    }
}
