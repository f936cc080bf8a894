namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Packet requesting the product information from the device.
	/// </summary>
	internal class ProductRequestPacket : GarminPacket
	{
		public ProductRequestPacket()
		{
		}

		public override byte PacketID
		{
			get
			{
				// The packet ID is fixed, so this packet is recognised without any payload.
				return 254;
			}
		}
	}
}
