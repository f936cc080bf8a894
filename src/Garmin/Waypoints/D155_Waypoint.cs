/*
 * Converts between a generic Waypoint and a fixed 127-byte waypoint record. One constructor parses
 * a received packet at fixed offsets. The other fills the fields from a Waypoint, after which
 * BuildRawData serialises them into RawData, upper-casing and space-padding each text field to its
 * width. ToWaypoint goes the other way, passing on the default colour and keeping altitude only
 * for the airport class.
 */
using System.Text;
using PelnoTia.GPSToolKit.Garmin.Packets;

namespace PelnoTia.GPSToolKit.Garmin.Waypoints
{
	/// <summary>
	/// Summary description for D155_Waypoint.
	/// </summary>
	internal class D155_Waypoint : GarminWaypoint
	{
		/// <summary>
		/// The numeric values are the class byte stored at offset 123.
		/// </summary>
		public enum Class 
		{
			apt_wpt_class	= 0,
			int_wpt_class	= 1,
			ndb_wpt_class	= 2,
			vor_wpt_class	= 3,		
			usr_wpt_class	= 4,
			locked_wpt_class = 5 
		}
 
		public enum DisplayOptions 
		{
			dspl_smbl_only	= 1,
			dspl_smbl_name	= 3,
			dspl_smbl_cmnt	= 5
		}

    public enum GarminWaypointColor
    {
      Black          = 0,
      DarkRed        = 1,
      DarkGreen      = 2,                
      DarkYellow     = 3,
      DarkBlue       = 4,
      DarkMagenta    = 5,
      DarkCyan       = 6,
      LightGray      = 7,
      DarkGray       = 8,
      Red            = 9,
      Green          = 10,
      Yellow         = 11,
      Blue           = 12,
      Magenta        = 13,
      Cyan           = 14,
      White          = 15,
      DefaultColor   = 255

		}

		/// <summary>
		/// This field is static, so it holds the raw bytes from whichever instance was parsed last,
		/// shared across all instances.
		/// </summary>
		private static byte[] m_LastRawData;

    private Class                 m_wpt_class;
    private GarminWaypointColor   m_color;
    private DisplayOptions        m_dspl;
    private GarminSymbol		     	m_smbl;
		private GarminPosition				m_posn;
		private short					        m_alt;
    private float					        m_dist;
    private string					      m_state;
    private string					      m_country;
		public string 					      m_ident;
    private string					      m_comment;
    private string					      m_facility;
    private string					      m_city;


		/// <summary>
		/// Reads fields at the same offsets that BuildRawData writes: ident 0–5, latitude 6,
		/// longitude 10, comment 18, distance 58, facility 62, city 92, state 116, altitude 118,
		/// country 120, class 123, symbol 124 and display 126. Text fields keep their trailing
		/// padding, and the colour byte at offset 122 is not read.
		/// </summary>
		public D155_Waypoint(WaypointDataPacket p) 
		{
			// A bit hacky, but sufficient for FW-v3.44
			Encoding e = Encoding.Default;
			m_ident = e.GetString(p.RawData,0,6);
			// Both coordinates are signed semicircles. A decoded latitude beyond ±90 degrees makes
			// GarminPosition throw, so construction fails.
			m_posn = new GarminPosition(System.BitConverter.ToInt32(p.RawData, 6), System.BitConverter.ToInt32(p.RawData, 10));
			m_comment = e.GetString(p.RawData,18,40);
			m_dist = System.BitConverter.ToSingle(p.RawData, 58);
			m_facility = e.GetString(p.RawData,62,30);
			m_city = e.GetString(p.RawData,92,24);
			m_state = e.GetString(p.RawData,116,2);
			m_alt = System.BitConverter.ToInt16(p.RawData, 118);
			m_country = e.GetString(p.RawData,120,2);
			m_wpt_class = (Class) p.RawData[123];
			m_smbl = (GarminSymbol) System.BitConverter.ToUInt16(p.RawData, 124);
			m_dspl = (DisplayOptions)p.RawData[126];
			m_LastRawData = p.RawData;			
		}

		public D155_Waypoint(Waypoint wpt) 
		{
      m_wpt_class   = Class.usr_wpt_class;

      // The default colour maps to 16, one past White, rather than to the enum's 255. Other
      // colours are cast by numeric value, so both colour enums must keep matching numbers.
      if (wpt.Color == Waypoint.WaypointColor.DefaultColor)
        m_color = (GarminWaypointColor)16;
			else
        m_color = (GarminWaypointColor)wpt.Color;
      
			m_smbl = TranslateToGarminSymbol(wpt.Symbol); 

			// GarminPosition's setters throw ArgumentException if the waypoint's position is out
			// of range.
			m_posn = new GarminPosition(wpt.Position);
			m_state = string.Empty;
			m_country = string.Empty;
			// Name and comment must be non-null, because BuildRawData calls ToUpper on them.
			m_ident = wpt.Name;
			m_comment = wpt.Comment;
			m_facility = string.Empty;
			m_city = string.Empty;

			// Altitude and distance are never assigned here, so they serialise as zero.
			BuildRawData();
		}

