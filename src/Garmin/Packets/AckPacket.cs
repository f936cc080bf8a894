/*
 * Wraps an acknowledgement packet, either parsed from received bytes or built as two bytes whose
 * first is the acknowledged packet's ID.
 */
namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	internal class AckPacket : GarminPacket
	{
		public override byte PacketID { get { return 0x06; } }
		public byte AckPacketID { get { return this.RawData[0]; } }
		
		public AckPacket(byte[] packet)
		{
			SetRawData(packet);
		}
		
		public AckPacket(byte AckPacketID)
		{
			this.RawData = new byte[2];
			this.RawData[0] = AckPacketID;
			this.RawData[1] = 0x00;
		}
	}
}
