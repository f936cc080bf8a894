/*
 * Drives GPSToolKit over the Garmin protocol against the GPSStandIn program, on the line that a
 * GarminLine or GarminOtherFormatsLine fixture gives. The tests check product data, PVT position
 * updates, waypoints, routes and tracks uploaded and then downloaded, raw frames, and what happens
 * on shut-off or when the line goes. Each test opens its own GPSToolKit and closes it in finally,
 * so the port is free for the next test on the same fixture. The program keeps every upload and
 * replays all of it on each later download of that kind, so counts here hold only while one test
 * per fixture uploads that kind.
 */
using System;
using System.Collections;
using System.Threading;
using Xunit;
using PelnoTia.GPSToolKit.Collections;
using PelnoTia.GPSToolKit.Exceptions;

namespace PelnoTia.GPSToolKit.Tests
{
	/// <summary>The Garmin jobs through GPSToolKit, against the Garmin stand-in.</summary>
	public class GarminJobTests : IClassFixture<GarminLine>
	{
		/// <summary>
		/// One line per test class, shared by its tests, so records held by the program outlive the
		/// test that uploaded them.
		/// </summary>
		private GarminLine m_Line;

		public GarminJobTests(GarminLine Line)
		{
			m_Line = Line;
		}

		/// <summary>
		/// Gives the first waypoint with that exact name, or null; lookups go by name because the
		/// downloaded order is not asserted.
		/// </summary>
		private Waypoint Find(WaypointCollection Waypoints, string Name)
		{
			foreach (Waypoint w in Waypoints)
			{
				if (w.Name == Name)
				{
					return w;
				}
			}
			return null;
		}

		[Fact]
		public void OpenReadsWhoTheReceiverIs()
		{
			GPSToolKit gps = new GPSToolKit();
			ManualResetEvent connected = new ManualResetEvent(false);
			ManualResetEvent disconnected = new ManualResetEvent(false);
			// The events are turned into ManualResetEvents so the test can wait on them with a
			// timeout.
			gps.GPSConnected += delegate { connected.Set(); };
			gps.GPSDisconnected += delegate { disconnected.Set(); };
			// Open asks for product data, and the program answers 0xFE with a product packet and
			// then the protocol array.
			gps.Open(m_Line.PortName, 9600, Protocol.Garmin);
			try
			{
				Assert.True(connected.WaitOne(1000));
				Assert.True(gps.IsGPSConnected);
				Assert.True(gps.IsPortOpen);
				Assert.Equal(m_Line.PortName, gps.PortName);
				GPSInfo info = gps.GetGPSInfo();
				// 1 and 100 are the ushort and short that the program writes at bytes 0 and 2 of
				// its product packet.
				Assert.Equal(1, info.ProductID);
				Assert.Equal(100, info.SoftwareVersion);
				// The program sends the description with a trailing NUL, which must not reach
				// ProductDescription.
				Assert.Equal("GPS receiver stand-in", info.ProductDescription);
				// Navigation data is not offered over the Garmin protocol, so reading it throws.
				Assert.Throws<NotSupportedException>(delegate { NavData nav = gps.NavData; });
			}
			finally
			{
				gps.Close();
			}
			// A closed receiver is no longer polled, so it is not reported gone.
			Assert.False(disconnected.WaitOne(6000));
		}

