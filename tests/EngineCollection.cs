using Xunit;

namespace Tests
{
	/// <summary>The engine stand-in is one global state: its tests run one after another.</summary>
	[CollectionDefinition("Engine", DisableParallelization = true)]
	public class EngineCollection
	{
	}
}
