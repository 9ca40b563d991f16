/*
 * Links an installable to the When phase in which it is installed, along with a name and a
 * download flag. Equality and hashing use only When and Installable; Name and IsDownload never
 * affect them.
 */
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Model.Product
{
	public class Dependency : IDependency
	{
		public Dependency(IInstallable installable, When whenToInstall, string name, bool isDownload = false)
		{
			Installable = installable;
			When = whenToInstall;
			Name = name;
			IsDownload = isDownload;
		}

		public When When { get; }
		public IInstallable Installable { get; }
		public string Name { get; }
		public bool IsDownload { get; }

		public override bool Equals(object obj)
		{
			return obj is Dependency && Equals(obj as Dependency);
		}

		public override int GetHashCode()
		{
			// For example, When value 2 gives 794 XOR the installable's hash, and a null
			// Installable adds 0.
			return ((int) When * 397) ^ (Installable?.GetHashCode() ?? 0);
		}

		protected bool Equals(Dependency other)
		{
			return When.Equals(other.When) && Installable.Equals(other.Installable);
		}
	}
}
