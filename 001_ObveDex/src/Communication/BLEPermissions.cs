/*
 * Declares a MAUI platform permission that requests the Android Bluetooth scan, connect and
 * advertise permissions together, so a single permission request covers all three.
 */
using Android.Bluetooth;
using AndroidX.Core.App;
using System.Collections.Generic;
using System.Linq;

namespace ObveDex.Communication
{
    public class BLEPermissions : Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
        {
            get
            {
                // Each entry is marked as a runtime permission, so the user must grant it when it
                // is requested.
                var permissions = new List<(string androidPermission, bool isRuntime)>
                {
                  ("android.permission.BLUETOOTH_SCAN", true),
                  ("android.permission.BLUETOOTH_CONNECT", true),
                  ("android.permission.BLUETOOTH_ADVERTISE", true)
                };

                return permissions.ToArray();
            }
        }
    }
}
