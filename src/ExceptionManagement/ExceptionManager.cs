using System;

namespace Torrimex.Toolkit.ExceptionManagement {
	public static class ExceptionManager {
		/// <summary>Writes the exception to standard error.</summary>
		public static void Publish(Exception e) {
			Console.Error.WriteLine(e);
		}
	}
}
