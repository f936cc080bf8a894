/*
 * Reports an exception thrown inside a caller's event handler, prefixing the caller's message with
 * text that points the reader to that handler.
 */
using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	/// <summary>
	/// Summary description for EventHandlerException.
	/// </summary>
	public class EventHandlerException : ApplicationException
	{
		/// <summary>
		/// The caller's message is appended after a blank line to the fixed explanatory text.
		/// </summary>
		public EventHandlerException(string Message, Exception InnerException) : base("This exception was caught by GPS ToolKit but is likely NOT a GPS ToolKit error.  Try adding a try/catch block to the event handling function to determine the actual error.  The following exception was generated in the event handler of the calling application:\n\n" + Message)
		{
		}
	}
}
