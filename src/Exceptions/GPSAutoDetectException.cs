using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	///<summary>The GPSAutoDetectException is thrown when no GPS is detected during a scan for the GPS device.</summary>
	/// <seealso cref="AsynchronousAutoDetect">AsynchronousAutoDetect()</seealso>
	/// <seealso cref="SynchronousAutoDetect">SynchronousAutoDetect()</seealso>
	public class GPSAutoDetectException : ApplicationException
	{
		///<summary>Constructor.  Instantiates a new GPSAutoDetectException.</summary>
		public GPSAutoDetectException() : base("Unable to automatically detect GPS.  You may still be able to open a port directly using the Open() method.") {}
	}
}
