/*
 * Wraps a track header payload, which is either taken from a received packet or reused from a
 * header object's raw bytes.
 */
using PelnoTia.GPSToolKit.Garmin.Tracks;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Summary description for TrackHeaderPacket.
	/// </summary>
	internal class TrackHeaderPacket : GarminPacket
	{
		public TrackHeaderPacket(byte[] packet)
		{
			SetRawData(packet);
		}

		public TrackHeaderPacket(GarminTrackHeader hdr)
		{
			RawData = hdr.RawData;
		}
	}
}
