/*
 * Logs a named analytics event with an optional list of string parameters.
 */
using System.Collections.Generic;

namespace Analytics
{
	public interface IAnalyticsService
	{
		void LogEvent(string message, List<string> parameters = null);
	}
}
