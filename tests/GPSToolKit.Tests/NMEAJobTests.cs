using System;
using System.Collections;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;
using PelnoTia.GPSToolKit.Collections;

namespace PelnoTia.GPSToolKit.Tests
{
	/// <summary>The NMEA jobs through GPSToolKit: a receiver on a port, a log file, and the trial at Open.</summary>
	public class NMEAJobTests : IDisposable
	{
		/// <summary>A log: a position with its satellites and navigation, a sentence with a bad checksum and one of another kind.</summary>
		private static string[] Log = {
			NMEASentenceTests.GGA,
			NMEASentenceTests.GSA3D,
			NMEASentenceTests.GSV1,
			NMEASentenceTests.GSV2,
			NMEASentenceTests.RMC,
			"$GPGGA,123600,1000.000,N,02000.000,E,1,08,0.9,10.0,M,46.9,M,,*7D",
			"$GPVTG,054.7,T,034.4,M,005.5,N,010.2,K*48",
			NMEASentenceTests.RMB,
			"$GPBOD,099.3,T,105.6,M,004,003*41",
			"$GPWPL,4917.16,N,12310.64,W,003*65",
			"$GPWPL,4917.24,N,12309.57,W,004*6B",
			"$GPRTE,1,1,c,0,003,004*00"
		};

		private string m_LogFile = Path.GetTempFileName();
		private GPSToolKit m_GPS = new GPSToolKit();
		/// <summary>
		/// Events can be raised off the test thread, so the lists are synchronized and the raw
		/// count is raised with Interlocked.
		/// </summary>
		private ArrayList m_Positions = ArrayList.Synchronized(new ArrayList());
		private ArrayList m_SatelliteSets = ArrayList.Synchronized(new ArrayList());
		private int m_RawSentences = 0;

		public NMEAJobTests()
		{
			File.WriteAllLines(m_LogFile, Log);
			m_GPS.PositionUpdate += delegate(object sender, PositionUpdateEventArgs e) { m_Positions.Add(e); };
			m_GPS.NewSatelliteFix += delegate(object sender, SatelliteUpdateEventArgs e) { m_SatelliteSets.Add(e.Satellites); };
			m_GPS.RawDataReceived += delegate(object sender, byte[] RawData) { Interlocked.Increment(ref m_RawSentences); };
		}

		public void Dispose()
		{
			File.Delete(m_LogFile);
		}

		/// <summary>What the log holds, as the events and the navigation data give it.</summary>
		private void AssertLogReceived()
		{
			// Every line of the log counts as raw data, including the one with the bad checksum,
			// so the count is 12.
			Assert.Equal(Log.Length, m_RawSentences);
			// GGA and RMC carry a position; the GGA with the bad checksum is skipped.
			Assert.Equal(2, m_Positions.Count);
			// The second update follows RMC, yet it holds the altitude of the earlier GGA and the
			// 3D mode of GSA. Its speed is 22.4 knots × 1.852 = 41.4848 km/h.
			PositionUpdateEventArgs last = (PositionUpdateEventArgs)m_Positions[1];
			Assert.Equal(48.1173, last.Position.Latitude.ValueInDegrees, 6);
			Assert.Equal(545.4, last.Position.Altitude.ValueInMeters, 6);
			Assert.Equal(41.4848, last.Speed.ValueInKPH, 4);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_3D, last.ExtendedFixData.FixMode);

			// Only the last GSV of the pair completes a set, so one set of eight is reported,
			// ordered by PRN. Its eighth entry is PRN 24, which GSA lists as used.
			Assert.Single(m_SatelliteSets);
			SatelliteCollection satellites = (SatelliteCollection)m_SatelliteSets[0];
			Assert.Equal(8, satellites.Count);
			Assert.Equal(1, satellites[0].PRN);
			Assert.True(satellites[7].UsedInFix);

			NavData nav = m_GPS.NavData;
			Assert.True(nav.IsValid);
			Assert.Equal("004", nav.DestWptName);
			Assert.Equal(99.3, nav.TrueBearingFromOriginToDest.ValueInDegrees, 6);
			Assert.Equal(2, nav.ActiveRoute.Waypoints.Count);
			// Waypoint 004 takes its position from its WPL: 12309.57 W is -(123 + 9.57 / 60) =
			// -123.1595.
			Assert.Equal(-123.1595, nav.ActiveRoute.Waypoints[1].Position.Longitude.ValueInDegrees, 6);
		}

