/*
 * Records a vessel track in memory. Candidate positions are submitted, filtered, appended and
 * persisted one at a time. Submit sends routine positions through the filter and records other
 * causes directly. Setting LastTrackPoint adds the exact distance from the previous point and
 * calls Add, which trims the list and slides the last leg forward.
 */
using System;
using System.Collections.Generic;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Core.Commands;
using Torrimex.Navsuite.SetupProperties;
using Torrimex.Navsuite.VoyageControl;


namespace Torrimex.Navsuite.RoutesTracks
{
	public sealed class Track : ITrack
	{
		Guid _ID;
		DateTime _Created;
		string _Name;
		bool _Display;
		byte _Color;
		bool _ShowDirection;
		Distance _TotalDistance;
		bool _IsDataLoaded;

		List<ITrackPoint> _Points;
		/// <summary>
		/// Survives when the list is empty, for example after Clear.
		/// </summary>
		int _Count;
		long _DataStart;
		ILeg _Leg;
		GlobePoint _LastVesselPosition;
		ITrackFilter _Filter;

		public Track( GlobePoint vesselPosition, ITrackFilter filter )
		{
			_Points = new List<ITrackPoint>();
			_LastVesselPosition = vesselPosition;
			_Filter = filter;
		}

		public Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public DateTime TimeCreated
		{
			get { return _Created; }
			set { _Created = value; }
		}

		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public ITrackPoint LastTrackPoint
		{
			// Needs at least one held point. The setter adds distance only when a previous point
			// exists, so the first point contributes zero.
			get { return _Points[ _Points.Count - 1 ]; }
			set
			{
				if ( _Points.Count > 0 )
				{
					IGlobeCalc gc = GlobeCalc.Instance( Curve.Exact );
					_TotalDistance += gc.Length( _Points[ _Points.Count - 1 ].Position, value.Position );
				}
				Add( value );
			}
		}

		public bool IsDataLoaded
		{
			get { return _IsDataLoaded; }
			set { _IsDataLoaded = value; }
		}

		public Distance TotalDistance
		{
			get { return _TotalDistance; }
			set { _TotalDistance = value; }
		}

		public ITrackFilter Filter
		{
			get { return _Filter; }
			set { _Filter = value; }
		}

		public long DataOffset
		{
			get { return _DataStart; }
			set { _DataStart = value; }
		}

		public bool Display
		{
			get { return _Display; }
			set { _Display = value; }
		}

		public bool ShowDirection
		{
			get { return _ShowDirection; }
			set { _ShowDirection = value; }
		}

		public byte Color
		{
			get { return _Color; }
			set { _Color = value; }
		}

		// Submit a <b>potential</b> track point coming from HeadingHandler. If the
		// filter finds a significant change in speed, direction, or position, it
		// will accept the point and return it; otherwise, NULL is returned, the
		// point has been ignored.
		public ITrackPoint Submit( GlobePoint pos, Vector vec, TrackPointCause cause )
		{
			// Until data is loaded, every submission is ignored and the last vessel position is
			// not updated.
			if ( !IsDataLoaded )
				return null;

			_LastVesselPosition = pos;

			ITrackPoint tp;
			// A routine position (TC_SHIP) goes through the filter; any other cause always records
			// a point.
			if ( cause == TrackPointCause.TC_SHIP )
			{
				tp = _Filter.Check( this, pos, vec );
				if ( tp == null )
				{
					return null;
				}
			}
			else
				tp = NavSpace.TrackFactory.CreateTrackPoint( cause,
					pos,
					NavSpace.Vessel.DepthBelowWater,
					NavSpace.Vessel.WaterTemperature,
					vec.Speed,
					DateTimeProvider.NSDateTime.Instance.UtcNow );

			// Distance, the point list and the leg are updated before the point is written to
			// storage.
			this.LastTrackPoint = tp;
			TrackStorageHelper.SaveTrackPoint( this, tp );
			return tp;
		}

		public void Add( ITrackPoint tp )
		{
			_Points.Add( tp );
			_Count += 1;

			// Only the newest TracksMaxTrackPoints points stay in memory. The oldest is dropped,
			// but its share of the total distance remains.
			if ( _Points.Count > GlobalProperties.Instance.TracksMaxTrackPoints )
				_Points.RemoveAt( 0 );

			// The first point makes a leg whose two ends are the same point. After that the leg
			// slides: after P1, P2, P3 it runs from P2 to P3.
			if ( _Leg == null )
			{
				_Leg = new Leg( tp, tp );
				return;
			}
			_Leg.W1 = _Leg.W2;
			_Leg.W2 = tp;
		}

		//Get the Track Point by index
		public ITrackPoint Point( int i )
		{
			return _Points[ i ];
		}

		//Get the number of points in the track
		public int Count
		{
			get
			{
				int count = _Points.Count;
				// With no points held, the stored count is reported. Otherwise the list size is
				// reported and also overwrites the stored count.
				if ( count == 0 )
					return _Count;

				_Count = count;
				return count;
			}
			set
			{
				_Count = value;
			}
		}

		public GlobePoint LastVesselPosition
		{
			get { return _LastVesselPosition; }
		}

		public ILeg LastLeg
		{
			get { return _Leg; }
		}

		public void Clear()
		{
			// Only the point list is replaced; the count, distance and last leg keep their values.
			_Points = new List<ITrackPoint>();
		}

		public override string ToString()
		{
			return String.Format( "srvrTrack({0}, {1}, \"{2}\", disp?{3}, col={4} arrow?{5}, data?{6}, {7}, {8}pts",
				_ID.ToString( "D" ), _Created.ToUniversalTime(), _Name, _Display, _Color, _ShowDirection,
				_IsDataLoaded, _TotalDistance, this.Count );
		}
	}
}
