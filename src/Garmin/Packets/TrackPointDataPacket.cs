namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Packet carrying a single track point.
	/// </summary>
	internal class TrackPointDataPacket : GarminPacket
	{
		public TrackPointDataPacket(byte[] packet)
		{
			SetRawData(packet);
		}

		/// <summary>
		/// The track point's byte array is referenced, not copied.
		/// </summary>
		public TrackPointDataPacket(PelnoTia.GPSToolKit.Garmin.Tracks.GarminTrackPoint tp)
		{
			RawData = tp.RawData;
		}
	}
}
