using PelnoTia.GPSToolKit.Garmin.Routes;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Packet carrying a route header.
	/// </summary>
	internal class RouteHeaderPacket : GarminPacket
	{
		/// <summary>
		/// Wraps a route header packet received from the device.
		/// </summary>
		public RouteHeaderPacket(byte[] packet)
		{
			SetRawData(packet);
		}

		/// <summary>
		/// Shares the header's byte array and does not copy it.
		/// </summary>
		public RouteHeaderPacket(GarminRouteHeader hdr)
		{
			RawData = hdr.RawData;
		}
	}
}