		public override Waypoint ToWaypoint()
		{
			Waypoint wpt = 	new Waypoint(m_ident, 
				new Position(m_posn.Latitude,m_posn.Longitude),
				TranslateToWaypointSymbol(m_smbl),
				Waypoint.WaypointColor.DefaultColor,
				m_comment);

			// Only airport-class records take the parsed altitude; every other class gets a
			// default Altitude.
			if (m_wpt_class == Class.apt_wpt_class)  // FW-v3.44?
        wpt.Position.Altitude = new Altitude(m_alt);
      else 
        wpt.Position.Altitude = new Altitude();

			return wpt;
		}

		/// <summary>
		/// Writes the fields in wire order using a running offset: 6 ident, 4+4 position, 4 zero
		/// padding, 40 comment, 4 distance, 30 facility, 24 city, 2 state, 2 altitude and 2
		/// country. These are followed by one byte each for colour and class, 2 for the symbol and
		/// 1 for display, 127 in all.
		/// </summary>
		private void BuildRawData()
		{
			// Create bytes from Posn structure.

			byte[] t_LatByte = System.BitConverter.GetBytes(m_posn.LatitudeInSemicircles);
			byte[] t_LonByte = System.BitConverter.GetBytes(m_posn.LongitudeInSemicircles);

			byte[] t_AltByte = System.BitConverter.GetBytes(m_alt);
			
			byte[] t_DistByte = System.BitConverter.GetBytes(m_dist);

			byte[] t_SymByte = System.BitConverter.GetBytes((ushort) m_smbl);

			// Create bytes from our string data.
			Encoding _enc = Encoding.Default;

      // The upper-cased name is stored back into the field as well. Encoding exactly 6 characters
      // truncates longer names, so "waypoint1" becomes "WAYPOI".
      m_ident = m_ident.ToUpper();
			byte[] t_IdentByte = new byte[6];
      _enc.GetBytes(m_ident.PadRight(6, ' '), 0, 6, t_IdentByte, 0); 

      m_comment = m_comment.ToUpper();
			byte[] t_CommentByte = new byte[40];
      _enc.GetBytes(m_comment.PadRight(40, ' '), 0, 40, t_CommentByte, 0); 
      
			byte[] t_FacilityByte = new byte[30];
      _enc.GetBytes(m_facility.PadRight(30, ' '), 0, 30, t_FacilityByte, 0); 
      
      byte[] t_CityByte = new byte[24];
      _enc.GetBytes(m_city.PadRight(24, ' '), 0, 24, t_CityByte, 0); 
      
      byte[] t_StateByte = new byte[2];
      _enc.GetBytes(m_state.PadRight(2, ' '), 0, 2, t_StateByte, 0); 
      
      byte[] t_CountryByte = new byte[2];
      _enc.GetBytes(m_country.PadRight(2, ' '), 0, 2, t_CountryByte, 0); 
      

      // Create byte array to send, then fill.
			RawData = new byte[127]; 

			int t_pointer = 0;
			t_IdentByte.CopyTo(RawData, t_pointer);
			t_pointer += t_IdentByte.Length;
			
			t_LatByte.CopyTo(RawData,t_pointer);
			t_pointer += t_LatByte.Length;

			t_LonByte.CopyTo(RawData,t_pointer);
			t_pointer += t_LonByte.Length;

			// Bytes 14–17 stay zero from the array allocation.
			t_pointer += 4; // Padding

			t_CommentByte.CopyTo(RawData, t_pointer);
			t_pointer += 40;

			t_DistByte.CopyTo(RawData, t_pointer);
			t_pointer += t_DistByte.Length;

			t_FacilityByte.CopyTo(RawData,t_pointer);
			t_pointer += 30;

			t_CityByte.CopyTo(RawData,t_pointer);
			t_pointer += 24;

			t_StateByte.CopyTo(RawData,t_pointer);
			t_pointer += 2;

			t_AltByte.CopyTo(RawData,t_pointer);
			t_pointer += t_AltByte.Length;

			t_CountryByte.CopyTo(RawData,t_pointer);
			t_pointer += 2;

      // set the color bit
      RawData[t_pointer] = 0x20;
			t_pointer += 1;

			RawData[t_pointer] = (byte)m_wpt_class;
			t_pointer += 1;

			t_SymByte.CopyTo(RawData,t_pointer);
			// This advances by the country array's length, which equals the 2-byte symbol width,
			// and so lands on offset 126 for the display byte.
			t_pointer += t_CountryByte.Length;

			// Display option byte
			RawData[t_pointer] = 0x03;
		}
	}
}
