// Stand-in for the AppMetrica analytics SDK: each reported event is recorded with its parameters, nothing is sent.
using System.Collections.Generic;

public sealed record ReportedEvent(string Message, IDictionary<string, object> Parameters);

public class AppMetrica
{
    public static AppMetrica Instance { get; } = new AppMetrica();

    // Every event reported, in order (Parameters is null for a bare event).
    public static List<ReportedEvent> ReportedEvents { get; } = new List<ReportedEvent>();

    public void ReportEvent(string message)
    {
        ReportedEvents.Add(new ReportedEvent(message, null));
    }

    public void ReportEvent(string message, IDictionary<string, object> parameters)
    {
        ReportedEvents.Add(new ReportedEvent(message, parameters));
    }
}
