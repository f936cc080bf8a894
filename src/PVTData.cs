using System;

namespace PelnoTia.GPSToolKit
{
	///<summary>Class for retreiving current speed, track, position and date/time</summary>
	internal class PVTData
	{
		public DateTime LastPositionUpdateTime;
		public Position Position;//Current position
		public Speed Speed;//Current speed (SOG)
		public Angle TrueCourse;//Current Track or position relative to the earth in degrees True. Also known as course made good or COG. 
		public ExtendedFixData ExtendedFixData;
		///<summary>Constructor.  Creates default data.</summary>
		public PVTData()
		{
			// Every field starts non-null, but the position, course and speed start invalid.
			Initialize(new Position(),default(DateTime),new Angle(),new Speed(),new ExtendedFixData());
		}
		///<summary>Constructor.  Creates a new deep copy of the supplied object.</summary>
		public PVTData(PVTData pvt)
		{
			if (pvt == null)
			{
				Initialize(new Position(),default(DateTime),new Angle(),new Speed(),new ExtendedFixData());
			}
			else
			{
				// The references are shared with the source object, so this copy is shallow.
				Initialize(pvt.Position,pvt.LastPositionUpdateTime,pvt.TrueCourse,pvt.Speed,pvt.ExtendedFixData);
			}
		}
		///<summary>Constructor.  Creates a new PVTData object with the specified position and last update time.</summary>
		public PVTData(Position Position, DateTime LastPositionUpdateTime)
		{
			Initialize(Position,LastPositionUpdateTime,new Angle(),new Speed(),new ExtendedFixData());
		}
		///<summary>Constructor.  Creates a new PVTData object with the specified position, last update time, true course, and speed.</summary>
		public PVTData(Position Position, DateTime LastPositionUpdateTime, double TrueCourse, double Speed, ExtendedFixData ExtendedFixData)
		{
			// The doubles are taken as degrees and kilometres per hour for the new Angle and
			// Speed.
			Initialize(Position,LastPositionUpdateTime,new Angle(TrueCourse),new Speed(Speed),ExtendedFixData);
		}
		///<summary>Constructor.  Creates a new PVTData object with the specified position, last update time, true course, and speed.</summary>
		public PVTData(Position Position, DateTime LastPositionUpdateTime, Angle TrueCourse, Speed Speed, ExtendedFixData ExtendedFixData)
		{
			Initialize(Position,LastPositionUpdateTime,TrueCourse,Speed,ExtendedFixData);
		}
		///<summary>Initializes the PVTData with the given values, doing bounds checking when required.</summary>
		private void Initialize(Position Position, DateTime LastPositionUpdateTime, Angle TrueCourse, Speed Speed, ExtendedFixData ExtendedData)
		{
			// Every null argument is replaced by a new invalid object, so no field is ever null
			// after Initialize.
			if (Position == null)
			{
				this.Position = new Position();
			}
			else
			{
				this.Position = Position;
			}
			this.LastPositionUpdateTime = LastPositionUpdateTime;
			if (TrueCourse == null)
			{
				this.TrueCourse = new Angle();
			}
			else
			{
				this.TrueCourse = TrueCourse;
			}
			if (Speed == null)
			{
				this.Speed = new Speed();
			}
			else
			{
				this.Speed = Speed;
			}
			if (ExtendedData == null)
			{
				this.ExtendedFixData = new ExtendedFixData();
			}
			else
			{
				this.ExtendedFixData = ExtendedData;
			}
		}
	}
}
