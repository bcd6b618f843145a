// Stand-in for the Google Analytics client: the logger interface its requests report to.

/// <summary>
/// Receives the analytics client's log lines and request results.
/// </summary>
public interface IGALogger
{
	void log(string data);

	void logStartRequest(string url);

	void logSuccessfulRequest(string url);

	void logFailedRequest(string url, string error);
}
