/*
 * The kinds of user-object event that UserObjectEventArgs carries; Created is the only one.
 */
namespace Torrimex.Navsuite.EventMediatorInterface {
	public enum NavObjectEventType { Created }
}
