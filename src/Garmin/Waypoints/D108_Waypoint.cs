/*
 * Converts between the toolkit's Waypoint and a byte-level waypoint record held in RawData. One
 * constructor decodes a received WaypointDataPacket: fixed-size fields sit at offsets 0 to 47, and
 * six zero-terminated strings follow from offset 48, with InvalidPacketException thrown when a
 * terminator is missing. The other constructor copies a Waypoint's name, comment, colour, symbol
 * and position, then calls BuildRawData to lay out the same format. ToWaypoint maps the stored
 * fields back, and keeps altitude only when it differs from UNKNOWN_VALUE.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PelnoTia.GPSToolKit.Garmin.Packets;
using PelnoTia.GPSToolKit.Garmin.Exceptions;

namespace PelnoTia.GPSToolKit.Garmin.Waypoints
{
	/// <summary>
	/// Summary description for D108_Waypoint.
	/// </summary>
	internal class D108_Waypoint : GarminWaypoint		
	{
		#region Enums
		/// <summary>
		/// Stored as the byte at offset 0 of the record.
		/// </summary>
		public enum Class 
		{			
			user_wpt				= 0, 
			avtn_apt_wpt		= 64,
			avtn_int_wpt		= 65, 
			avtn_ndb_wpt		= 66,
			avtn_vor_wpt		= 67, 
			avtn_arwy_wpt	= 68, 
			avtn_aint_wpt	= 69, 
			avtn_andb_wpt	= 70,
			map_pnt_wpt			= 128, 
			map_area_wpt		= 129, 
			map_int_wpt		= 130, 
			map_adrs_wpt		= 131, 
			map_line_wpt		= 132,
		}

		//Note - these colours are NOT Windows colors.
		//They're Garmin-specific. 
		public enum GarminWaypointColor 		
		{
			Black				=	0,
			DarkRed			=	1,
			DarkGreen			=	2,
			DarkYellow	=	3,
			DarkBlue			=	4,
			DarkMagenta	=	5,
			DarkCyan			=	6,
			LightGray		=	7,
			DarkGray		=	8,
			Red					=	9,
			Green				=	10,
			Yellow			=	11,
			Blue				=	12,
			Magenta		=	13,
			Cyan					=	14,
			White				=	15,
			DefaultColor	= 255,
		}

		public enum DisplayOptions 
		{
			dspl_name		=	0,
			dspl_none	=	1,			
			dspl_cmnt		=	2,
		}
		
		#endregion
	
		#region Private Members
		private Class m_wpt_class;
		private GarminWaypointColor m_color;
		private DisplayOptions m_dspl;
		/// <summary>
		/// Attribute byte at offset 3; a packet read from a device overwrites this initial value.
		/// </summary>
		private byte m_attr = 0x60; //Yech.
		/// <summary>
		/// Copied unchanged into offsets 6 to 23; it starts as six zero bytes followed by twelve
		/// 0xFF bytes.
		/// </summary>
		private byte[] m_subclass = new byte[18] {		0x00, 0x00, 
																0x00, 0x00,
																0x00, 0x00,
																0xFF, 0xFF,
																0xFF, 0xFF,
																0xFF, 0xFF,
																0xFF, 0xFF,
																0xFF, 0xFF,
																0xFF, 0xFF};
		
		private GarminPosition m_posn;
		/// <summary>
		/// Altitude, depth and distance start as UNKNOWN_VALUE, so a record built from a Waypoint
		/// carries that value in all three.
		/// </summary>
		private float m_alt = UNKNOWN_VALUE;
		private float m_dpth = UNKNOWN_VALUE;
		private float m_dist = UNKNOWN_VALUE;
		private string m_state;
		private string m_country;

		//Strings
		private string m_ident;
		private string m_comment;
		private string m_facility;
		private string m_city;
		private string m_addr;
		private string m_cross_road;
		private GarminSymbol m_smbl;
		#endregion

		#region Constructors
		public D108_Waypoint(WaypointDataPacket p)
		{
			// The same platform default encoding is used by BuildRawData, so text is decoded the
			// way it was encoded only when both sides use the same setting.
			Encoding enc = Encoding.Default;

			//Assign raw data
			m_wpt_class =			(Class)p.RawData[0];
			m_color =				(GarminWaypointColor)p.RawData[1];
			m_dspl =					(DisplayOptions)p.RawData[2];
			m_attr =				p.RawData[3];
			// Symbol is a 16-bit value at offsets 4 and 5, read in the machine's byte order.
			m_smbl =	(GarminSymbol)BitConverter.ToUInt16(p.RawData, 4);			
			Array.Copy(p.RawData, 6, m_subclass, 0, 18);			
			// Latitude and longitude are 32-bit integers at offsets 24 and 28, the same values
			// BuildRawData writes from LatitudeInSemicircles and LongitudeInSemicircles.
			m_posn = new GarminPosition(BitConverter.ToInt32(p.RawData, 24), BitConverter.ToInt32(p.RawData, 28));
			m_alt =					BitConverter.ToSingle(p.RawData, 32);
			m_dpth =				BitConverter.ToSingle(p.RawData, 36);
			m_dist =				BitConverter.ToSingle(p.RawData, 40);
			// State and country are two fixed bytes each, with no terminator.
			m_state =		enc.GetString(p.RawData, 44, 2);
			m_country =	enc.GetString(p.RawData, 46, 2);

			//Assign strings			
			byte b = 0;
			// len holds the index of the terminating zero, not a length. Example: ident "AB" at
			// offsets 48 and 49 with a zero at 50 gives len 50, a string of 50 - 48 = 2 bytes, and
			// the next search starts at 51.
			int start = 48;
			int len = Array.IndexOf(p.RawData, b, start);
			if(len == -1)
				throw new InvalidPacketException();
			m_ident =	enc.GetString(p.RawData, start, len - start);
			start = len + 1;
			
			len = Array.IndexOf(p.RawData, b, start);
			if(len == -1)
				throw new InvalidPacketException();
			m_comment =	enc.GetString(p.RawData, start, len - start);			
			start = len + 1;
			
			len = Array.IndexOf(p.RawData, b, start);
			if(len == -1)
				throw new InvalidPacketException();
			m_facility =	enc.GetString(p.RawData, start, len - start);
			start = len + 1;
			
			len = Array.IndexOf(p.RawData, b, start);
			if(len == -1)
				throw new InvalidPacketException();
			m_city =	enc.GetString(p.RawData, start, len - start);
			start = len + 1;
			
			len = Array.IndexOf(p.RawData, b, start);
			if(len == -1)
				throw new InvalidPacketException();
			m_addr =	enc.GetString(p.RawData, start, len - start);
			start = len + 1;
			
			len = Array.IndexOf(p.RawData, b, start);
			if(len == -1)
				throw new InvalidPacketException();
			// The last string also needs its terminator; any bytes after it are ignored.
			m_cross_road = enc.GetString(p.RawData, start, len - start);	
			
		}

		/// <summary>
		/// Builds a user waypoint from a toolkit Waypoint. Every string field except ident and
		/// comment is empty, and altitude, depth and distance keep their initial UNKNOWN_VALUE.
		/// </summary>
		public  D108_Waypoint(Waypoint wpt)
		{
			m_wpt_class =	Class.user_wpt;
			
			// The toolkit default colour is written as 16 rather than as
			// GarminWaypointColor.DefaultColor (255); any other colour passes through by its
			// numeric value.
			if(wpt.Color == Waypoint.WaypointColor.DefaultColor)
			{
				m_color = (GarminWaypointColor)16;	
			}
			else
			{
				m_color =				(GarminWaypointColor)wpt.Color;				
			}

			
			m_smbl = TranslateToGarminSymbol(wpt.Symbol);

			// m_dspl is not assigned here, so it stays at its default, dspl_name (0).
			m_posn = new GarminPosition(wpt.Position);
			m_state = string.Empty;
			m_country = string.Empty;
			m_ident = wpt.Name;
			m_comment = wpt.Comment;
			m_facility = string.Empty;
			m_city = string.Empty;
			m_addr = string.Empty;
			m_cross_road = string.Empty;
			
			// Runs last because it reads every field; Name and Comment must not be null, since
			// they are encoded there.
			BuildRawData();
		}
		#endregion

		public override Waypoint ToWaypoint()
		{
			Waypoint wpt;
			Waypoint.WaypointColor clr;
			// Only 255 maps to the toolkit default; every other value is cast by number.
			if(m_color == GarminWaypointColor.DefaultColor)
			{
				clr = Waypoint.WaypointColor.DefaultColor;
			}
			else
			{
				clr = (Waypoint.WaypointColor)m_color;
			}
			wpt = new Waypoint(m_ident, new Position(m_posn.Latitude, m_posn.Longitude), TranslateToWaypointSymbol(m_smbl), clr, m_comment);
			// A tolerance is used because the value is a float read back from bytes.
			if(Math.Abs(m_alt - UNKNOWN_VALUE) > FLOAT_COMPARISON_TOLERANCE)
			{
				wpt.Position.Altitude = new Altitude(m_alt);
			}
			
			return wpt;
		}


		/// <summary>
		/// Writes fields in the order and at the offsets the packet constructor reads: four single
		/// bytes, the 2-byte symbol, 18 subclass bytes, the position, three floats, state and
		/// country, then six zero-terminated strings.
		/// </summary>
		private void BuildRawData()
		{
			byte[] la = BitConverter.GetBytes(m_posn.LatitudeInSemicircles);
			byte[] lo = BitConverter.GetBytes(m_posn.LongitudeInSemicircles);
			byte[] alt = BitConverter.GetBytes(m_alt);
			byte[] dpth = BitConverter.GetBytes(m_dpth);
			byte[] dist = BitConverter.GetBytes(m_dist);
			byte[] smbl = BitConverter.GetBytes((UInt16)m_smbl);
			
			//Strings
			Encoding enc = Encoding.Default;
			byte[] state = new byte[2];
			// Truncated to two characters; a shorter or empty string leaves the remaining bytes
			// zero.
			enc.GetBytes(m_state, 0, Math.Min(m_state.Length, 2), state, 0);
			
			byte[] country =  new byte[2];
			enc.GetBytes(m_country, 0, Math.Min(m_country.Length, 2), country, 0);

			byte[] ident = enc.GetBytes(m_ident);
			byte[] comment = enc.GetBytes(m_comment);
			byte[] facility = enc.GetBytes(m_facility);
			byte[] city = enc.GetBytes(m_city);
			byte[] addr = enc.GetBytes(m_addr);
			byte[] cross_road = enc.GetBytes(m_cross_road);
			
			// The extra 28 bytes are the four leading bytes, the 18 subclass bytes and the six
			// terminators. Example: ident "AB" with every other string empty gives 20 + 2 + 2 + 2
			// + 2 + 28 = 56 bytes.
			this.RawData = new byte[lo.Length + la.Length 
				+ alt.Length + dpth.Length + dist.Length 
				+ state.Length + country.Length 
				+ ident.Length
				+ smbl.Length
				+ comment.Length
				+ facility.Length
				+ city.Length
				+ addr.Length
				+ cross_road.Length
				+ 28];

			RawData[0] = (byte)m_wpt_class;
			RawData[1] = (byte)m_color;
			RawData[2] = (byte)m_dspl;
			RawData[3] = m_attr;
			int index = 4;
			smbl.CopyTo(RawData, index);
			index += smbl.Length;
			m_subclass.CopyTo(RawData, index);
			index += m_subclass.Length;
			la.CopyTo(RawData, index);
			index += la.Length;
			lo.CopyTo(RawData, index);
			index += lo.Length;
			alt.CopyTo(RawData, index);
			index += alt.Length;
			dpth.CopyTo(RawData, index);
			index += dpth.Length;
			dist.CopyTo(RawData, index);
			index += dist.Length;
			state.CopyTo(RawData, index);
			index += state.Length;
			country.CopyTo(RawData, index);
			index += country.Length;
			// The string area begins at offset 48, matching where the packet constructor starts
			// reading.
			ident.CopyTo(RawData, index);
			index += ident.Length;
			RawData[index] = 0x00;
			index++;
			comment.CopyTo(RawData, index);
			index += comment.Length;
			RawData[index] = 0x00;
			index++;
			facility.CopyTo(RawData, index);
			index += facility.Length;
			RawData[index] = 0x00;
			index++;
			city.CopyTo(RawData, index);
			index += city.Length;
			RawData[index] = 0x00;
			index++;
			addr.CopyTo(RawData, index);
			index += addr.Length;
			RawData[index] = 0x00;
			index++;
			cross_road.CopyTo(RawData, index);
			index += cross_road.Length;
			// After this terminator, index equals RawData.Length, so the computed size is filled
			// exactly.
			RawData[index] = 0x00;
			index++;
		}
	}
}
