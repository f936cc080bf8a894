using System;

namespace PelnoTia.GPSToolKit.Garmin.Exceptions
{
	/// <summary>
	/// Thrown when a packet is read from a receive queue that holds no more data.
	/// </summary>
	internal class NoDataInReceiveQueueException : ApplicationException
	{
		public NoDataInReceiveQueueException() : base("No data in the receive queue")
		{
		}
	}
}
