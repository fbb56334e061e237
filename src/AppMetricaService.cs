/*
 * Reports an analytics event through AppMetrica, turning an optional string list into a nested
 * parameter dictionary in which each item is the key of the next and the last item is the
 * innermost value.
 */
using System.Collections.Generic;
using System.Linq;
using Analytics;

public class AppMetricaService: IAnalyticsService
{
    public void LogEvent(string message, List<string> parameters = null)
    {
        if (parameters.IsNullOrEmpty())
        {
            AppMetrica.Instance.ReportEvent(message);
        }
        else
        {
            Dictionary<string, object> result;
            if (parameters.Count == 1)
            {
                result = new Dictionary<string, object> { { parameters[0], string.Empty } };
                AppMetrica.Instance.ReportEvent(message, result);
            }
            else
            {
                // Example: [a, b, c, d] becomes {a: {b: {c: d}}}; the last two items are removed
                // from the caller's own list, so it is shorter after the call.
                var value = parameters.Last();
                parameters.RemoveAt(parameters.Count - 1);
                result = new Dictionary<string, object> { { parameters.Last(), value } };
                parameters.RemoveAt(parameters.Count - 1);
                if (!parameters.IsNullOrEmpty())
                {
                    // Walking backward wraps each earlier item around the result, so the first
                    // item ends up outermost.
                    for (int i = parameters.Count - 1; i >= 0; --i)
                    {
                        result = new Dictionary<string, object>
                        {
                            {
                                parameters[i], result
                            }
                        };
                    }
                }

                AppMetrica.Instance.ReportEvent (message, result);
            }
        }
    }  
}
