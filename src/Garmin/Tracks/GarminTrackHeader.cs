/*
 * An abstract base that holds a track header's raw bytes and its name.
 */
namespace PelnoTia.GPSToolKit.Garmin.Tracks
{
	internal abstract class GarminTrackHeader
	{
		public byte[] RawData;
		public string m_Name;
		public string Name { get { return m_Name; } }
	}
}
