// Plain stand-in of the Facebook SDK for Unity (Facebook.Unity): FB.Init only records that the SDK was started; nothing is sent.
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
            UnityEngine.Debug.Log("FB | initialized");
        }
    }
}
