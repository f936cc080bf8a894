namespace PelnoTia.GPSToolKit.Garmin.Waypoints
{
	/// <summary>
	/// Summary description for D100_Waypoint.
	/// </summary>
	internal class D100_Waypoint : GarminWaypoint
	{
		public D100_Waypoint()
		{
		}

		/// <summary>
		/// This type produces no waypoint, and callers receive null.
		/// </summary>
		public override Waypoint ToWaypoint() {return null;}
	}
}