		[Fact]
		public void PositionUpdatesFollowTheReceiver()
		{
			GPSToolKit gps = new GPSToolKit();
			// Synchronized so that the handler's adds and the test's reads, which may be on
			// different threads, do not conflict.
			ArrayList updates = ArrayList.Synchronized(new ArrayList());
			ManualResetEvent two = new ManualResetEvent(false);
			gps.PositionUpdate += delegate(object sender, PositionUpdateEventArgs e)
			{
				updates.Add(e);
				// Count reaches 2 only once, so the event is set on exactly the second update.
				if (updates.Count == 2)
				{
					two.Set();
				}
			};
			gps.Open(m_Line.PortName, 9600, Protocol.Garmin);
			try
			{
				Assert.True(two.WaitOne(5000));
			}
			finally
			{
				gps.Close();
			}
			PositionUpdateEventArgs first = (PositionUpdateEventArgs)updates[0];
			PositionUpdateEventArgs second = (PositionUpdateEventArgs)updates[1];
			// One decimal place only, because the position drifts every second after the program
			// starts.
			Assert.Equal(37.5, first.Position.Latitude.ValueInDegrees, 1);
			Assert.Equal(-122.25, first.Position.Longitude.ValueInDegrees, 1);
			// The program leaves byte 54 at zero, so the altitude is the float at byte 0
			// unchanged.
			Assert.Equal(100, first.Position.Altitude.ValueInMeters, 3);
			// 18 km/h is 5 m/s, the speed of an east and north velocity of 3 and 4 m/s: sqrt(9 +
			// 16) = 5, and 5 × 3.6 = 18.
			Assert.Equal(18, first.Speed.ValueInKPH, 3);
			// atan(3 / 4) = 36.8699°, with east over north, so the course is measured clockwise
			// from north.
			Assert.Equal(36.8699, first.TrueCourse.ValueInDegrees, 3);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_3D, first.ExtendedFixData.FixMode);
			Assert.Equal(5, first.ExtendedFixData.EstimatedPositionError);
			// The program adds 18 leap seconds to UTC and the library takes them off again, so the
			// update time lands close to now.
			Assert.InRange((DateTime.UtcNow - first.LastPositionUpdateTime).TotalSeconds, -1, 10);
			// With positive north and east speeds, each second's record lies further north and
			// east than the one before.
			Assert.True(second.Position.Latitude.ValueInDegrees > first.Position.Latitude.ValueInDegrees);
			Assert.True(second.Position.Longitude.ValueInDegrees > first.Position.Longitude.ValueInDegrees);
		}

		[Fact]
		public void WaypointsUploadedDownloadBack()
		{
			GPSToolKit gps = new GPSToolKit();
			gps.Open(m_Line.PortName, 9600, Protocol.Garmin);
			try
			{
				// The DLE byte in the comment is stuffed in the frames both ways.
				gps.AddWaypoint(new Waypoint("WPT1", 37.51, -122.26, Waypoint.WaypointSymbol.Flag, Waypoint.WaypointColor.Red, "two\u0010parts"));
				// The program keeps these packets undecoded and replays them once the waypoints
				// are requested.
				gps.AddWaypoint(new Waypoint("WPT2", -33.9, 151.2, Waypoint.WaypointSymbol.Car, Waypoint.WaypointColor.Blue));
				WaypointCollection waypoints = gps.GetAllWaypoints();
				Waypoint w = Find(waypoints, "WPT1");
				Assert.Equal("two\u0010parts", w.Comment);
				Assert.Equal(Waypoint.WaypointSymbol.Flag, w.Symbol);
				Assert.Equal(Waypoint.WaypointColor.Red, w.Color);
				Assert.Equal(37.51, w.Position.Latitude.ValueInDegrees, 6);
				Assert.Equal(-122.26, w.Position.Longitude.ValueInDegrees, 6);
				w = Find(waypoints, "WPT2");
				Assert.Equal(Waypoint.WaypointSymbol.Car, w.Symbol);
				Assert.Equal(151.2, w.Position.Longitude.ValueInDegrees, 6);
			}
			finally
			{
				gps.Close();
			}
		}

		/// <summary>Uploads the route RTE1 of three waypoints to the receiver on the port, and downloads its routes.</summary>
		internal static RouteCollection RouteRoundTrip(string PortName)
		{
			GPSToolKit gps = new GPSToolKit();
			gps.Open(PortName, 9600, Protocol.Garmin);
			try
			{
				Route route = new Route("RTE1");
				route.Waypoints.Add(new Waypoint("A", 1, 2));
				route.Waypoints.Add(new Waypoint("B", 3, 4));
				route.Waypoints.Add(new Waypoint("C", 5, 6));
				gps.AddRoute(route);
				return gps.GetAllRoutes();
			}
			finally
			{
				gps.Close();
			}
		}

		[Fact]
		public void RouteUploadedDownloadsBack()
		{
			RouteCollection routes = RouteRoundTrip(m_Line.PortName);
			// Exactly one route means that no other test on this fixture uploads a route.
			Assert.Single(routes);
			Assert.Equal("RTE1", routes[0].Name);
			Assert.Equal(3, routes[0].Waypoints.Count);
			Assert.Equal("B", routes[0].Waypoints[1].Name);
			Assert.Equal(5, routes[0].Waypoints[2].Position.Latitude.ValueInDegrees, 6);
			Assert.Equal(6, routes[0].Waypoints[2].Position.Longitude.ValueInDegrees, 6);
		}

