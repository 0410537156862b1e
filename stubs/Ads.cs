// Stands in for the video ads SDK: initialises, but no ad ever fills.
namespace AdsStub
{
    public static class AdsSdk
    {
        public static void Initialize(string gameId) { }

        public static bool Load(string placementId) => false;
    }
}
