using ZalriLio.Legacy.Serialization;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
	// This interface is used to allow the Visual Studio-specific keyboard bindings to answer this question,
	// while not taking a build dependency on the ZalriLio.SQLPrompt.VisualStudio assembly.
	public interface IKeyboardBindingOverrides : IZalriLioSerializable
	{
		/// <summary>
		/// Returns false when there is no override, and the bindings are then unset.
		/// </summary>
		bool TryGetBindingOverrides(string commandName, out string[] bindings);
	}
}
