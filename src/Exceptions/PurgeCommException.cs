using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	///<summary>
	///The PurgeCommException is thrown when a port in the serial port class is being closed, but the first attempt to clear the buffers fails.  This usually happens when a large number of packets are In Queue, and the comm port still can not be cleared after three seconds.  Usually, this means that for some reason the GPS is continually transmitting on the port.
	///</summary>
	/// <remarks>
	///<para>The implementation of this method in the GPSToolKit uses PInvoke to DLLs in the operating system.  If the call to PurgeComm is failing, it is important to insure that the baud rate, parity, stopbits, and data bits are correct.<br><b>The GPSToolKit should not throw this error.</b></para>
	/// </remarks>
	/// <seealso cref="PelnoTia.GPSToolKit.SerialPort">Serial Port Class</seealso>
	public class PurgeCommException : ApplicationException
	{
		///<summary>Constructor. Instantiates a new PurgeCommException.</summary>
		public PurgeCommException() : base("PurgeCommException() call failed.") {}
	}
}
