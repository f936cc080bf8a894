using PelnoTia.GPSToolKit.Collections;

namespace PelnoTia.GPSToolKit
{
	/// <summary>Stores a named track and its track points.</summary>
	public class Track
	{
		///<summary>The name of the track.</summary>
		public string Name;
		///<summary>The display color of the track.</summary>
		public Waypoint.WaypointColor Color = Waypoint.WaypointColor.DefaultColor;
		///<summary>Indicates whether the track is displayed.</summary>
		public bool DisplayTrack = true;
		///<summary>The points of the track.</summary>
		public TrackPointCollection TrackPoints = new TrackPointCollection();
		///<summary>Constructor. Creates a track with no name.</summary>
		public Track()
		{
			// Name is never null here. TrackPoints is the fresh collection created by the field
			// initializer.
			Name = string.Empty;
		}
		///<summary>Constructor. Creates a track with the given name.</summary>
		///<param name="TrackName">The desired track name.</param>
		public Track(string TrackName)
		{
			Name = TrackName;
		}
		///<summary>Constructor. Creates a track with the given name and track points.</summary>
		///<param name="TrackName">The desired track name.</param>
		///<param name="TrackPoints">The track points.</param>
		public Track(string TrackName, TrackPointCollection TrackPoints)
		{
			Name = TrackName;
			// The caller's collection is used as is, not copied, and a null argument is stored as
			// null.
			this.TrackPoints = TrackPoints;
		}
	}
}
