/*
 * Parses a protocol array packet into a list of ProtocolData entries, each a one-byte tag and a
 * 16-bit value taken from three consecutive bytes.
 */
using System;
using System.Collections;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{

	internal class ProtocolData
	{		
		public byte Tag;
		public UInt16 Data;
		
		public ProtocolData(byte tag, UInt16 data)
		{
			Tag = tag;
			Data = data;
		}
	}

	internal class ProtocolArrayPacket : GarminPacket
	{
		public override byte PacketID { get { return 0xFD; } }
		
		public ArrayList ProtocolDataArray = new ArrayList();

		/// <summary>
		/// An array with no entries.
		/// </summary>
		public ProtocolArrayPacket()
		{
		}

		public ProtocolArrayPacket(byte[] packet)
		{
			SetRawData(packet);			
			int count = packet[2];

			// packet[2] holds the data length, so entries start at offset 3; a length of 9 gives
			// entries at offsets 3, 6 and 9, each value read in the machine's byte order.
			for(int i = 3; i < count+3; i+=3) //1st byte = ID, 2nd byte = length
			{
				ProtocolData d = new ProtocolData(packet[i], BitConverter.ToUInt16(packet, i+1));
				ProtocolDataArray.Add(d);
			}
		}
	}
}
