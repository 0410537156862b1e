// Stands in for the AWS SDK for Unity (Amazon, Amazon.Runtime): the region, HTTP client setting and initializer App.cs names.
namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint { SystemName = "us-east-1" };
        public string SystemName { get; private set; }
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWWW, UnityWebRequest }

        public static HttpClientOption HttpClient;
    }

    // The scene's SDK initializer, kept across scene loads.
    public class UnityInitializer : UnityEngine.MonoBehaviour
    {
        void Awake() => DontDestroyOnLoad(gameObject);
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }
}
