// The namespace of the engine's extension methods (written from the callers): ViewController
// imports it, but none of its calls needs a member of it that the build lacks.
namespace ZalriLio.SQLSourceControl.Engine.Utils.ExtensionMethods
{
}
