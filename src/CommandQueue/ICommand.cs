namespace Torrimex.Navsuite.CommandQueue {
	/// <summary>A command that the command queue runs by calling Execute.</summary>
	public interface ICommand {
		object Execute();
	}
}
