// Starts the app on the stand-in Android host and reads standard input, one line at a time:
// page lines ({...}) call the app's bridge, other lines play the device (see README). The main
// thread runs the app's looper; at the end of input the runner waits for delayed work (such as a
// BLE scan's duration) and stops, or stops at once when the app quits.
using Android.OS;
using AndroidHost;

var device = new AndroidDevice();
var inputEnded = false;
try
{
    device.Start();
    new Thread(() =>
    {
        string? line;
        while ((line = Console.ReadLine()) != null)
        {
            var input = line;
            Looper.MainLooper.Post(() =>
            {
                if (!device.Activity.IsFinishing) device.Act(input);
            });
        }
        Looper.MainLooper.Post(() => inputEnded = true);
    }) { IsBackground = true }.Start();
    Looper.MainLooper.Run(() => device.Activity.IsFinishing || (inputEnded && !Looper.MainLooper.HasDelayedWork));
}
catch (Exception ex)
{
    Console.WriteLine($"app crashed: {ex}");
    return 1;
}
return 0;
