namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Packet carrying one position, velocity and time record.
	/// </summary>
	internal class PVTDataPacket : GarminPacket
	{
		public PVTDataPacket(byte[] packet)
		{
			SetRawData(packet);
		}
	}
}
