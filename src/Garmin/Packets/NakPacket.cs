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
		/// Same ID as the fixed entry for NakPacket in PacketIDTable.
		/// </summary>
		public override byte PacketID
		{
			get { return 0x15;}
		}
	}
}
