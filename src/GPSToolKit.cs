using System;
using System.IO;

using PelnoTia.GPSToolKit.Collections;
using PelnoTia.GPSToolKit.Exceptions;
using PelnoTia.GPSToolKit.Garmin;
using PelnoTia.GPSToolKit.NMEA;

namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// The library's entry point: opens a Garmin receiver, an NMEA 0183 receiver or an NMEA log
	/// file, and reaches the GPS through it.
	/// </summary>
	public class GPSToolKit
	{
		/// <summary>The value a measurement reports while it holds no valid data.</summary>
		public const short DATA_NOT_VALID = -1;

		/// <summary>Handles the FileComplete event, raised when an NMEA file has been read to its end.</summary>
		public delegate void FileCompleteHandler(object sender, EventArgs e);

		private GPSDevice m_Device;

		/// <summary>Raised with each new position. Subscribe before Open: the handlers go to the GPS when it is opened.</summary>
		public event PositionUpdateHandler PositionUpdate;
		/// <summary>Raised when the GPS starts to answer. Subscribe before Open.</summary>
		public event GPSConnectedHandler GPSConnected;
		/// <summary>Raised when a Garmin GPS stops answering. Subscribe before Open.</summary>
		public event GPSDisconnectedHandler GPSDisconnected;
		/// <summary>Raised with the bytes of each packet or sentence received. Subscribe before Open.</summary>
		public event RawDataReceivedHandler RawDataReceived;
		/// <summary>Raised with each completed set of satellites from an NMEA GPS. Subscribe before Open.</summary>
		public event NewSatelliteFixHandler NewSatelliteFix;
		/// <summary>Raised when an NMEA log file has been read to its end. Subscribe before Open.</summary>
		public event FileCompleteHandler FileComplete;

		/// <summary>
		/// Opens the GPS on a serial port.
		/// </summary>
		/// <param name="PortName">The name of the port.</param>
		/// <param name="BaudRate">The baud rate of the port.</param>
		/// <param name="Protocol">The protocol the GPS speaks: Garmin or NMEA 0183.</param>
		/// <exception cref="NoGPSDetectedException">A Garmin GPS does not answer on the port.</exception>
		public void Open(string PortName, int BaudRate, Protocol Protocol)
		{
			Lic.CheckValidTrial();
			if (Protocol == Protocol.Garmin)
			{
				try
				{
					m_Device = new GarminDevice(PortName, BaudRate, GPSConnected, GPSDisconnected, PositionUpdate, RawDataReceived);
				}
				catch (Garmin.Exceptions.ACKNotReceivedException)
				{
					throw new NoGPSDetectedException();
				}
				catch (DeviceInfoNotAvailableException)
				{
					throw new NoGPSDetectedException();
				}
			}
			else if (Protocol == Protocol.NMEA0183)
			{
				m_Device = new NMEADevice(new NMEALink(PortName, BaudRate), GPSConnected, PositionUpdate, RawDataReceived, NewSatelliteFix);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Opens an NMEA 0183 log file and reads it at once; FileComplete is raised at its end.
		/// </summary>
		/// <param name="FileName">The name of the file.</param>
		public void Open(string FileName)
		{
			Lic.CheckValidTrial();
			NMEADevice device = new NMEADevice(new NMEALink(new FileStream(FileName, FileMode.Open, FileAccess.Read), FileComplete),
				GPSConnected, PositionUpdate, RawDataReceived, NewSatelliteFix);
			m_Device = device;
			device.ReadFile();
		}

		/// <summary>Closes the port or file.</summary>
		public void Close()
		{
			Device.Dispose();
		}

		/// <summary>The opened GPS.</summary>
		private GPSDevice Device
		{
			get
			{
				if (m_Device == null)
				{
					throw new PortClosedException();
				}
				return m_Device;
			}
		}

		/// <summary>Indicates whether the port is open.</summary>
		public bool IsPortOpen
		{
			get
			{
				return (m_Device != null && m_Device.IsPortOpen);
			}
		}

		/// <summary>Gets the name of the port or file.</summary>
		public string PortName
		{
			get
			{
				return Device.PortName;
			}
		}

		/// <summary>Indicates whether the GPS is connected.</summary>
		public bool IsGPSConnected
		{
			get
			{
				return (m_Device != null && m_Device.IsGPSConnected);
			}
		}

		/// <summary>Gets the navigation data an NMEA GPS reports.</summary>
		public NavData NavData
		{
			get
			{
				return Device.NavData;
			}
		}

		/// <summary>Gets the product ID, software version and description of a Garmin GPS.</summary>
		public GPSInfo GetGPSInfo()
		{
			return Device.GetGPSInfo();
		}

		/// <summary>Downloads the waypoints of a Garmin GPS.</summary>
		public WaypointCollection GetAllWaypoints()
		{
			return Device.GetAllWaypoints();
		}

		/// <summary>Uploads a waypoint to a Garmin GPS.</summary>
		public void AddWaypoint(Waypoint Waypoint)
		{
			Device.AddWaypoint(Waypoint);
		}

		/// <summary>Downloads the routes of a Garmin GPS.</summary>
		public RouteCollection GetAllRoutes()
		{
			return Device.GetAllRoutes();
		}

		/// <summary>Uploads a route to a Garmin GPS.</summary>
		public void AddRoute(Route Route)
		{
			Device.AddRoute(Route);
		}

		/// <summary>Downloads the tracks of a Garmin GPS.</summary>
		public TrackCollection GetAllTracks()
		{
			return Device.GetAllTracks();
		}

		/// <summary>Uploads a track to a Garmin GPS.</summary>
		public void AddTrack(Track Track)
		{
			Device.AddTrack(Track);
		}

		/// <summary>Switches a Garmin GPS off.</summary>
		public void ShutOffGPS()
		{
			Device.ShutOffGPS();
		}

		/// <summary>Writes raw bytes to the GPS.</summary>
		/// <returns>The number of bytes written.</returns>
		public int WriteRawBinaryToGPS(byte[] WriteBuffer)
		{
			return Device.WriteRawBinaryToGPS(WriteBuffer);
		}
	}
}
