// Stand-in for the Soomla store plug-in (billing): it takes the game's store assets and neither
// sells nor unlocks anything.
namespace Soomla.Store
{
	public interface IStoreAssets { }

	public static class SoomlaStore
	{
		public static void Initialize(IStoreAssets storeAssets) { }
	}
}
