using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace PelnoTia.GPSToolKit.Tests
{
	/// <summary>A serial line made of a socat pty pair: the library opens PortName, the receiver stand-in the other end.</summary>
	public class SerialLine : IDisposable
	{
		public readonly string PortName;
		private string m_OtherEnd;
		private Process m_Socat;
		private Process m_StandIn;

		public SerialLine()
		{
			string dir = Path.Combine(Path.GetTempPath(), "gpsline-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			PortName = Path.Combine(dir, "A");
			m_OtherEnd = Path.Combine(dir, "B");
			m_Socat = Start("socat", "pty,raw,echo=0,link=" + PortName + " pty,raw,echo=0,link=" + m_OtherEnd);
			for (int i = 0; i < 50 && !(File.Exists(PortName) && File.Exists(m_OtherEnd)); i++)
			{
				Thread.Sleep(100);
			}
		}

		/// <summary>Starts the stand-in on the other end, as "garmin LAT LON ALT EAST NORTH [PROTOCOLS]" or "nmea FILE".</summary>
		public void StartStandIn(string Mode, string Arguments)
		{
			string dir = Path.GetDirectoryName(new Uri(typeof(SerialLine).Assembly.CodeBase).LocalPath);
			m_StandIn = Start("mono", Path.Combine(dir, "GPSStandIn.exe") + " " + Mode + " " + m_OtherEnd + " " + Arguments);
		}

		private static Process Start(string Program, string Arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(Program, Arguments);
			info.UseShellExecute = false;
			return Process.Start(info);
		}

		public void Dispose()
		{
			if (m_StandIn != null)
			{
				m_StandIn.Kill();
			}
			m_Socat.Kill();
		}
	}

	/// <summary>A line with the Garmin stand-in on it, starting at 37.5 N 122.25 W, 100 m, moving 3 m/s east and 4 m/s north.</summary>
	public class GarminLine : SerialLine
	{
		public GarminLine()
		{
			StartStandIn("garmin", "37.5 -122.25 100 3 4");
		}
	}

	/// <summary>A line with the Garmin stand-in reporting D200 route headers, D311 track headers and D302 track points.</summary>
	public class GarminOtherFormatsLine : SerialLine
	{
		public GarminOtherFormatsLine()
		{
			StartStandIn("garmin", "37.5 -122.25 100 3 4 P000,L001,A010,A100,D108,A200,D200,D108,A301,D311,D302,A800,D800");
		}
	}
}
