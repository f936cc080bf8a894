namespace PelnoTia.GPSToolKit
{
	using System; 

	public class PositionUpdateEventArgs : EventArgs
	{
		/// <summary>
		/// The timestamp that corresponds to the last position update
		/// </summary>
		public readonly DateTime LastPositionUpdateTime;
		
		/// <summary>
		/// reports the latest position (where the GPS unit thinks it is)
		/// </summary>
		public readonly Position Position;

		/// <summary>
		/// Current speed over ground
		/// </summary>
		public readonly Speed Speed; 

		/// <summary>
		/// True direction in which the GPS device is moving 
		/// (clockwise from north)
		/// </summary>
		public readonly Angle TrueCourse; 

		/// <summary>
		/// Copied as is from PVTData, like the other fields.
		/// </summary>
		public readonly ExtendedFixData ExtendedFixData;


		/// <summary>
		/// Constructor for the PositionUpdateEventArgs object
		/// </summary> 
		internal PositionUpdateEventArgs(
			DateTime LastPositionUpdateTime,
			Position Position, 
			Speed Speed, 
			Angle TrueCourse,
			ExtendedFixData ExtendedFixData)
		{
			this.LastPositionUpdateTime = LastPositionUpdateTime; 
			this.Position = Position; 
			this.Speed = Speed; 
			this.TrueCourse = TrueCourse; 
			this.ExtendedFixData = ExtendedFixData; 
		}

		/// <summary>
		/// Takes a snapshot of the PVT values as they are at the moment the event is raised.
		/// </summary>
		internal PositionUpdateEventArgs(PVTData p)
		{
			this.LastPositionUpdateTime = p.LastPositionUpdateTime;
			this.Position = p.Position; 
			this.Speed = p.Speed; 
			this.TrueCourse = p.TrueCourse;
			this.ExtendedFixData = p.ExtendedFixData; 
		}
	}
}