		[Fact]
		public void TracksUploadedDownloadBackEachWithItsPoints()
		{
			GPSToolKit gps = new GPSToolKit();
			gps.Open(m_Line.PortName, 9600, Protocol.Garmin);
			try
			{
				Track first = new Track("TRK1");
				first.TrackPoints.Add(new TrackPoint(10, 20, true));
				first.TrackPoints.Add(new TrackPoint(10.1, 20.1, false));
				first.TrackPoints[1].Position.Altitude = new Altitude(250);
				Track second = new Track("TRK2");
				second.TrackPoints.Add(new TrackPoint(30, 40, true));
				gps.AddTrack(first);
				gps.AddTrack(second);
				TrackCollection tracks = gps.GetAllTracks();
				Assert.Equal(2, tracks.Count);
				Assert.Equal("TRK1", tracks[0].Name);
				Assert.Equal(2, tracks[0].TrackPoints.Count);
				Assert.True(tracks[0].TrackPoints[0].NewTrackSegment);
				Assert.Equal(10.1, tracks[0].TrackPoints[1].Position.Latitude.ValueInDegrees, 6);
				Assert.Equal(250, tracks[0].TrackPoints[1].Position.Altitude.ValueInMeters, 3);
				Assert.Equal("TRK2", tracks[1].Name);
				Assert.Single(tracks[1].TrackPoints);
				Assert.Equal(40, tracks[1].TrackPoints[0].Position.Longitude.ValueInDegrees, 6);
				// A second download returns the same two tracks, because the program replays what
				// it holds without clearing it.
				Assert.Equal(2, gps.GetAllTracks().Count);
			}
			finally
			{
				gps.Close();
			}
		}

		[Fact]
		public void RawDataGoesBothWays()
		{
			GPSToolKit gps = new GPSToolKit();
			ManualResetEvent acked = new ManualResetEvent(false);
			// This is the program's ACK of a product request, framed as DLE, ACK, size 2, data FE
			// 00, checksum, DLE, ETX. The checksum is 0x06 + 0x02 + 0xFE = 0x106, which is 0x06 as
			// a byte, and 256 − 6 = 0xFA.
			string productRequestAck = BitConverter.ToString(new byte[] { 0x10, 0x06, 0x02, 0xFE, 0x00, 0xFA, 0x10, 0x03 });
			gps.RawDataReceived += delegate(object sender, byte[] RawData)
			{
				if (BitConverter.ToString(RawData) == productRequestAck)
				{
					acked.Set();
				}
			};
			gps.Open(m_Line.PortName, 9600, Protocol.Garmin);
			try
			{
				// Open's product request was ACKed; a raw one is ACKed again.
				Assert.True(acked.WaitOne(0));
				acked.Reset();
				// A product request with no data: ID FE, size 0, checksum 256 − 0xFE = 0x02. All 6
				// bytes must be reported as written.
				Assert.Equal(6, gps.WriteRawBinaryToGPS(new byte[] { 0x10, 0xFE, 0x00, 0x02, 0x10, 0x03 }));
				Assert.True(acked.WaitOne(5000));
			}
			finally
			{
				gps.Close();
			}
		}

		[Fact]
		public void OpenWithNothingAnsweringThrowsNoGPSDetected()
		{
			using (SerialLine line = new SerialLine())
			{
				// Nothing answers on the SerialLine, so the product request Open sends goes
				// unanswered.
				Assert.Throws<NoGPSDetectedException>(delegate { new GPSToolKit().Open(line.PortName, 9600, Protocol.Garmin); });
			}
		}

