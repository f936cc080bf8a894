using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	///<summary>The NoGPSDetectedException is thrown by the Open() method of a GPS class when there is no GPS detected on the specified port.  To cause an automatic scan for the proper port, see the Autodetect property of the GPS class.</summary>
	public class NoGPSDetectedException : ApplicationException
	{
		///<summary>Constructor. Instantiates a new NoGPSDetectedException.</summary>
		public NoGPSDetectedException() : base("Unable to detect GPS on the specified port with the baudrate/protocol combination specified (if any).  You may be able to detect the GPS using AutoDetectGPS.") {}
	}
}
