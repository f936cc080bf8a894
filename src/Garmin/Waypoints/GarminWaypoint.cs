/*
 * Holds a device waypoint record as raw bytes and leaves its decoding into a generic Waypoint to
 * each derived format through ToWaypoint. Two protected switches translate symbols between the
 * generic twelve-value set and the device set, for derived formats to use when reading or writing
 * records.
 */
namespace PelnoTia.GPSToolKit.Garmin.Waypoints
{
	/// <summary>
	/// Base class for the device-specific waypoint formats.
	/// </summary>
	internal abstract class GarminWaypoint
	{
		protected const float FLOAT_COMPARISON_TOLERANCE = 1e-20f;
		protected const float UNKNOWN_VALUE = 1e+25f;

		public byte[] RawData;


		public GarminWaypoint()
		{
		}


		/// <summary>
		/// Each derived format decodes its own RawData layout here; the base class parses no bytes
		/// itself.
		/// </summary>
		public abstract Waypoint ToWaypoint();


		/// <summary>
		/// Map a generic waypoint symbol to the device's symbol.
		/// </summary>
		protected GarminSymbol TranslateToGarminSymbol(Waypoint.WaypointSymbol Symbol)
		{
			// Each of the twelve generic symbols has its own case, so going to the device and back
			// returns the same symbol, e.g. Gas becomes sym_fuel and sym_fuel comes back as Gas.
			switch(Symbol)
			{
				case Waypoint.WaypointSymbol.Anchor:
					return GarminSymbol.sym_anchor;
				case Waypoint.WaypointSymbol.Boat:
					return GarminSymbol.sym_boat_ramp;
				case Waypoint.WaypointSymbol.Camp:
					return GarminSymbol.sym_camp;
				case Waypoint.WaypointSymbol.Car:
					return GarminSymbol.sym_car;
				case Waypoint.WaypointSymbol.Dot:
					return GarminSymbol.sym_dot;
				case Waypoint.WaypointSymbol.Exit:
					return GarminSymbol.sym_user_exit;
				case Waypoint.WaypointSymbol.Fish:
					return GarminSymbol.sym_fish;
				case Waypoint.WaypointSymbol.Flag:
					return GarminSymbol.sym_flag;
				case Waypoint.WaypointSymbol.Gas:
					return GarminSymbol.sym_fuel;
				case Waypoint.WaypointSymbol.House:
					return GarminSymbol.sym_house;
				case Waypoint.WaypointSymbol.Skull:
					return GarminSymbol.sym_skull;
				case Waypoint.WaypointSymbol.Wreck:
					return GarminSymbol.sym_wreck;
				// Reached only for a value cast from an integer outside the enum, which falls back
				// to the dot.
				default:
					return GarminSymbol.sym_dot;
			}
		}


		/// <summary>
		/// Map a device symbol to the generic waypoint symbol.
		/// </summary>
		protected Waypoint.WaypointSymbol TranslateToWaypointSymbol(GarminSymbol Symbol)
		{
			switch(Symbol)
			{
				case GarminSymbol.sym_anchor:
					return Waypoint.WaypointSymbol.Anchor;
				case GarminSymbol.sym_boat_ramp:
					return Waypoint.WaypointSymbol.Boat;
				case GarminSymbol.sym_camp:
					return Waypoint.WaypointSymbol.Camp;
				case GarminSymbol.sym_car:
					return Waypoint.WaypointSymbol.Car;
				case GarminSymbol.sym_dot:
					return Waypoint.WaypointSymbol.Dot;
				case GarminSymbol.sym_user_exit:
					return Waypoint.WaypointSymbol.Exit;
				case GarminSymbol.sym_fish:
					return Waypoint.WaypointSymbol.Fish;
				case GarminSymbol.sym_flag:
					return Waypoint.WaypointSymbol.Flag;
				case GarminSymbol.sym_fuel:
					return Waypoint.WaypointSymbol.Gas;
				case GarminSymbol.sym_house:
					return Waypoint.WaypointSymbol.House;
				case GarminSymbol.sym_skull:
					return Waypoint.WaypointSymbol.Skull;
				case GarminSymbol.sym_wreck:
					return Waypoint.WaypointSymbol.Wreck;
				// Any device symbol outside these twelve becomes Dot, so such a waypoint read and
				// written back loses its original symbol.
				default:
					return Waypoint.WaypointSymbol.Dot;
			}
		}
	}
}
