/*
 * Tests of track recording and of the track filters. The constructor sets the vessel's depth,
 * water temperature and ground vector, and each recorded point takes those values. Positions are
 * given in minutes of arc, so one minute of latitude is one nautical mile.
 */
using System;
using System.IO;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.VoyageControl;
using Xunit;

namespace Torrimex.Navsuite.Tests {
	public class TrackTests : NavTest {
		static readonly Vector Vec = new Vector(Speed.Knots(5.5));

		public TrackTests() {
			NavSpace.Vessel.DepthBelowWater = Depth.Meters(12.5);
			NavSpace.Vessel.WaterTemperature = Temperature.Celsius(8);
			NavSpace.Vessel.GroundVector = Vec;
		}

		static ITrack NewTrack(string filterID, params object[] args) {
			ITrack track = NavSpace.TrackFactory.CreateTrack(GlobePoint.Zero, new DefaultTrackFilterFactory().CreateTrackFilter(filterID, args));
			// Points are refused while IsDataLoaded is false.
			track.IsDataLoaded = true;
			return track;
		}

		/// <summary>Submits a routine position given in minutes of arc; returns the cause, or null when refused.</summary>
		static TrackPointCause? Submit(ITrack track, double latMin, double lonMin) {
			ITrackPoint tp = track.Submit(new GlobePoint(latMin / 60, lonMin / 60), Vec, TrackPointCause.TC_SHIP);
			return tp == null ? (TrackPointCause?)null : tp.Cause;
		}

		[Fact]
		public void RecordTrackStoresEachPoint() {
			ITrack track = NewTrack("All");
			track.IsDataLoaded = false;
			Assert.Null(Submit(track, 0, 0));
			track.IsDataLoaded = true;
			for (int i = 0; i < 3; i++)
				Assert.Equal(TrackPointCause.TC_SHIP, Submit(track, i, 0));
			Assert.Equal(3, track.Count);
			// Three points one minute of latitude apart span 2 NM.
			Assert.Equal(2, track.TotalDistance.InNM, 6);
			string[] lines = File.ReadAllLines(Path.Combine(Folder, track.ID + ".trk"));
			Assert.Equal(3, lines.Length);
			// Latitude 2 minutes is written as 0002.0000, followed by the cause and the vessel's
			// depth, temperature and speed.
			Assert.EndsWith("|0002.0000|N|00000.0000|E|TC_SHIP|12.5|8|5.5", lines[2]);
		}

		[Fact]
		public void NonZeroCauseIsAlwaysRecorded() {
			ITrack track = NewTrack("XTD", Distance.NM(0.05));
			Submit(track, 0, 0);
			Assert.Null(Submit(track, 0, 0));
			// The repeated position is refused as a routine point but recorded with TC_REALIGN.
			ITrackPoint tp = track.Submit(GlobePoint.Zero, Vec, TrackPointCause.TC_REALIGN);
			Assert.Equal(12.5, tp.Depth.InMeters);
			Assert.Equal(2, track.Count);
		}

		[Fact]
		public void XtdFilterRules() {
			ITrack track = NewTrack("XTD", Distance.NM(0.05));
			Assert.Equal(TrackPointCause.TC_STOPPED, Submit(track, 0, 0));
			// 0.005 minutes is within the 0.05 NM limit; 0.1 minutes is beyond it.
			Assert.Null(Submit(track, 0, 0.005));
			Assert.Equal(TrackPointCause.TC_STOPPED, Submit(track, 0, 0.1));
			// Off the leg to the left, but not underway.
			Assert.Null(Submit(track, 0.2, 0.3));
			NavSpace.Vessel.Voyage.UnderwayRulesForChart.IsUnderway = true;
			Assert.Equal(TrackPointCause.TC_XTD_ERROR, Submit(track, 0.2, 0.4));
			// On the new leg, ahead and then back.
			Assert.Null(Submit(track, 0.3, 0.55));
			Assert.Equal(TrackPointCause.TC_REALIGN, Submit(track, 0.1, 0.25));
			Assert.Equal(TrackPointCause.TC_DISTANCE_ERROR, Submit(track, 0.1, 1.8));
		}

		[Fact]
		public void TrackPointText() {
			TrackPoint tp = new TrackPoint(TrackPointCause.TC_SHIP, new GlobePoint(59 + 12.345 / 60, 10.5),
				Depth.Meters(12.34), Temperature.Celsius(8.2), Speed.Knots(5.6), DateTime.UtcNow);
			// Depth 12.34 is shown as 12.3 and temperature 8.2 as 8.
			Assert.Equal("TP (59°12.345'N 010°30.000'E TC_SHIP 12.3 m 8 °C 5.6 kn)", tp.ToString());
		}
	}
}
