/*
 * Reads the product ID and software version as 16-bit unsigned values at byte offsets 3 and 5,
 * then the description from offset 7 up to the first zero byte.
 */
using System;
using System.Text;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{


	/// <summary>
	/// Summary description for ProductDataPacket.
	/// </summary>
	internal class ProductDataPacket : GarminPacket 
	{
		public int ProductID;
		public int SoftwareVersion;
		public string ProductDescription;

		public ProductDataPacket(byte[] packet)
		{
			SetRawData(packet);
			ProductID = BitConverter.ToUInt16(packet, 3);
			SoftwareVersion = BitConverter.ToUInt16(packet, 5);
			Encoding e = System.Text.Encoding.Default;
			int length = 7;
			// Without a zero byte, the description runs to the end of the packet.
			for(; length < packet.Length; length++)
			{
				if(packet[length] == 0) break;
			}
			ProductDescription = e.GetString(packet, 7, length - 7);
		}

		public override byte PacketID
		{
			get
			{
				return 255;
			}
		}
	}
}
