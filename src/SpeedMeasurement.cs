using System;

namespace PelnoTia.GPSToolKit
{
	/// <summary>Speed and speed conversion methods.
	/// </summary>
	public abstract class SpeedMeasurement
	{
		/// <summary>
		/// Conversions run from the stored KPH value. Example: 100 KPH is about 62.14 MPH and about
		/// 53.996 knots.
		/// </summary>
		private static double KPH_TO_MPH = 0.621371192;
		private static double KPH_TO_KNOTS = 0.539956803;

		private static double KNOTS_TO_KPH   = 1.852;
		private static double METERSPERSEC_TO_KPH = 3.6;
		
		private bool m_IsValid;

		private double m_KPH;

		/// <summary>
		/// Convert knots to KPH.
		/// </summary>
		internal static double KnotsToKPH(double Knots)
		{
			return (Knots * KNOTS_TO_KPH);
		}

		/// <summary>
		/// Example: 10 m/s is 36 KPH.
		/// </summary>
		internal static double MetersPerSecToKPH(double MetersPerSec)
		{
			return (MetersPerSec * METERSPERSEC_TO_KPH);
		}

		/// <summary>
		/// Value of speed in KPH.
		/// </summary>
		public double ValueInKPH
		{
			get
			{
				return (KPH);
			}
		}

		/// <summary>
		/// Value of speed in MPH.
		/// </summary>
		public double ValueInMPH
		{
			get
			{
				return (KPH * KPH_TO_MPH);
			}
		}

		/// <summary>
		/// Value of speed in KNOTS.
		/// </summary>
		public double ValueInKnots
		{
			get 
			{
				return (KPH * KPH_TO_KNOTS);
			}
		}

		/// <summary>
		/// Indicates whether the speed is valid.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return (m_IsValid);
			}
		}

/***************************************** Protected Operations ***********************************/
		protected double KPH
		{
			get
			{
				// Before any value is set, every reading returns the DATA_NOT_VALID sentinel
				// instead of throwing.
				if (!m_IsValid)
					return (GPSToolKit.DATA_NOT_VALID);
				else
					return (m_KPH);
			}

			set
			{
				// Any assignment, including 0, marks the speed as valid.
				m_KPH = value;
				m_IsValid = true;
			}
		}

		protected SpeedMeasurement()
		{
		}
	}
}
