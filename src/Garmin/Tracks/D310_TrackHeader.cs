using System;
using System.Text;
using PelnoTia.GPSToolKit.Garmin.Packets;
using PelnoTia.GPSToolKit.Garmin.Exceptions;
using PelnoTia.GPSToolKit.Garmin.Waypoints;

namespace PelnoTia.GPSToolKit.Garmin.Tracks
{
	/// <summary>
	/// Summary description for D310_TrackHeader.
	/// </summary>
	internal class D310_TrackHeader : GarminTrackHeader
	{
		private bool m_Display;
		private D108_Waypoint.GarminWaypointColor m_Color;


		public D310_TrackHeader(TrackHeaderPacket p)
		{
			// The packet layout is display flag at byte 0, colour at byte 1, then a
			// zero-terminated name starting at byte 2.
			m_Display = BitConverter.ToBoolean(p.RawData, 0);
			m_Color = (D108_Waypoint.GarminWaypointColor)p.RawData[1];
			// The byte is boxed so that IndexOf on the byte array compares element values with it.
			object i = (byte)0;
			Encoding e = System.Text.Encoding.Default;
			int length = Array.IndexOf(p.RawData, i, 2);
			//if not null terminated, throw an exception
			if(length == -1) 
			{
				throw new InvalidPacketException();
			}
			
			// Name length is the terminator index minus the two header bytes; a terminator at 7
			// gives 5 name bytes.
			m_Name = e.GetString(p.RawData, 2, length - 2);
			BuildRawData();
		}

		/// <summary>
		/// Creates A New Blank Track
		/// </summary>
		public D310_TrackHeader()
		{
			m_Name = string.Empty;
			BuildRawData();
		}

		public D310_TrackHeader(string Name)
		{
			m_Name = Name;
			BuildRawData();
		}

		public D310_TrackHeader(string Name, Waypoint.WaypointColor Color, bool Display)
		{
			m_Name = Name;
			m_Color = (D108_Waypoint.GarminWaypointColor)Color;
			m_Display = Display;
			BuildRawData();
		}

		private void BuildRawData()
		{
			//Array to put packet into
			Encoding rawe = Encoding.Default;
			byte[] b = rawe.GetBytes(m_Name);
			// Three extra bytes hold the display flag, the colour and the zero terminator, so an
			// empty name gives a 3-byte packet.
			RawData = new byte[b.Length + 3];
			//Make Display 1 or 0
			RawData[0] = Convert.ToByte(m_Display);
			RawData[1] = (byte)m_Color;
			//Build name
			b.CopyTo(RawData, 2);
			//Add Null terminator
			RawData[b.Length+2] = 0;
		}

	}
}
