/*
 * Wraps a waypoint record as a packet, either from received packet bytes through SetRawData or
 * from a GarminWaypoint's RawData; the route variant only forwards both constructors.
 */
namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	internal class WaypointDataPacket : GarminPacket
	{
		public WaypointDataPacket(byte[] packet)
		{
			SetRawData(packet);
		}

		public WaypointDataPacket(PelnoTia.GPSToolKit.Garmin.Waypoints.GarminWaypoint wp)
		{
			RawData = wp.RawData;
		}
	}


	internal class RouteWaypointDataPacket : WaypointDataPacket
	{
		public RouteWaypointDataPacket(byte[] packet)
			: base(packet)
		{
		}


		public RouteWaypointDataPacket(PelnoTia.GPSToolKit.Garmin.Waypoints.GarminWaypoint wp)
			: base(wp)
		{
		}
	}
}
