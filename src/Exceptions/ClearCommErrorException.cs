using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	/// <summary>
	/// Exception thrown when the ClearCommError() call fails.
	/// </summary>
	public class ClearCommErrorException : System.ApplicationException
	{
		/// <summary>
		/// Thrown when the ClearCommError() call on the serial line reports failure.
		/// </summary>
		public ClearCommErrorException() : base("ClearCommError() call failed.") {}
	}
}
