using System;

namespace PelnoTia.GPSToolKit.Garmin.Exceptions
{
	/// <summary>
	/// Summary description for PacketNotFoundException.
	/// </summary>
	internal class PacketNotFoundException : ApplicationException
	{
		public PacketNotFoundException() : base("Packet not found in queue")
		{
		}
	}
}
