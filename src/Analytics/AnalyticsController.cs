using System.Collections.Generic;

namespace Analytics
{
    /// <summary>
    /// The static entry that the games log through: each event goes to the bound analytics service,
    /// which AnalyticsBaseEventsSender hands over when the project starts.
    /// </summary>
    public static class AnalyticsController
    {
        private static IAnalyticsService _analyticsService;

        public static void Init(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public static void LogEventToAppMetrica(string message, List<string> parameters)
        {
            _analyticsService.LogEvent(message, parameters);
        }
    }
}
