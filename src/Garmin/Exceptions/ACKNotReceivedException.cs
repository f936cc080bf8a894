using System;

namespace PelnoTia.GPSToolKit.Garmin.Exceptions
{
	/// <summary>
	/// Thrown when an ACK packet was not received. 
	/// </summary>
	internal class ACKNotReceivedException : ApplicationException
	{
		/// <summary>
		/// The message is fixed, so the exception carries no detail about which packet went
		/// unacknowledged.
		/// </summary>
		public ACKNotReceivedException() : base("No ACK was received from device")
		{
		}
	}
}
