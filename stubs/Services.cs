// Stand-ins for two outside services: the ad service (AdsController), where a video plays to its end at once,
// and the sharing plug-in (VoxelBusters.NativePlugins), which says what it shares.
using System;

public class AdsController
{
    static AdsController instance;
    public Action onVideoFinished;

    public static AdsController Instance() => instance ??= new AdsController();

    public void TryToShowVideoBanner()
    {
        Console.WriteLine("Ad: a video plays to its end.");
        onVideoFinished?.Invoke();
    }

    public void TryToShowLargeBanner() => Console.WriteLine("Ad: a large banner shows.");
}

namespace VoxelBusters.NativePlugins
{
    public enum eShareOptions { }

    public enum eShareResult { Shared }

    public class NPBinding { public static Sharing Sharing = new Sharing(); }

    public class Sharing
    {
        public void ShareScreenShot(string message, eShareOptions[] excludedOptions, Action<eShareResult> onCompletion)
        {
            Console.WriteLine($"Sharing a screenshot with \"{message}\".");
            onCompletion(eShareResult.Shared);
        }
    }
}
