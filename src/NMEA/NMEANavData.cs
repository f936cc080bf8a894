using PelnoTia.GPSToolKit.Collections;
using PelnoTia.GPSToolKit.NMEA.Sentences;

namespace PelnoTia.GPSToolKit.NMEA
{
	/// <summary>
	/// Provides methods for merging NMEA routet (NavData) instances with stored
	/// NavData instances, and for extracting NavData instances from NMEA sentences.
	/// </summary>
	internal class NMEANavData
	{
		//Waypoint position's are stored, as they appear in GPWPL$ sentences 
		private static System.Collections.Hashtable WptPositionCache = new System.Collections.Hashtable();
		//Collects data for building routes
		private static WaypointCollection Waypoints = new WaypointCollection();

		private NMEASentence m_sentence;

		/// <summary>
		/// Contruct an instance
		/// </summary>
		/// <param name="sentence"></param>
		public NMEANavData(NMEASentence sentence)
		{
			m_sentence = sentence;
		}

		/// <summary>
		/// Merges
		/// </summary>
		/// <param name="CurrentNavData">The current NavData instance stored in a Port instance</param>
		/// <returns>Updated NavData instance</returns>
		public NavData MergeNavData(NavData CurrentNavData)
		{
			if (CurrentNavData==null)
			{
				CurrentNavData = new NavData();
			}

			//GPRMB$
			if(m_sentence.GetType()==typeof(GPRMBSentence))
			{
				GPRMBSentence RMB = (GPRMBSentence)m_sentence;

				//Merge in the RMB information
				CurrentNavData.IsValid = RMB.NavGood;

				CurrentNavData.OriginWptName= RMB.OriginWptID;
				CurrentNavData.DestWptName = RMB.DestWptID;
				
				if (RMB.NmeaPosition!=null)
				{
					CurrentNavData.DestWptPosition = RMB.NmeaPosition.ToPosition();
				}

				CurrentNavData.DistanceToDestWpt = RMB.RangeToDest;
				CurrentNavData.CrossTrackError = RMB.CrossTrackError;
				CurrentNavData.TrueBearingToDestWpt = RMB.TrueBearingToDest;
				CurrentNavData.VelocityTowardDestWpt = RMB.DestClosingVelocity;
				CurrentNavData.ArrivedAtDest = RMB.ArrivedAtDest;
			}

			//GPBOD$
			if(m_sentence.GetType()==typeof(GPBODSentence))
			{
				GPBODSentence BOD = (GPBODSentence)m_sentence;
				
				//Merge in the BOD Information
				CurrentNavData.TrueBearingFromOriginToDest = BOD.OrigToDestTrueBearing;
				CurrentNavData.MagBearingFromOriginToDest = BOD.OrigToDestMagBearing;

				CurrentNavData.OriginWptName = BOD.OriginWptID;
				CurrentNavData.DestWptName = BOD.DestWptID;
			}

			//GPRTE$
			if(m_sentence.GetType()==typeof(GPRTESentence))
			{
				GPRTESentence RTE = (GPRTESentence)m_sentence;

				//Add Waypoints from the RTE$ sentence to the
				//rolling list - compare against the current
				//WptPositionCache as we go.
				foreach(string strWptName in RTE.WptNames)
				{
					Waypoint AddWpt = null;
					// A waypoint is given a position only if its WPL sentence arrived before this
					// RTE sentence; otherwise it is created by name alone.
					if(WptPositionCache.ContainsKey(strWptName))
					{
						AddWpt = new Waypoint(strWptName,
							((NMEAPosition)WptPositionCache[strWptName]).ToPosition());
					}
					else
					{
						AddWpt = new Waypoint(strWptName);
					}
					// The waypoints accumulate across several RTE sentences until one is marked
					// last in its set.
					Waypoints.Add(AddWpt);
				}

				//If this is the last sentence in the set,
				//create a new Route from the collected Waypoints,
				//and reset the Waypoint stack
				if(RTE.LastWptInSet)
				{
					CurrentNavData.ActiveRoute = new Route(RTE.RouteName);
					// The route takes the collected list itself, so a new list must be started
					// rather than cleared, or the stored route would be emptied.
					CurrentNavData.ActiveRoute.Waypoints = Waypoints;
					Waypoints = new WaypointCollection();
				}
			}

			//GPWPL$
			if(m_sentence.GetType()==typeof(GPWPLSentence))
			{
				GPWPLSentence WPL = (GPWPLSentence)m_sentence;
				
				//Update the WptPositionCache - add in if
				//this is a new waypoint, otherwise update
				//existing record
				if(WptPositionCache.ContainsKey(WPL.WptName))
				{
					// A WPL for a name already cached replaces its position, and later RTE
					// sentences use the newer one.
					WptPositionCache[WPL.WptName] = WPL.WptPosition;
				}
				else
				{
					WptPositionCache.Add(WPL.WptName, WPL.WptPosition);
				}
			}        
			return CurrentNavData;
            
		}
	}

}
