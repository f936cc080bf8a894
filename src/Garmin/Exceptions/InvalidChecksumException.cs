using System;

namespace PelnoTia.GPSToolKit.Garmin.Exceptions
{
	/// <summary>
	/// Summary description for InvalidChecksumException.
	/// </summary>
	internal class InvalidChecksumException : ApplicationException
	{
		/// <summary>
		/// Thrown when a received packet's checksum does not match its contents.
		/// </summary>
		public InvalidChecksumException() : base("Checksum is invalid")
		{
		}
	}
}
