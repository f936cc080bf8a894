using System;

namespace PelnoTia.GPSToolKit.Garmin.Exceptions
{
	///<summary>Invalid Packet.</summary>
	internal class InvalidPacketLengthException : ApplicationException
	{
		///<summary>Constructor. Instantiates a new InvalidPacketLengthException.</summary>
		public InvalidPacketLengthException() : base("Packet length is invalid") {}
	}
}
