using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.UserObjects {
	[Flags]
	public enum UserObjectFlags { MOB = 1, CreatedFromRoute = 2 }

	/// <summary>A waypoint on the chart.</summary>
	public class UserObject : IWayPoint {
		public UserObject(Guid id) {
			ID = id;
		}

		public Guid ID { get; private set; }
		public DateTime TimeCreated { get; set; }
		public GlobePoint Position { get; set; }
		public string Name { get; set; }
		public int ColorID { get; set; }
		public int ImageID { get; set; }
		public UserObjectFlags Flags { get; set; }
	}

	/// <summary>The pieces of the library file's records.</summary>
	public static class UserObjectBuilder {
		/// <summary>XOR of the characters' low bytes, 0-255.</summary>
		public static int CheckSum(string s, int start, int length) {
			int cs = 0;
			for (int i = start; i < start + length; i++)
				cs ^= s[i] & 0xFF;
			return cs;
		}

		/// <summary>DDMM.mmmm|N for a latitude, DDDMM.mmmm|E for a longitude.</summary>
		public static string LatLon(double deg, bool lat) {
			long tenThousandths = (long)Math.Round(Math.Abs(deg) * 600000);
			CultureInfo ci = CultureInfo.InvariantCulture;
			return (tenThousandths / 600000).ToString(lat ? "00" : "000", ci)
				+ (tenThousandths % 600000 / 10000.0).ToString("00.0000", ci)
				+ "|" + (lat ? (deg < 0 ? 'S' : 'N') : (deg < 0 ? 'W' : 'E'));
		}

		/// <summary>The position from the groups latd, latm, ns, lond, lonm and ew.</summary>
		public static GlobePoint ParsePosition(GroupCollection g) {
			CultureInfo ci = CultureInfo.InvariantCulture;
			double lat = int.Parse(g["latd"].Value, ci) + double.Parse(g["latm"].Value, ci) / 60;
			double lon = int.Parse(g["lond"].Value, ci) + double.Parse(g["lonm"].Value, ci) / 60;
			return new GlobePoint(g["ns"].Value.ToUpper() == "S" ? -lat : lat, g["ew"].Value.ToUpper() == "W" ? -lon : lon);
		}
	}
}
