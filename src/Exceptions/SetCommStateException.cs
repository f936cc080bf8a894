using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	/// <summary>
	/// Summary description for SetCommStateException.
	/// </summary>
	public class SetCommStateException : ApplicationException
	{
		/// <summary>
		/// Reports that configuring the serial port state failed.
		/// </summary>
		public SetCommStateException() : base("SetCommState() call failed.")
		{
		}
	}
}
