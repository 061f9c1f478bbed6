/*
 * Checks GlobeCalc lengths along both curves, the signs and values of Leg's cross- and along-track
 * distances, and GlobePoint's text on both hemispheres and at a rounding carry.
 */
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.VoyageControl;
using Xunit;

namespace Torrimex.Navsuite.Tests {
	public class GeoTests {
		[Theory]
		[InlineData(Curve.Loxodromic, 50, -5, 58, 3, 556.22)]
		[InlineData(Curve.Loxodromic, 60, 0, 60, 1, 30.00)]
		[InlineData(Curve.Exact, 50, -5, 58, 3, 555.92)]
		public void LengthAlongEachCurve(Curve curve, double lat1, double lon1, double lat2, double lon2, double nm) {
			Assert.Equal(nm, GlobeCalc.Instance(curve).Length(new GlobePoint(lat1, lon1), new GlobePoint(lat2, lon2)).InNM, 2);
		}

		[Fact]
		public void LegTrackDistance() {
			DefaultRouteFactory factory = new DefaultRouteFactory(null);
			IPosition w1 = (IPosition)factory.CreateRoutePoint(new GlobePoint(0, 0)), w2 = (IPosition)factory.CreateRoutePoint(new GlobePoint(0, 1));
			Distance xtd, atd;
			// The leg runs east along the equator: -0.1° is 6 NM south, to the right, so xtd is
			// +6, and 0.5° east is 30 NM along.
			new Leg(w1, w2).TrackDistance(new GlobePoint(-0.1, 0.5), out xtd, out atd);
			Assert.Equal(6, xtd.InNM, 6);
			Assert.Equal(30, atd.InNM, 6);
			// North of the line and behind W1, so both distances turn negative.
			new Leg(w1, w2).TrackDistance(new GlobePoint(0.1, -0.5), out xtd, out atd);
			Assert.Equal(-6, xtd.InNM, 6);
			Assert.Equal(-30, atd.InNM, 6);
			// A zero-length leg measures the distance from W1.
			new Leg(w1, w1).TrackDistance(new GlobePoint(0.05, 0), out xtd, out atd);
			Assert.Equal(3, xtd.InNM, 6);
			Assert.Equal(0, atd.InNM);
		}

		[Fact]
		public void PositionTextOnEachHemisphere() {
			// 0.86° is 51.6', 0.21° is 12.6', and negative values take S and W.
			Assert.Equal("33°51.600'S 151°12.600'W", new GlobePoint(-33.86, -151.21).ToString());
			// Minutes that round up to 60 carry into the degrees.
			Assert.Equal("01°00.000'N 000°00.000'E", new GlobePoint(0.99999999, 0).ToString());
		}
	}
}
