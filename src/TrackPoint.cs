using System;

namespace PelnoTia.GPSToolKit
{
	/// <summary>Stores GPS track points.</summary>
	public class TrackPoint : Waypoint
	{
		///<summary>The time the Track Point was recorded.</summary>
		public DateTime TrackDateTime;
		///<summary>Start a new track segment from this Track Point.</summary>
		public bool NewTrackSegment;
		///<summary>Constructor. Builds a TrackPoint from a Waypoint.</summary>
		///<param name="Wpt">The waypoint to use in making the TrackPoint.</param>
		public TrackPoint(Waypoint Wpt)
		{
			// Only the position is taken from the waypoint. TrackDateTime keeps its default value.
			Position = Wpt.Position;
			NewTrackSegment = false;
		}
		///<summary>Constructor. Initializes a new TrackPoint with the given latitude, longitude, and NewTrackSegment flag.</summary>
		///<param name="Latitude">The desired latitude in decimal degrees.</param>
		///<param name="Longitude">The desired longitude in decimal degrees.</param>
		///<param name="NewTrackSegment">The desired NewTrackSegment flag.</param>
		public TrackPoint(double Latitude, double Longitude, bool NewTrackSegment)
		{
			// Altitude starts invalid; Position's two-argument constructor never sets it.
			Position = new Position(Latitude, Longitude);
			this.NewTrackSegment = NewTrackSegment;
		}
	}
}
