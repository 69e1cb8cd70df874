// Stand-ins for the native plugins: the native dialog (MobileNativeMessage), the haptics controller
// (iOSHapticController) and the partner-ad SDK (talralixad). No device is here: each keeps what it
// was asked to show or do.
using System.Collections.Generic;

public class MobileNativeMessage
{
    /// <summary>Every dialog shown, as "title: message".</summary>
    public static readonly List<string> shown = new List<string>();
    public MobileNativeMessage(string title, string message) { shown.Add(title + ": " + message); }
}

public class iOSHapticController
{
    public static readonly iOSHapticController instance = new iOSHapticController();
    public int prepared;
    public void PrepareHapticEngine() { prepared++; }
}

public static class talralixad
{
    public static int shown;
    public static void showOtherInsert() { shown++; }
}
