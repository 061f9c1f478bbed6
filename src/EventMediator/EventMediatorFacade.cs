using System;

namespace Torrimex.Navsuite.EventMediator {
	/// <summary>Hands each published event, in order, to whatever is attached to Published.</summary>
	public static class EventMediatorFacade {
		public static event Action<EventArgs> Published;

		public static void Publish(EventArgs e) {
			Action<EventArgs> published = Published;
			if (published != null)
				published(e);
		}
	}
}
