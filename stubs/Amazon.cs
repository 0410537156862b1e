// Stands in for the AWS SDK for Unity (Amazon, Amazon.Runtime): the region, HTTP client setting and initializer App.cs names.
namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint();
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWebRequest }

        public static HttpClientOption HttpClient;
    }

    // The scene's SDK initializer, kept across scene loads.
    public class UnityInitializer : UnityEngine.MonoBehaviour
    {
        void Awake() => DontDestroyOnLoad(gameObject);
    }
}

// Only so that App.cs's using of this namespace resolves.
namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }
}
