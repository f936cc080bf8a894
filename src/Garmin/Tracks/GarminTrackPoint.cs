/*
 * Base for track points in a device-specific format; each subclass holds decoded position, time
 * and segment data, and converts them to a TrackPoint.
 */
namespace PelnoTia.GPSToolKit.Garmin.Tracks
{
	using PelnoTia.GPSToolKit; 
	

	abstract class GarminTrackPoint
	{
		protected const float FLOAT_COMPARISON_TOLERANCE = 1e-20f;
		protected const float UNKNOWN_VALUE = 1e25f;

		protected GarminPosition m_Position; 
		protected uint m_GarminTime; 
		protected bool m_NewTrackSegment;

		public byte[] RawData; 

		public abstract TrackPoint ToTrackPoint();
	}
}
