/*
 * Implements IGALogger with methods that do nothing, so every message and request report is
 * dropped.
 */
using System;

public class GAEmptyLogger:IGALogger
{
	public void log(String data)
	{
	}
	
	
	public void logStartRequest(string url)
	{
	}
	
	public void logSuccessfulRequest(string url)
	{
	}
	
	
	public void logFailedRequest(string url,string error)
	{
	}
}
