namespace PelnoTia.GPSToolKit
{
	///<summary>The navigation data of the active route or goto, as the GPS reports it.</summary>
	public class NavData
	{
		///<summary>Indicates whether the GPS reports the navigation data as valid.</summary>
		public bool IsValid;
		///<summary>The name of the origin waypoint.</summary>
		public string OriginWptName;
		///<summary>The name of the destination waypoint.</summary>
		public string DestWptName;
		///<summary>The position of the destination waypoint.</summary>
		public Position DestWptPosition = new Position();
		///<summary>The distance to the destination waypoint.</summary>
		public Distance DistanceToDestWpt = new Distance();
		///<summary>The cross track error: negative when the course lies to the left.</summary>
		public Distance CrossTrackError = new Distance();
		///<summary>The true bearing to the destination waypoint.</summary>
		public Angle TrueBearingToDestWpt = new Angle();
		///<summary>The velocity toward the destination waypoint.</summary>
		public Speed VelocityTowardDestWpt = new Speed();
		///<summary>Indicates whether the destination has been reached.</summary>
		public bool ArrivedAtDest;
		///<summary>The true bearing from the origin waypoint to the destination waypoint.</summary>
		public Angle TrueBearingFromOriginToDest = new Angle();
		///<summary>The magnetic bearing from the origin waypoint to the destination waypoint.</summary>
		public Angle MagBearingFromOriginToDest = new Angle();
		///<summary>The active route.</summary>
		public Route ActiveRoute;
	}
}
