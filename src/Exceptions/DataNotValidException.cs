using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	/// <summary>
	/// Summary description for DataNotValidException.
	/// </summary>
	public class DataNotValidException : ApplicationException
	{
		/// <summary>
		/// Thrown when a value was read that the GPS never supplied or marked invalid.
		/// </summary>
		public DataNotValidException() : base("This data is not valid or has not been provided by the GPS.")
		{
		}
	}
}
