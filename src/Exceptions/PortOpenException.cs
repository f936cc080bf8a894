using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	/// <summary>
	/// Exception thrown when the serial port cannot be opened.
	/// </summary>
	public class PortOpenException : ApplicationException
	{
		/// <summary>
		/// Thrown when the CreateFile() call on the port name fails.
		/// </summary>
		public PortOpenException() : base("Unable to open the GPS port.")
		{
		}
	}
}
