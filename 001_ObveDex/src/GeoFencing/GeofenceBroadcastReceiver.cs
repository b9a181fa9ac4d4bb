/*
 * Turns stored geofence requests into Play services geofences and sends their firings to the web
 * page. Register builds a circular fence whose request id is the request's guid. It points the
 * fence's transitions at a broadcast to this same receiver class. OnReceive looks each triggering
 * fence's guid up in GeofenceStorageManager, so a fence fires only if its request is still stored
 * under that guid. Results, local notifications and errors all reach the page through
 * CrossPlatformWebview.Instance.
 */
using Android.Content;
using Android.Gms.Location;
using static LanlaNex.AppWebCrossComm.Geofence;

namespace ObveDex.GeoFencing
{
    /// <summary>
    /// Registers stored fences with Play services geofencing and receives their transitions.
    /// </summary>
    public class GeofenceBroadcastReceiver : BroadcastReceiver
    {
        /// <summary>
        /// A fence reports the transitions its request asks for (notifyOnEntry, notifyOnExit) and
        /// expires at its end date.
        /// </summary>
        public static void Register(AddRequest request)
        {
            var context = Android.App.Application.Context;
            // The two flags are OR-ed into one bitmask; a request asking for neither gives 0.
            var transitions = (request.notifyOnEntry ? Geofence.GeofenceTransitionEnter : 0) | (request.notifyOnExit ? Geofence.GeofenceTransitionExit : 0);
            // Expiration is the milliseconds left until endDate, clamped at 0 when that date has
            // passed; an end two hours ahead gives 7,200,000.
            var fence = new GeofenceBuilder()
                .SetRequestId(request.geofence.guid)
                .SetCircularRegion(request.geofence.lat, request.geofence.lon, request.geofence.radiusInMeters)
                .SetExpirationDuration((long)Math.Max(0, (request.endDate - DateTime.Now).TotalMilliseconds))
                .SetTransitionTypes(transitions)
                .Build();
            // Request code 0 and the same explicit intent make every registration reuse one
            // PendingIntent. Mutable lets Play services add the event data to the intent when it
            // fires.
            var intent = Android.App.PendingIntent.GetBroadcast(context, 0, new Intent(context, typeof(GeofenceBroadcastReceiver)),
                Android.App.PendingIntentFlags.UpdateCurrent | Android.App.PendingIntentFlags.Mutable);
            LocationServices.GetGeofencingClient(context).AddGeofences(new GeofencingRequest.Builder().AddGeofence(fence).Build(), intent);
        }

        private static void Unregister(List<string> guids)
        {
            // With no guids, Play services is not called.
            if (guids.Count > 0)
            {
                LocationServices.GetGeofencingClient(Android.App.Application.Context).RemoveGeofences(guids);
            }
        }

        /// <summary>
        /// Drops expired fences, then sends the page the stored requests of the triggering fences
        /// that are inside their time window, shows their notifications and removes single-use ones.
        /// </summary>
        public override void OnReceive(Context? context, Intent? intent)
        {
            // A null intent or an intent that carries no geofencing event is ignored.
            var geofencingEvent = intent == null ? null : GeofencingEvent.FromIntent(intent);
            if (geofencingEvent == null)
            {
                return;
            }
            if (geofencingEvent.HasError)
            {
                // Errors reach the page with transition 0, the error code and no requests.
                CrossPlatformWebview.Instance.RecievedGeoLocationPop(new TriggerResponse(0, geofencingEvent.ErrorCode, "Geofencing error", null));
                return;
            }

            var storage = GeofenceStorageManager.Instance;
            // Each broadcast first removes expired fences from storage and unregisters their
            // guids.
            Unregister(storage.RemoveOldGeofences());
            // Guids with no stored request give null, which OfType drops, and requests outside
            // their time window are skipped.
            var triggered = geofencingEvent.TriggeringGeofences
                .Select(fence => storage.GetStoredData(fence.RequestId))
                .OfType<AddRequest>()
                .Where(request => request.isInTime)
                .ToList();
            if (triggered.Count == 0)
            {
                return;
            }

            // All matching requests go to the page in one message with the event's transition
            // type.
            CrossPlatformWebview.Instance.RecievedGeoLocationPop(new TriggerResponse(geofencingEvent.GeofenceTransition, null, null, triggered));
            foreach (var request in triggered)
            {
                if (request.notification is LanlaNex.AppWebCrossComm.Notification n)
                {
                    CrossPlatformWebview.Instance.SendLocalNotification(n.id, n.title, n.subtitle, n.description, n.group);
                }
                // A single-use fence is removed from storage and from Play services, so it cannot
                // fire again.
                if (request.isSingleUse)
                {
                    storage.RemoveGeofence(request.geofence.guid);
                    Unregister(new List<string> { request.geofence.guid });
                }
            }
        }
    }
}
