/*
 * Maps packet classes to the one-byte IDs used on the wire for the link protocol that the device
 * reports. Update must run with the device's protocol array before GetPacketID is asked for any
 * link-dependent type. Handshake packets have fixed IDs that are answered without the table. The
 * table is static, so the last protocol array given applies process-wide.
 */
using System;
using System.Collections;
using PelnoTia.GPSToolKit.Garmin.Tracks;
using PelnoTia.GPSToolKit.Garmin.Packets;
using PelnoTia.GPSToolKit.Garmin.Exceptions;
using PelnoTia.GPSToolKit.Garmin.Protocols;

namespace PelnoTia.GPSToolKit.Garmin
{
	/// <summary>
	/// Summary description for PacketIDTable.
	/// </summary>
	internal class PacketIDTable
	{
		/// <summary>
		/// Keyed by packet Type and valued by boxed byte; each Update call clears the table and
		/// refills it.
		/// </summary>
		private static Hashtable PacketIDs = new Hashtable();

		public static void Update(ProtocolArrayPacket p)
		{
			PacketIDs.Clear();

			bool L001 = false;
			bool L002 = false;

			// Only entries tagged 'L' are examined, to note which of the two link protocols
			// appears; other tags and other link numbers are ignored.
			foreach (ProtocolData data in p.ProtocolDataArray)
			{
				byte tag = data.Tag;

				if (tag == (byte)'L')
				{
					if (data.Data == (int)LinkProtocols.L001_LinkProtocol1)
						L001 = true;
					else if (data.Data == (int)LinkProtocols.L002_LinkProtocol2)
						L002 = true;
				}
			}

			// Link protocol 1 wins if the array lists both. If neither appears, the table stays
			// empty and every link-dependent lookup then throws.
			if (L001 == true)
			{
				PacketIDs.Add(typeof(CommandDataPacket),		(byte)0x0a);
				PacketIDs.Add(typeof(RecordsPacket),			(byte)0x1b);
				PacketIDs.Add(typeof(WaypointDataPacket),		(byte)0x23);
				PacketIDs.Add(typeof(TransferCompletePacket),	(byte)0x0c);
				PacketIDs.Add(typeof(RouteHeaderPacket),		(byte)0x1d);
				PacketIDs.Add(typeof(RouteWaypointDataPacket),	(byte)0x1e);
				PacketIDs.Add(typeof(RouteLinkPacket),			(byte)0x62);
				PacketIDs.Add(typeof(TrackPointDataPacket),		(byte)0x22);
				PacketIDs.Add(typeof(TrackHeaderPacket),		(byte)0x63);
				PacketIDs.Add(typeof(PVTDataPacket),			(byte)0x33);
			}
			else if (L002 == true)
			{
				// Link protocol 2 has no entries for track or PVT packets, so looking those types
				// up under it throws.
				PacketIDs.Add(typeof(CommandDataPacket),		(byte)0x0b);
				PacketIDs.Add(typeof(RecordsPacket),			(byte)0x23);
				PacketIDs.Add(typeof(WaypointDataPacket),		(byte)0x2b);
				PacketIDs.Add(typeof(TransferCompletePacket),	(byte)0x0c);
				PacketIDs.Add(typeof(RouteHeaderPacket),		(byte)0x25);
				PacketIDs.Add(typeof(RouteWaypointDataPacket),	(byte)0x27);
			}
		}

		public static byte GetPacketID(Type PacketType)
		{
			// These five IDs are checked before the table is consulted, so they work even before
			// Update has run.
			if (PacketType == typeof(AckPacket))
				return 6;
			if (PacketType == typeof(NakPacket))
				return 0x15;
			if (PacketType == typeof(ProductDataPacket))
				return 0xff;
			if (PacketType == typeof(ProductRequestPacket))
				return 0xfe;
			if (PacketType == typeof(ProtocolArrayPacket))
				return 0xfd;

			// Any type that is unmapped, including one missing under the active link protocol,
			// raises InvalidPacketException.
			if (PacketIDs.Contains(PacketType) == false ) 
				throw new InvalidPacketException();

			return ((byte)PacketIDs[PacketType]);
		}
	}
}