		[Fact]
		public void ReceiverOnAPort()
		{
			using (SerialLine line = new SerialLine())
			{
				m_GPS.Open(line.PortName, 4800, Protocol.NMEA0183);
				try
				{
					line.StartStandIn("nmea", m_LogFile);
					// Polls for at most 100 × 100 ms. The route comes from RTE, the last sentence
					// of the log, so its arrival marks the end of the log.
					for (int i = 0; i < 100 && m_GPS.NavData.ActiveRoute == null; i++)
					{
						Thread.Sleep(100);
					}
					Assert.True(m_GPS.IsGPSConnected);
					Assert.True(m_GPS.IsPortOpen);
					AssertLogReceived();
				}
				finally
				{
					m_GPS.Close();
				}
			}
		}

		[Fact]
		public void PortDataReachesEveryHandler()
		{
			using (SerialLine line = new SerialLine())
			{
				SerialPort port = new SerialPort();
				port.Open(line.PortName);
				try
				{
					ManualResetEvent first = new ManualResetEvent(false);
					ManualResetEvent second = new ManualResetEvent(false);
					// Both handlers are on one port, and each must be signalled within five
					// seconds.
					port.DataReceived += delegate { first.Set(); };
					port.DataReceived += delegate { second.Set(); };
					line.StartStandIn("nmea", m_LogFile);
					Assert.True(first.WaitOne(5000));
					Assert.True(second.WaitOne(5000));
				}
				finally
				{
					port.Close();
				}
			}
		}

		[Fact]
		public void LogFileReplaysToFileComplete()
		{
			ManualResetEvent complete = new ManualResetEvent(false);
			m_GPS.FileComplete += delegate { complete.Set(); };
			// A handler that throws at the first position costs no later sentence.
			bool thrown = false;
			// The constructor's handler was subscribed earlier, so the first position is recorded
			// before this one throws, and the count of two still holds.
			m_GPS.PositionUpdate += delegate
			{
				if (!thrown)
				{
					thrown = true;
					throw new InvalidOperationException();
				}
			};
			m_GPS.Open(m_LogFile);
			try
			{
				// FileComplete is raised once the log has been read to its end. While the file is
				// open, PortName names the log file.
				Assert.True(complete.WaitOne(5000));
				Assert.Equal(m_LogFile, m_GPS.PortName);
				AssertLogReceived();
			}
			finally
			{
				m_GPS.Close();
			}
		}

		[Fact]
		public void CallsTheProtocolCannotServeThrow()
		{
			m_GPS.Open(m_LogFile);
			try
			{
				// Each of these calls needs something that a log read as NMEA cannot supply, so
				// each must throw NotSupportedException.
				Assert.Throws<NotSupportedException>(delegate { m_GPS.GetAllWaypoints(); });
				Assert.Throws<NotSupportedException>(delegate { m_GPS.AddTrack(new Track()); });
				Assert.Throws<NotSupportedException>(delegate { m_GPS.GetGPSInfo(); });
				Assert.Throws<NotSupportedException>(delegate { m_GPS.ShutOffGPS(); });
				Assert.Throws<NotSupportedException>(delegate { m_GPS.WriteRawBinaryToGPS(new byte[1]); });
			}
			finally
			{
				m_GPS.Close();
			}
		}

		[Fact]
		public void OpenChecksTheTrial()
		{
			const string TrialKey = "CLSID\\{FA0C3BFD-BA8D-4e8d-96DD-884BC85494FF}\\InprocServer32";
			// The value read before Open is the stamp of an earlier run, if there was one. Open
			// must store ticks that are not later than now, and it must leave an existing stamp
			// unchanged.
			RegistryKey before = Registry.ClassesRoot.OpenSubKey(TrialKey);
			object firstRun = (before == null) ? null : before.GetValue("Data");
			m_GPS.Open(m_LogFile);
			m_GPS.Close();
			object stored = Registry.ClassesRoot.OpenSubKey(TrialKey).GetValue("Data");
			Assert.True(new DateTime(Convert.ToInt64(stored)) <= DateTime.Now);
			if (firstRun != null)
			{
				Assert.Equal(firstRun, stored);
			}
		}
	}
}
