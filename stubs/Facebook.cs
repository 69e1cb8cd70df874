// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): no Facebook service is reached. Init
// initialises and calls back; ActivateApp counts the activations.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static int activations;

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { activations++; }

        internal static void Reset() { IsInitialized = false; activations = 0; }
    }
}
