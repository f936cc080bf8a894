using System;

namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// Acts as a container for variables that may
	/// or may not be read in from the GPS device.
	/// </summary>
	public class ExtendedFixData
	{
		public int NumSatellitesInView = 0;
	
		/// <summary>
		/// A value of -1 means the device did not report it; NumSatellitesInView uses 0 instead.
		/// </summary>
		public double EstimatedPositionError = -1;
		public double EstimatedHorizontalError = -1;
		public double EstimatedVerticalError = -1;
		public double HDOP = -1;
		public double PDOP = -1;
		public double VDOP = -1;

		public Angle MagneticVariation = new Angle();

		public Altitude GeoidHeightAboveWGS84 = new Altitude();

		public TimeSpan TimeSinceLastDGPSUpdate = new TimeSpan();
		public int DGPSRefStationID = -1;
		
		public FixModeValue FixMode = FixModeValue.Fix_Invalid;

		/// <summary>
		/// Enumeration of all valid entries for Fix Mode
		/// </summary>
		public enum FixModeValue
		{
			/// <summary>
			/// Invalid
			/// </summary>
			Fix_Unusable,
			/// <summary>
			/// No fix
			/// </summary>
			Fix_Invalid,
			/// <summary>
			/// 2-D fix
			/// </summary>
			Fix_2D,
			/// <summary>
			/// 3-D fix
			/// </summary>
			Fix_3D,
			/// <summary>
			/// 2-D differential fix
			/// </summary>
			Fix_2D_diff,
			/// <summary>
			/// 3-D differential fix
			/// </summary>
			Fix_3D_diff,
			/// <summary>
			/// Estimated mode
			/// </summary>
			Fix_Estimated
		}
	}
}
