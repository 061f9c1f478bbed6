using System;
using System.Configuration;

namespace Torrimex.Navsuite.Common {
	public static class DateTimeProvider {
		/// <summary>The clock.</summary>
		public class NSDateTime {
			public static readonly NSDateTime Instance = new NSDateTime();

			public DateTime UtcNow { get { return DateTime.UtcNow; } }
			public DateTime Now { get { return DateTime.Now; } }
		}
	}

	public static class AppSettingsHelper {
		/// <summary>Whether the library file's line checksums are checked: true unless the app setting says false.</summary>
		public static bool LibraryChecksum {
			get { return !"false".Equals(ConfigurationManager.AppSettings["LibraryChecksum"], StringComparison.OrdinalIgnoreCase); }
		}
	}

	/// <summary>A name is already held; ID is the object that holds it.</summary>
	public class DuplicateWRTNameException : ApplicationException {
		public DuplicateWRTNameException(Guid id) : base("Name already used by " + id) {
			ID = id;
		}

		public Guid ID { get; private set; }
	}
}
