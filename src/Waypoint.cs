/*
 * Generic waypoint with name, comment, position, symbol and color as public fields. Every
 * constructor goes through SetWaypoint, which turns a null name or comment into an empty string so
 * those fields are not null after construction; the constructors taking latitude and longitude
 * build the Position themselves.
 */
using System;

namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// GPS waypoint data structure.
	/// </summary>
	public class Waypoint
	{
		/// <summary>
		/// Values run from 0x00 to 0x0F for sixteen colors, with DefaultColor at 0x10 just past
		/// that range.
		/// </summary>
		public enum WaypointColor
		{
			Black = 0x00,
			DarkRed = 0x01,
			DarkGreen = 0x02,
			DarkYellow = 0x03,
			DarkBlue = 0x04,
			DarkMagenta = 0x05,
			DarkCyan = 0x06,
			LightGray = 0x07,
			DarkGray = 0x08,
			Red = 0x09,
			Green = 0x0A,
			Yellow = 0x0B,
			Blue = 0x0C,
			Magenta = 0x0D,
			Cyan = 0x0E,
			White = 0x0F,
			DefaultColor = 0x10
		}


		
		/// <summary>
		/// TranslateToGarminSymbol and TranslateToWaypointSymbol map each of these twelve members
		/// to a device symbol and back.
		/// </summary>
		public enum WaypointSymbol
		{
			Dot,
			House,
			Gas,
			Car,
			Fish,
			Boat,
			Anchor,
			Wreck,
			Exit,
			Skull,
			Flag,
			Camp
		}

   
		public string Name;
		public string Comment;
		public Position Position;
		public WaypointColor Color;
		public WaypointSymbol Symbol;


		/// <summary>
		/// Default waypoint constructor.
		/// </summary>
		public Waypoint()
		{
			// Unlike the other constructors, the default one uses Black rather than DefaultColor.
			SetWaypoint(System.String.Empty, new Position(), WaypointSymbol.Dot, WaypointColor.Black, null);
		}

   
		/// <summary>
		/// Create a new waypoint setting the initialization properties.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="Position"></param>
		/// <param name="Color"></param>
		/// <param name="Comment"></param>
		public Waypoint(string Name, Position Position, WaypointSymbol Symbol, WaypointColor Color, string Comment)
		{
			SetWaypoint(Name, Position, Symbol, Color, Comment);
		}
      

		public Waypoint(string Name)
		{
			SetWaypoint(Name, new Position(), WaypointSymbol.Dot, WaypointColor.DefaultColor, null);
		}


		public Waypoint(string Name, Position Position)
		{
			SetWaypoint(Name, Position, WaypointSymbol.Dot, WaypointColor.DefaultColor, null);
		}

		public Waypoint(string Name, double Latitude, double Longitude)
		{
			// Latitude and Longitude here are doubles, not the Latitude and Longitude classes, and
			// are passed straight to Position.
			Position pos = new Position(Latitude, Longitude);
			SetWaypoint(Name, pos, WaypointSymbol.Dot, WaypointColor.DefaultColor, null);
		}


		public Waypoint(string Name, Position Position, WaypointSymbol Symbol, WaypointColor Color)
		{
			SetWaypoint(Name, Position, Symbol, Color, null);
		}


		public Waypoint(string Name, double Latitude, double Longitude, WaypointSymbol Symbol, WaypointColor Color)
		{
			Position pos = new Position(Latitude, Longitude);
			SetWaypoint(Name, pos, Symbol, Color, null);
		}

		public Waypoint(string Name, double Latitude, double Longitude, WaypointSymbol Symbol, WaypointColor Color, string Comment)
		{
			Position pos = new Position(Latitude, Longitude);
			SetWaypoint(Name, pos, Symbol, Color, Comment);
		}


		private void SetWaypoint(string Name, Position Position, WaypointSymbol Symbol, WaypointColor Color, string Comment)
		{
			if(Name == null)
			{
				Name = String.Empty;
			}
			this.Name = Name;
   
			if(Comment == null)
			{
				Comment = String.Empty;
			}
			this.Comment = Comment;
   
			// Position is stored as given, so it stays null if a caller passes null, unlike Name
			// and Comment.
			this.Position = Position;
			this.Symbol = Symbol;
			this.Color = Color;
		}
	}
}