		[Fact]
		public void OpenOfMissingPortThrowsPortOpen()
		{
			// The path names no device, so the port cannot be opened at all.
			Assert.Throws<PortOpenException>(delegate { new GPSToolKit().Open("/tmp/no-such-port", 9600, Protocol.Garmin); });
		}
	}

	/// <summary>Switching the receiver off, and a receiver gone, each on a stand-in of its own.</summary>
	public class GarminShutOffTests : IClassFixture<GarminLine>
	{
		/// <summary>
		/// A separate fixture, because after a power-off command the program ignores every packet
		/// but an ACK and would fail the other tests.
		/// </summary>
		private GarminLine m_Line;

		public GarminShutOffTests(GarminLine Line)
		{
			m_Line = Line;
		}

		[Fact]
		public void ShutOffThenDisconnected()
		{
			GPSToolKit gps = new GPSToolKit();
			ManualResetEvent disconnected = new ManualResetEvent(false);
			gps.GPSDisconnected += delegate { disconnected.Set(); };
			gps.Open(m_Line.PortName, 9600, Protocol.Garmin);
			try
			{
				// Command 8 makes the program clear its send queue and stop answering, so the
				// library's polls go unanswered.
				gps.ShutOffGPS();
				// The 20-second wait leaves room for the polls to fail.
				Assert.True(disconnected.WaitOne(20000));
				Assert.False(gps.IsGPSConnected);
			}
			finally
			{
				gps.Close();
			}
		}

		[Fact]
		public void LineGoneThenDisconnected()
		{
			GPSToolKit gps = new GPSToolKit();
			ManualResetEvent disconnected = new ManualResetEvent(false);
			gps.GPSDisconnected += delegate { disconnected.Set(); };
			// A line of this test's own, because disposing it must not affect the class fixture.
			GarminLine line = new GarminLine();
			gps.Open(line.PortName, 9600, Protocol.Garmin);
			try
			{
				// The line goes, as when the receiver is unplugged.
				line.Dispose();
				Assert.True(disconnected.WaitOne(20000));
				// Besides raising GPSDisconnected, losing the line also leaves the port closed.
				Assert.False(gps.IsPortOpen);
			}
			finally
			{
				gps.Close();
			}
		}
	}

	/// <summary>Routes and tracks in the record types of another receiver: D200 route headers, D311 track headers, D302 track points.</summary>
	public class GarminOtherFormatsTests : IClassFixture<GarminOtherFormatsLine>
	{
		private GarminOtherFormatsLine m_Line;

		public GarminOtherFormatsTests(GarminOtherFormatsLine Line)
		{
			m_Line = Line;
		}

		[Fact]
		public void RouteUnderD200HeaderDownloadsBack()
		{
			RouteCollection routes = GarminJobTests.RouteRoundTrip(m_Line.PortName);
			// A D200 header holds only a route number.
			Assert.Single(routes);
			// With no name in the header, the route is named after its route number, 0.
			Assert.Equal("0", routes[0].Name);
			Assert.Equal(3, routes[0].Waypoints.Count);
		}

		[Fact]
		public void TracksUnderD311HeadersAreEachATrack()
		{
			GPSToolKit gps = new GPSToolKit();
			gps.Open(m_Line.PortName, 9600, Protocol.Garmin);
			try
			{
				// The library uploads no D311 header, so the receiver is given two as raw frames.
				gps.WriteRawBinaryToGPS(GarminRecordTests.Frame(0x1B, new byte[] { 2, 0 }));
				// Two track headers, each a 16-bit number, 0 and 1, after a records packet that
				// announces 2. The transfer-complete packet with 6 then files them where the
				// program keeps track downloads. The frames reach the program in order ahead of
				// the download request, so they are held before GetAllTracks asks.
				gps.WriteRawBinaryToGPS(GarminRecordTests.Frame(0x63, new byte[] { 0, 0 }));
				gps.WriteRawBinaryToGPS(GarminRecordTests.Frame(0x63, new byte[] { 1, 0 }));
				gps.WriteRawBinaryToGPS(GarminRecordTests.Frame(0x0C, new byte[] { 6, 0 }));
				// Each header starts a track of its own, even though neither has any points.
				Assert.Equal(2, gps.GetAllTracks().Count);
			}
			finally
			{
				gps.Close();
			}
		}

		[Fact]
		public void TrackUploadInD302PointsIsNotSupported()
		{
			GPSToolKit gps = new GPSToolKit();
			gps.Open(m_Line.PortName, 9600, Protocol.Garmin);
			try
			{
				Track track = new Track("TRK1");
				track.TrackPoints.Add(new TrackPoint(10, 20, true));
				// Tracks cannot be uploaded as D302 points, and the upload fails before anything
				// is sent.
				Assert.Throws<ProtocolNotSupportedException>(delegate { gps.AddTrack(track); });
			}
			finally
			{
				gps.Close();
			}
		}
	}
}
