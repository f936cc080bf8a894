namespace PelnoTia.GPSToolKit.Garmin.Waypoints
{
	/// <summary>
	/// The Garmin waypoint symbols the waypoint formats map, at their Garmin symbol numbers.
	/// </summary>
	internal enum GarminSymbol : ushort
	{
		sym_anchor		= 0,
		sym_fish		= 7,
		sym_fuel		= 8,
		sym_house		= 10,
		sym_skull		= 14,
		sym_wreck		= 19,
		sym_dot			= 36,
		sym_boat_ramp	= 150,
		sym_camp		= 151,
		sym_car			= 170,
		sym_user_exit	= 177,
		sym_flag		= 178
	}
}
