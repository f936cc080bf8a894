/*
 * Carries a record count as its payload, which is either taken from a received packet or built
 * from a given count.
 */
using System;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Summary description for RecordPacket.
	/// </summary>
	internal class RecordsPacket : GarminPacket
	{
		public RecordsPacket(byte[] packet)
		{
			SetRawData(packet);
		}

		public RecordsPacket(ushort NumRecords)
		{
			if (NumRecords < 0)
				throw new ArgumentException();

			// BitConverter uses host byte order; on a little-endian host, 300 becomes the bytes
			// 0x2C and 0x01.
			RawData = BitConverter.GetBytes(NumRecords);
		}
	}
}
