/*
 * Builds Garmin frames and packets by hand and checks that the library's framing, checksums,
 * protocol-array tables and record formats encode and decode them. PacketIDTable and
 * CommandIDTable are updated through static calls, so each test that depends on packet IDs first
 * sets the protocols it needs with UseProtocols. Test parallelization is switched off for the
 * assembly because those tables are shared. Frame is also used by GarminJobTests to send raw
 * frames to the program.
 */
using System;
using Xunit;
using PelnoTia.GPSToolKit.Garmin;
using PelnoTia.GPSToolKit.Garmin.Exceptions;
using PelnoTia.GPSToolKit.Garmin.LinkProtocol;
using PelnoTia.GPSToolKit.Garmin.Packets;
using PelnoTia.GPSToolKit.Garmin.Protocols;
using PelnoTia.GPSToolKit.Garmin.Routes;
using PelnoTia.GPSToolKit.Garmin.Tracks;
using PelnoTia.GPSToolKit.Garmin.Waypoints;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelnoTia.GPSToolKit.Tests
{
	/// <summary>Garmin frames, the protocol array and the record formats.</summary>
	public class GarminRecordTests
	{
		/// <summary>Gives the protected frame builder of Link to the tests.</summary>
		private class FrameLink : Link
		{
			/// <summary>
			/// Exposes the stuffed byte frame that Link builds for sending.
			/// </summary>
			public byte[] Build(GarminPacket p)
			{
				return BuildSerialPacket(p);
			}
		}

		/// <summary>An unstuffed frame as GarminSerial hands it to Link: DLE, ID, size, data, checksum, DLE, ETX.</summary>
		internal static byte[] Frame(byte ID, byte[] Data)
		{
			// Six bytes of framing around the data: DLE, ID, size, checksum, DLE, ETX. No DLE is
			// doubled here.
			byte[] frame = new byte[Data.Length + 6];
			frame[0] = 0x10;
			frame[1] = ID;
			frame[2] = (byte)Data.Length;
			Data.CopyTo(frame, 3);
			byte sum = 0;
			// The sum covers ID, size and data, at indexes 1 through Data.Length + 2.
			for (int i = 1; i < Data.Length + 3; i++)
			{
				sum += frame[i];
			}
			// A two's-complement checksum makes ID + size + data + checksum equal 0 mod 256. For
			// example, ID 0x0C with data {6, 0}: 0x0C + 2 + 6 = 0x14, so the checksum is 0xEC.
			frame[Data.Length + 3] = (byte)(256 - sum);
			frame[Data.Length + 4] = 0x10;
			frame[Data.Length + 5] = 0x03;
			return frame;
		}

		/// <summary>A protocol array packet: a tag byte and a little-endian number for each entry.</summary>
		private static ProtocolArrayPacket ProtocolArray(string Entries)
		{
			string[] names = Entries.Split(' ');
			byte[] data = new byte[names.Length * 3];
			for (int i = 0; i < names.Length; i++)
			{
				// The tag is the entry's letter and the number follows it, so "A010" becomes 'A',
				// 10, 0.
				data[i * 3] = (byte)names[i][0];
				BitConverter.GetBytes(Convert.ToUInt16(names[i].Substring(1))).CopyTo(data, i * 3 + 1);
			}
			return new ProtocolArrayPacket(Frame(0xFD, data));
		}

		private static void UseProtocols(string Entries)
		{
			ProtocolArrayPacket p = ProtocolArray(Entries);
			// Both tables must be updated, packet IDs from the link protocol and command numbers
			// from the application protocols, before packets are built or parsed.
			PacketIDTable.Update(p);
			CommandIDTable.Update(new SupportedApplicationProtocols(p));
		}

		[Fact]
		public void FramesStuffDleAndAreCheckedWhenRead()
		{
			UseProtocols("P000 L001 A010");
			// The value 0x1010 gives two data bytes of 0x10, each of which must be doubled on the
			// line.
			byte[] built = new FrameLink().Build(new RecordsPacket((ushort)0x1010));
			// Checksum 0xC3 = 256 − (0x1B + 0x02 + 0x10 + 0x10). Only the data bytes are doubled;
			// the DLE at the start and end is not.
			Assert.Equal(new byte[] { 0x10, 0x1B, 0x02, 0x10, 0x10, 0x10, 0x10, 0xC3, 0x10, 0x03 }, built);

			// An incoming frame already has its DLE doubling removed, so each 0x10 appears only
			// once.
			byte[] frame = { 0x10, 0x1B, 0x02, 0x10, 0x10, 0xC3, 0x10, 0x03 };
			GarminPacket p = new Link().CreatePacket(frame);
			Assert.IsType<RecordsPacket>(p);
			Assert.Equal(new byte[] { 0x10, 0x10 }, p.RawData);

			// Changing the checksum by one makes the sum nonzero.
			frame[5] = 0xC4;
			Assert.Throws<InvalidChecksumException>(delegate { new Link().CreatePacket(frame); });
			// The size byte says 3, but only two data bytes come before the checksum.
			byte[] shortFrame = { 0x10, 0x1B, 0x03, 0x10, 0x10, 0xC3, 0x10, 0x03 };
			Assert.Throws<InvalidPacketLengthException>(delegate { new Link().CreatePacket(shortFrame); });
		}

		[Fact]
		public void ProtocolArraySetsPacketAndCommandIDs()
		{
			UseProtocols("P000 L001 A010 A100 D108");
			// Under L001, waypoints use ID 0x23 and PVT uses ID 0x33; under A010, track transfer
			// is command 6 and PVT start is command 49.
			Assert.Equal(0x23, PacketIDTable.GetPacketID(typeof(WaypointDataPacket)));
			Assert.Equal(0x33, PacketIDTable.GetPacketID(typeof(PVTDataPacket)));
			Assert.Equal(6, CommandIDTable.GetCommandID(CommandIDTable.Commands.Transfer_Trk));
			Assert.Equal(49, CommandIDTable.GetCommandID(CommandIDTable.Commands.Start_Pvt_Data));
			// A command packet carries its number as a little-endian ushort.
			Assert.Equal(new byte[] { 7, 0 }, new CommandDataPacket(CommandIDTable.Commands.Transfer_Wpt).RawData);

			SupportedApplicationProtocols sp = new SupportedApplicationProtocols(ProtocolArray("P000 L001 A010 A100 D108"));
			Assert.True(sp.Contains(ApplicationProtocols.A100_WaypointTransferProtocol));
			Assert.True(sp.Contains(DataTypes.D108_WptType));
			Assert.False(sp.Contains(DataTypes.D100_WptType));
			// ListProtocols gives the entries back in the order they were received.
			Assert.Equal("P000 L001 A010 A100 D108", sp.ListProtocols());

			UseProtocols("P000 L002 A011");
			// Under L002, waypoints use ID 0x2B and there is no track header packet; under A011,
			// waypoint transfer is command 21 and there is no track transfer.
			Assert.Equal(0x2B, PacketIDTable.GetPacketID(typeof(WaypointDataPacket)));
			Assert.Throws<InvalidPacketException>(delegate { PacketIDTable.GetPacketID(typeof(TrackHeaderPacket)); });
			Assert.Equal(21, CommandIDTable.GetCommandID(CommandIDTable.Commands.Transfer_Wpt));
			Assert.Throws<CommandNotSupportedException>(delegate { CommandIDTable.GetCommandID(CommandIDTable.Commands.Transfer_Trk); });

			// A transfer complete carries the number of the command it ends, which A011 numbers its own way.
			UseProtocols("P000 L001 A011 A100 D108");
			TransferCompletePacket done = (TransferCompletePacket)new Link().CreatePacket(Frame(0x0C, new byte[] { 21, 0 }));
			Assert.Equal(21, done.CommandID);
		}

		[Fact]
		public void WaypointRecordsRoundTrip()
		{
			Waypoint home = new Waypoint("HOME", 37.5, -122.25, Waypoint.WaypointSymbol.House, Waypoint.WaypointColor.Red, "my house");
			D108_Waypoint d108 = new D108_Waypoint(home);
			// The record length is the base of 54 bytes plus the 4 characters of the name and the
			// 8 of the comment.
			Assert.Equal(54 + 4 + 8, d108.RawData.Length);
			// Bytes 4 and 5 hold the symbol number, which is 10 for House.
			Assert.Equal(10, BitConverter.ToUInt16(d108.RawData, 4));
			Waypoint back = new D108_Waypoint(new WaypointDataPacket(d108)).ToWaypoint();
			Assert.Equal("HOME", back.Name);
			Assert.Equal("my house", back.Comment);
			Assert.Equal(Waypoint.WaypointSymbol.House, back.Symbol);
			Assert.Equal(Waypoint.WaypointColor.Red, back.Color);
			Assert.Equal(37.5, back.Position.Latitude.ValueInDegrees, 6);
			Assert.Equal(-122.25, back.Position.Longitude.ValueInDegrees, 6);
			// The waypoint was given no altitude, and none is made up on the way back.
			Assert.False(back.Position.Altitude.IsValid);

			byte[] unterminated = new byte[50];
			// 50 bytes are fewer than the 54-byte base of a D108 record.
			Assert.Throws<InvalidPacketException>(delegate { new D108_Waypoint(new WaypointDataPacket(Frame(0x23, unterminated))); });

			Waypoint camp = new Waypoint("camp site", -33.9, 151.2, Waypoint.WaypointSymbol.Camp, Waypoint.WaypointColor.Blue, "by the lake");
			D155_Waypoint d155 = new D155_Waypoint(camp);
			// A D155 record has a fixed length whatever the text.
			Assert.Equal(127, d155.RawData.Length);
			back = new D155_Waypoint(new WaypointDataPacket(d155)).ToWaypoint();
			// The name is upper-cased and cut to 6 characters, and the comment is upper-cased and
			// padded with spaces to 40.
			Assert.Equal("CAMP S", back.Name);
			Assert.Equal("BY THE LAKE".PadRight(40), back.Comment);
			Assert.Equal(Waypoint.WaypointSymbol.Camp, back.Symbol);
			Assert.Equal(-33.9, back.Position.Latitude.ValueInDegrees, 6);
			Assert.Equal(151.2, back.Position.Longitude.ValueInDegrees, 6);
		}

		[Fact]
		public void TrackRecordsRoundTrip()
		{
			TrackPoint point = new TrackPoint(37.5, -122.25, true);
			D300_TrackPoint d300 = new D300_TrackPoint(point);
			// 8 bytes of position, 4 of time, and 1 new-segment flag.
			Assert.Equal(13, d300.RawData.Length);
			TrackPoint back = new D300_TrackPoint(new TrackPointDataPacket(d300)).ToTrackPoint();
			Assert.Equal(37.5, back.Position.Latitude.ValueInDegrees, 6);
			Assert.Equal(-122.25, back.Position.Longitude.ValueInDegrees, 6);
			Assert.True(back.NewTrackSegment);
			// A time of zero is the epoch itself, the last day of 1989.
			Assert.Equal(new DateTime(1989, 12, 31), back.TrackDateTime);

			byte[] data = (byte[])d300.RawData.Clone();
			// The time at byte 8 counts seconds from the epoch, so 86400 moves it one day later.
			BitConverter.GetBytes((uint)86400).CopyTo(data, 8);
			Assert.Equal(new DateTime(1990, 1, 1), new D300_TrackPoint(new TrackPointDataPacket(Frame(0x22, data))).ToTrackPoint().TrackDateTime);

			point.Position.Altitude = new Altitude(250);
			D301_TrackPoint d301 = new D301_TrackPoint(point);
			// D301 is 8 bytes longer than D300, enough to carry an altitude.
			Assert.Equal(21, d301.RawData.Length);
			back = new D301_TrackPoint(new TrackPointDataPacket(d301)).ToTrackPoint();
			Assert.Equal(250, back.Position.Altitude.ValueInMeters, 3);
			// A point uploaded without an altitude comes back with an invalid one, not zero.
			Assert.False(new D301_TrackPoint(new TrackPointDataPacket(new D301_TrackPoint(new TrackPoint(1, 2, false)))).ToTrackPoint().Position.Altitude.IsValid);

			D310_TrackHeader header = new D310_TrackHeader("TRK", Waypoint.WaypointColor.Red, true);
			// The display flag 1, the color 9 for Red, then the name ended by a NUL.
			Assert.Equal(new byte[] { 1, 9, (byte)'T', (byte)'R', (byte)'K', 0 }, header.RawData);
			Assert.Equal("TRK", new D310_TrackHeader(new TrackHeaderPacket(header)).Name);
			// The name has no terminating NUL.
			Assert.Throws<InvalidPacketException>(delegate { new D310_TrackHeader(new TrackHeaderPacket(Frame(0x63, new byte[] { 1, 9, 65 }))); });
		}

		[Fact]
		public void RouteHeadersRoundTrip()
		{
			D201_RouteHeader d201 = new D201_RouteHeader("ROUTE");
			Assert.Equal(21, d201.RawData.Length);
			// D201 is a 1-byte number followed by a fixed 20-character field, so the name comes
			// back space-padded.
			Assert.Equal("ROUTE".PadRight(20), new D201_RouteHeader(new RouteHeaderPacket(d201)).Name);

			D202_RouteHeader d202 = new D202_RouteHeader("MY ROUTE");
			// D202 holds the name with a NUL: 8 + 1 = 9 bytes.
			Assert.Equal(9, d202.RawData.Length);
			Assert.Equal("MY ROUTE", new D202_RouteHeader(new RouteHeaderPacket(d202)).Name);
		}

		[Fact]
		public void PvtRecordDecodes()
		{
			byte[] data = new byte[64];
			BitConverter.GetBytes(100f).CopyTo(data, 0);
			BitConverter.GetBytes(5f).CopyTo(data, 4);
			BitConverter.GetBytes(3f).CopyTo(data, 8);
			BitConverter.GetBytes(4f).CopyTo(data, 12);
			BitConverter.GetBytes((ushort)3).CopyTo(data, 16);
			BitConverter.GetBytes(3600.0).CopyTo(data, 18);
			// Latitude and longitude are sent in radians.
			BitConverter.GetBytes(37.5 * Math.PI / 180).CopyTo(data, 26);
			BitConverter.GetBytes(-122.25 * Math.PI / 180).CopyTo(data, 34);
			BitConverter.GetBytes(3f).CopyTo(data, 42);
			BitConverter.GetBytes(4f).CopyTo(data, 46);
			// The float at byte 54 is added to the one at byte 0: 100 + (−30) = 70 m.
			BitConverter.GetBytes(-30f).CopyTo(data, 54);
			BitConverter.GetBytes((short)18).CopyTo(data, 58);
			// The day count at byte 60, the seconds at byte 18 and the leap seconds at byte 58
			// together give the time: epoch + 13000 days + 3600 s − 18 s.
			BitConverter.GetBytes((uint)13000).CopyTo(data, 60);

			PVTData pvt = new GarminPVTData(new PVTDataPacket(Frame(0x33, data))).ToPVTData();
			Assert.Equal(37.5, pvt.Position.Latitude.ValueInDegrees, 9);
			Assert.Equal(-122.25, pvt.Position.Longitude.ValueInDegrees, 9);
			Assert.Equal(70, pvt.Position.Altitude.ValueInMeters, 6);
			Assert.Equal(new DateTime(1989, 12, 31).AddDays(13000).AddSeconds(3600 - 18), pvt.LastPositionUpdateTime);
			// East 3 and north 4 m/s give 5 m/s, which is 18 km/h, and a course of atan(3 / 4) =
			// 36.8699°.
			Assert.Equal(18, pvt.Speed.ValueInKPH, 6);
			Assert.Equal(36.8699, pvt.TrueCourse.ValueInDegrees, 4);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_3D, pvt.ExtendedFixData.FixMode);
			Assert.Equal(5, pvt.ExtendedFixData.EstimatedPositionError);
			Assert.Equal(3, pvt.ExtendedFixData.EstimatedHorizontalError);
			Assert.Equal(4, pvt.ExtendedFixData.EstimatedVerticalError);

			// Moving west only, at east −1 and north 0, must give 270° and not a negative angle.
			BitConverter.GetBytes(-1f).CopyTo(data, 42);
			BitConverter.GetBytes(0f).CopyTo(data, 46);
			Assert.Equal(270, new GarminPVTData(new PVTDataPacket(Frame(0x33, data))).ToPVTData().TrueCourse.ValueInDegrees, 6);
		}
	}
}
