namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// Represents a satellite used in GPS positioning or for display as available.
	/// </summary>
	public class Satellite
	{
		/// <summary>
		/// The PRN (satellite number) for this satellite.
		/// </summary>
		public short PRN;

		/// <summary>
		/// The estimated or actual elevation of the satellite above the horizon.
		/// </summary>
		public Angle Elevation;

		/// <summary>
		/// The estimated or actual azimuth of the satellite from true north.
		/// </summary>
		public Angle Azimuth;

		/// <summary>
		/// The signal-to-noise rating for the satellite signal.
		/// </summary>
		public short SNR = GPSToolKit.DATA_NOT_VALID;

		/// <summary>
		/// Indicates whether a satellite was actually used in the GPS fix.
		/// </summary>
		public bool UsedInFix;
      
      
		/// <summary>
		/// Creates a new instance of a satellllite.
		/// </summary>
		/// <param name="PRN">The PRN (satellite number) for this satellite.</param>
		public Satellite(short PRN)
		{
			// Elevation and azimuth start as empty angles, and SNR keeps its initial value marking
			// it not valid.
			this.PRN = PRN;		
			Elevation = new Angle();      
			Azimuth = new Angle();      

		}
      
      
		/// <summary>
		/// Creates a new instance of a satellllite.
		/// </summary>
		/// <param name="PRN">The PRN (satellite number) for this satellite.</param>
		/// <param name="UsedInFix">Indicates whether this satellite was used in the GPS signal fix.</param>
		public Satellite(short PRN, bool UsedInFix)
		{
			this.PRN = PRN;		
			Elevation = new Angle();      
			Azimuth = new Angle();      

			// This sets only the fix flag. Elevation, azimuth and SNR stay unset.
			this.UsedInFix = UsedInFix;
		}
      
      
		/// <summary>
		/// Creates a new instance of a satellllite.
		/// </summary>
		/// <param name="PRN">The PRN (satellite number) for this satellite.</param>
		/// <param name="Elevation">The elevation, in degrees, of the satellite above the horizon.</param>
		/// <param name="Azimuth">The azimuth, in degrees, of the satellite from true north.</param>
		/// <param name="SNR">The signal/noise ratio (strength) of the satellite.</param>
		public Satellite(short PRN, short Elevation, short Azimuth, short SNR)
		{
			this.PRN = PRN;		
			// The short degree values are wrapped in new Angle instances.
			this.Elevation = new Angle(Elevation);      
			this.Azimuth = new Angle(Azimuth);      
			this.SNR = SNR;      
		}
      
      
		/// <summary>
		/// Creates a new instance of a satellllite.
		/// </summary>
		/// <param name="PRN">The PRN (satellite number) for this satellite.</param>
		/// <param name="Elevation">The elevation, above the horizon.</param>
		/// <param name="Azimuth">The azimuth, from true north.</param>
		/// <param name="SNR">The signal/noise ratio (strength) of the satellite.</param>
		public Satellite(short PRN, Angle Elevation, Angle Azimuth, short SNR)
		{
			this.PRN = PRN;		
			// The given Angle objects are stored as references, so later changes to them show
			// through.
			this.Elevation = Elevation;      
			this.Azimuth = Azimuth;      
			this.SNR = SNR;      
		}

	}
}
