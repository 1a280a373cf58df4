// Stand-in for the listener interfaces of the Appodeal ads plugin: only what the Appodeal stand-in calls
// (the game's AdvertismentScript implements these and more).
namespace AppodealAds.Unity.Common
{
	public interface IBannerAdListener
	{
	}

	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoFinished(int amount, string name);
		void onRewardedVideoClosed();
	}
}
