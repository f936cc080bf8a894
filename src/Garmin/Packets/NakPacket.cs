using PelnoTia.GPSToolKit.Garmin.Exceptions;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Summary description for NakPacket.
	/// </summary>
	internal class NakPacket : GarminPacket
	{
		public byte NakPacketID;

		public NakPacket() : base()
		{
		}

		/// <summary>
		/// The first payload byte is the ID of the packet being refused.
		/// </summary>
		public NakPacket(byte[] packet)
		{
			SetRawData(packet);
			NakPacketID = RawData[0];
		}

		/// <summary>
		/// Same ID as the fixed entry for NakPacket in PacketIDTable.
		/// </summary>
		public override byte PacketID
		{
			get { return 0x15;}
		}
	}
}
