// An example program that uses GPSToolKit as a program would:
//   GPSExample.exe garmin PORT   a Garmin receiver: its GPSInfo, the next positions, then its
//                                waypoints, routes and tracks
//   GPSExample.exe nmea PORT     an NMEA 0183 receiver: each position and satellite set, and the
//                                navigation data when Enter is pressed
//   GPSExample.exe file FILE     an NMEA log file: the same, up to FileComplete
using System;
using System.Threading;

using PelnoTia.GPSToolKit.Collections;

namespace PelnoTia.GPSToolKit.Example
{
	/// <summary>Prints what a GPS, or an NMEA log, holds.</summary>
	class Program
	{
		/// <summary>How many positions are printed from a Garmin receiver.</summary>
		const int GARMIN_POSITIONS = 3;

		private static GPSToolKit m_GPS = new GPSToolKit();
		private static int m_Positions = 0;
		private static ManualResetEvent m_GarminPositions = new ManualResetEvent(false);
		private static ManualResetEvent m_FileComplete = new ManualResetEvent(false);

		static int Main(string[] args)
		{
			if (args.Length != 2 || (args[0] != "garmin" && args[0] != "nmea" && args[0] != "file"))
			{
				Console.Error.WriteLine("usage: GPSExample.exe garmin PORT | nmea PORT | file FILE");
				return 2;
			}
			// The handlers go to the GPS when it is opened, so they are added first.
			m_GPS.PositionUpdate += new PositionUpdateHandler(OnPositionUpdate);
			m_GPS.NewSatelliteFix += new NewSatelliteFixHandler(OnNewSatelliteFix);
			m_GPS.FileComplete += new GPSToolKit.FileCompleteHandler(OnFileComplete);
			if (args[0] == "garmin")
			{
				m_GPS.Open(args[1], 9600, Protocol.Garmin);
				GPSInfo info = m_GPS.GetGPSInfo();
				Console.WriteLine("GPS: product " + info.ProductID + ", software " + info.SoftwareVersion + ", " + info.ProductDescription);
				m_GarminPositions.WaitOne(10000);
				PrintTransfers();
			}
			else
			{
				if (args[0] == "nmea")
				{
					m_GPS.Open(args[1], 4800, Protocol.NMEA0183);
					Console.ReadLine();
				}
				else
				{
					m_GPS.Open(args[1]);
					m_FileComplete.WaitOne();
				}
				PrintNavData(m_GPS.NavData);
			}
			m_GPS.Close();
			return 0;
		}

		private static void OnPositionUpdate(object sender, PositionUpdateEventArgs e)
		{
			if (Interlocked.Increment(ref m_Positions) == GARMIN_POSITIONS)
			{
				m_GarminPositions.Set();
			}
			Console.Write("Position: " + Text(e.Position));
			if (e.Speed.IsValid && e.TrueCourse.IsValid)
			{
				Console.Write(", " + e.Speed.ValueInKPH.ToString("0.0") + " km/h, course " + e.TrueCourse.ValueInDegrees.ToString("0.0"));
			}
			Console.WriteLine(", " + e.ExtendedFixData.FixMode + ", at " + e.LastPositionUpdateTime.ToString("u"));
		}

		private static void OnNewSatelliteFix(object sender, SatelliteUpdateEventArgs e)
		{
			Console.Write("Satellites:");
			foreach (Satellite s in e.Satellites)
			{
				Console.Write(" " + s.PRN + (s.UsedInFix ? "*" : "") + " (elevation " + s.Elevation.ValueInDegrees + ", azimuth " + s.Azimuth.ValueInDegrees + ", SNR " + s.SNR + ")");
			}
			Console.WriteLine();
		}

		private static void OnFileComplete(object sender, EventArgs e)
		{
			Console.WriteLine("File complete");
			m_FileComplete.Set();
		}

		/// <summary>Downloads and prints the waypoints, routes and tracks.</summary>
		private static void PrintTransfers()
		{
			WaypointCollection waypoints = m_GPS.GetAllWaypoints();
			Console.WriteLine("Waypoints: " + waypoints.Count);
			foreach (Waypoint w in waypoints)
			{
				Console.WriteLine("  " + w.Name + " " + Text(w.Position) + " " + w.Symbol);
			}
			RouteCollection routes = m_GPS.GetAllRoutes();
			Console.WriteLine("Routes: " + routes.Count);
			foreach (Route r in routes)
			{
				Console.WriteLine("  " + r.Name + ": " + r.Waypoints.Count + " waypoints");
			}
			TrackCollection tracks = m_GPS.GetAllTracks();
			Console.WriteLine("Tracks: " + tracks.Count);
			foreach (Track t in tracks)
			{
				Console.WriteLine("  " + t.Name + ": " + t.TrackPoints.Count + " points");
			}
		}

		private static void PrintNavData(NavData Nav)
		{
			Console.WriteLine("Navigation: from " + Nav.OriginWptName + " to " + Nav.DestWptName + " at " + Text(Nav.DestWptPosition)
				+ ", " + Nav.DistanceToDestWpt.ValueInNauticalMiles.ToString("0.00") + " NM, bearing " + Nav.TrueBearingToDestWpt.ValueInDegrees.ToString("0.0")
				+ ", cross track " + Nav.CrossTrackError.ValueInMeters.ToString("0") + " m");
			if (Nav.ActiveRoute != null)
			{
				Console.Write("Active route " + Nav.ActiveRoute.Name + ":");
				foreach (Waypoint w in Nav.ActiveRoute.Waypoints)
				{
					Console.Write(" " + w.Name + " " + Text(w.Position));
				}
				Console.WriteLine();
			}
		}

		private static string Text(Position Position)
		{
			return Position.Latitude.ToDegreesMinutesString() + " " + Position.Longitude.ToDegreesMinutesString()
				+ (Position.Altitude.IsValid ? " " + Position.Altitude.ValueInMeters.ToString("0.0") + " m" : "");
		}
	}
}
