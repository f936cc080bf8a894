using PelnoTia.GPSToolKit.Garmin.Routes;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Summary description for RouteLinkPacket.
	/// </summary>
	internal class RouteLinkPacket : GarminPacket
	{
		/// <summary>
		/// Constructs a PacketType from a GPS-generated packet
		/// </summary>
		/// <param name="packet"></param>
		public RouteLinkPacket(byte[] packet)
		{
			SetRawData(packet);
		}
		/// <summary>
		/// Constructs a PacketType from a GarminRouteLink type
		/// </summary>
		/// <param name="Link"></param>
		public RouteLinkPacket(D210_RouteLink Link)
		{
			// This keeps the link's own byte array rather than copying it, so a later change to
			// either one shows in both.
			RawData = Link.RawData;
		}
	}
}
