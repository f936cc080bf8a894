using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	/// <summary>
	/// Exception thrown when the GetCommState() call fails.
	/// </summary>
	public class GetCommStateException : ApplicationException
	{
		/// <summary>
		/// Reports that reading the serial port state failed.
		/// </summary>
		public GetCommStateException() : base("GetCommState() call failed.")
		{
		}
	}
}
