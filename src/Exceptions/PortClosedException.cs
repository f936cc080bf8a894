using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	/// <summary>
	/// Summary description for PortClosedException.
	/// </summary>
	public class PortClosedException : ApplicationException
	{
		public PortClosedException() : base("GPS port is closed.")
		{
		}
	}
}
