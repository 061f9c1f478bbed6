/*
 * Records one track sample: its position, its cause, its time, and the vessel's depth, water
 * temperature and speed at that moment. Only Cause and Position can change after construction.
 */
using System;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UnitConversion;

namespace Torrimex.Navsuite.RoutesTracks {
	[Serializable]
	public sealed class TrackPoint : ITrackPoint, IPosition {
		public TrackPoint(TrackPointCause cause, GlobePoint pos, Depth depth, 
			Temperature waterTemp, Speed speed, DateTime timeCreated) {
			
			// The time is stored exactly as passed, with no UTC conversion; the filters here pass
			// the current UTC time.
			_TimeCreated = timeCreated;
			_Cause = cause;
			_Pos = pos;
			_Depth = depth;
			_WaterTemperature = waterTemp;
			_Speed = speed;
		}

		public DateTime TimeCreated { get { return _TimeCreated; } }
		public TrackPointCause Cause { 
			get { return _Cause; }
			set { _Cause = value; }
		}
		public GlobePoint Position { 
			get { return _Pos; }
			set { _Pos = value; }
		}
		public Depth Depth { get { return _Depth; } }
		public Temperature WaterTemperature { get { return _WaterTemperature; } }
		public Speed Speed { get { return _Speed; } }

		/// <summary>
		/// Formats depth in meters, temperature in Celsius and speed in knots through the nautical
		/// format provider.
		/// </summary>
		public override string ToString() {
			NauticalFormatProvider nfp = NauticalFormatProvider.Instance;
			return string.Format(nfp, 
				"TP ({0} {1} {2:ns.Depth.+u[0.0]} {3:ns.Temperature.+u[0]} {4:ns.Speed.+u[0.0]})",
				_Pos.ToString(), _Cause.ToString(), 
				_Depth.InMeters, _WaterTemperature.InCelsius, _Speed.InKnots);
		}

		#region TrackPoint fields
		private DateTime _TimeCreated;
		private TrackPointCause _Cause;
		private GlobePoint _Pos;
		private Depth _Depth;
		private Temperature _WaterTemperature;
		private Speed _Speed;
		#endregion
	}
}
