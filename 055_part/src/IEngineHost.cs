/// <summary>
/// Exposes a MemoryEngine through a read-only Engine property.
/// </summary>
public interface IEngineHost {
	MemoryEngine Engine { get; }
}
