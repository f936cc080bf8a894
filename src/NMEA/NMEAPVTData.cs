/*
 * Merges one parsed NMEA sentence into a new PVTData built from the current one and returns it.
 * GGA supplies position, fix quality, dilution and DGPS data. GLL and RMC supply position, with
 * RMC adding speed, course and magnetic variation. GSA switches the fix between 2D and 3D. Because
 * each result is meant to become the next CurrentPVT, the fix-mode rules depend on what earlier
 * sentences set.
 */
using System;
using PelnoTia.GPSToolKit.NMEA.Sentences;

namespace PelnoTia.GPSToolKit.NMEA
{
	/// <summary>
	/// Summary description for NMEAPVTData.
	/// </summary>
	internal class NMEAPVTData
	{
		private NMEASentence m_sentence;

		public NMEAPVTData(NMEASentence sentence)
		{
			m_sentence = sentence;
		}

		public PVTData MergePVTData(PVTData CurrentPVT)
		{
			// Every change goes to this new object, so fields this sentence does not set stay as
			// the copy constructor produced them.
			PVTData tmpPVT = new PVTData(CurrentPVT);

			if (m_sentence.GetType() == typeof(GPGGASentence))
			{
				GPGGASentence gga = (GPGGASentence)m_sentence;

				if (gga.NmeaPosition != null)
				{
					tmpPVT.Position = gga.NmeaPosition.ToPosition();
					// Keeps the date already held and replaces only the time of day, since GGA
					// carries no date; for example, a held day D with a GGA time of 12:34:56 gives
					// D at 12:34:56.
					tmpPVT.LastPositionUpdateTime = new DateTime(tmpPVT.LastPositionUpdateTime.Year, tmpPVT.LastPositionUpdateTime.Month, tmpPVT.LastPositionUpdateTime.Day);
					tmpPVT.LastPositionUpdateTime = tmpPVT.LastPositionUpdateTime.Add(gga.FixDateTime.TimeOfDay);
				}

				// A bad GGA fix always marks the fix unusable. Otherwise GGA may only set a 2D
				// mode, and never downgrades an existing 3D mode, because 3D information comes
				// from GSA; a 3D mode only takes GGA's differential flag.
				if (!gga.FixGood)
					tmpPVT.ExtendedFixData.FixMode = ExtendedFixData.FixModeValue.Fix_Unusable;
				else if (gga.FixMode == ExtendedFixData.FixModeValue.Fix_2D && tmpPVT.ExtendedFixData.FixMode == ExtendedFixData.FixModeValue.Fix_3D_diff)
					tmpPVT.ExtendedFixData.FixMode = ExtendedFixData.FixModeValue.Fix_3D;
				else if (gga.FixMode == ExtendedFixData.FixModeValue.Fix_2D_diff && tmpPVT.ExtendedFixData.FixMode == ExtendedFixData.FixModeValue.Fix_3D)
					tmpPVT.ExtendedFixData.FixMode = ExtendedFixData.FixModeValue.Fix_3D_diff;
				else if  ( (gga.FixMode == ExtendedFixData.FixModeValue.Fix_2D && tmpPVT.ExtendedFixData.FixMode != ExtendedFixData.FixModeValue.Fix_3D)
					|| (gga.FixMode == ExtendedFixData.FixModeValue.Fix_2D_diff && tmpPVT.ExtendedFixData.FixMode != ExtendedFixData.FixModeValue.Fix_3D_diff) )
					tmpPVT.ExtendedFixData.FixMode = gga.FixMode;

				// Geoid height and HDOP are overwritten only when GGA marks them valid, so an
				// earlier value survives an empty field. The satellite count is always
				// overwritten.
				if (gga.GeoidHeightAboveWGS84Valid)
					tmpPVT.ExtendedFixData.GeoidHeightAboveWGS84 = new Altitude(gga.GeoidHeightAboveWGS84);

				if (gga.HDOP_Valid)
					tmpPVT.ExtendedFixData.HDOP = gga.HDOP;

				tmpPVT.ExtendedFixData.NumSatellitesInView = gga.NumSatellites;

				// The station ID and its age are updated together, and only when the station field
				// is valid.
				if (gga.DGPSRefStationValid)
				{
					tmpPVT.ExtendedFixData.DGPSRefStationID = gga.DGPSRefStation;
					tmpPVT.ExtendedFixData.TimeSinceLastDGPSUpdate = gga.TimeSinceLastDGPSUpdate;
				}
			}

			// This is not chained to the GGA test with else, but the exact-type comparisons let at
			// most one sentence branch run per call.
			if (m_sentence.GetType() == typeof(GPGLLSentence))
			{
				GPGLLSentence gll = (GPGLLSentence)m_sentence;

				if (gll.NmeaPosition != null)
				{
					tmpPVT.Position = gll.NmeaPosition.ToPosition();

					// GLL has no altitude, so the previous altitude is copied onto the new
					// position when one exists.
					if (CurrentPVT != null && CurrentPVT.Position != null && CurrentPVT.Position.Altitude != null)
						tmpPVT.Position.Altitude = CurrentPVT.Position.Altitude;

					tmpPVT.LastPositionUpdateTime = new DateTime(tmpPVT.LastPositionUpdateTime.Year, tmpPVT.LastPositionUpdateTime.Month, tmpPVT.LastPositionUpdateTime.Day);
					tmpPVT.LastPositionUpdateTime = tmpPVT.LastPositionUpdateTime.Add(gll.FixDateTime.TimeOfDay);
				}
			}
			else if (m_sentence.GetType() == typeof(GPRMCSentence))
 			{
				GPRMCSentence rmc = (GPRMCSentence)m_sentence;
				
				// NOTE: if one or more of these components is not valid, then the entire sentence should be invalid, so we don't have
				// check for validity of individual data items.

				if (rmc.NmeaPosition != null)
				{
					tmpPVT.Position = rmc.NmeaPosition.ToPosition();

					if (CurrentPVT != null && CurrentPVT.Position != null && CurrentPVT.Position.Altitude != null)
						tmpPVT.Position.Altitude = CurrentPVT.Position.Altitude;

					// RMC carries both date and time, so the whole timestamp is replaced rather
					// than only the time of day.
					tmpPVT.LastPositionUpdateTime = rmc.FixDateTime;
				}

				if (rmc.Speed != null)
					tmpPVT.Speed = rmc.Speed;

				if (rmc.TrueCourse != null)
					tmpPVT.TrueCourse = rmc.TrueCourse;

				// RMC can only mark the fix unusable; a good RMC leaves the fix mode unchanged.
				if (!rmc.FixGood)
					tmpPVT.ExtendedFixData.FixMode = ExtendedFixData.FixModeValue.Fix_Unusable;
  
				if (rmc.MagVariation != null)
					tmpPVT.ExtendedFixData.MagneticVariation = rmc.MagVariation;
			}

			if (m_sentence.GetType() == typeof(GPGSASentence))
			{
				GPGSASentence gsa = (GPGSASentence)m_sentence;

				// GSA switches only the dimension and keeps the differential flag already held:
				// 2D_diff with a 3D GSA becomes 3D_diff, and 3D_diff with a 2D GSA becomes
				// 2D_diff. Unusable and the other combinations are left unchanged.
				if (tmpPVT.ExtendedFixData.FixMode == ExtendedFixData.FixModeValue.Fix_2D && gsa.FixMode == ExtendedFixData.FixModeValue.Fix_3D)
					tmpPVT.ExtendedFixData.FixMode = ExtendedFixData.FixModeValue.Fix_3D;
				else if (tmpPVT.ExtendedFixData.FixMode == ExtendedFixData.FixModeValue.Fix_2D_diff && gsa.FixMode == ExtendedFixData.FixModeValue.Fix_3D)
					tmpPVT.ExtendedFixData.FixMode = ExtendedFixData.FixModeValue.Fix_3D_diff;
				else if (tmpPVT.ExtendedFixData.FixMode == ExtendedFixData.FixModeValue.Fix_3D && gsa.FixMode == ExtendedFixData.FixModeValue.Fix_2D)
					tmpPVT.ExtendedFixData.FixMode = ExtendedFixData.FixModeValue.Fix_2D;
				else if (tmpPVT.ExtendedFixData.FixMode == ExtendedFixData.FixModeValue.Fix_3D_diff && gsa.FixMode == ExtendedFixData.FixModeValue.Fix_2D)
					tmpPVT.ExtendedFixData.FixMode = ExtendedFixData.FixModeValue.Fix_2D_diff;

				// PDOP and VDOP are copied unconditionally, while HDOP is copied only when it is
				// marked valid.
				tmpPVT.ExtendedFixData.PDOP = gsa.PDOP;

				if (gsa.HDOP_Valid)
					tmpPVT.ExtendedFixData.HDOP = gsa.HDOP;

				tmpPVT.ExtendedFixData.VDOP = gsa.VDOP;
			}

			return tmpPVT;
		}
	}
}
