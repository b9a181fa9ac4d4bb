/*
 * Keeps a process-wide list of geofence add requests and persists it as storedGeofences.json in
 * the app data directory. One instance is created lazily, and its constructor loads the file.
 * Every public method first reloads from disk while isDataValid is false. Each change edits the
 * list in memory, clears the flag and rewrites the whole file, so after a successful save the next
 * call rereads what was just written.
 */
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static LanlaNex.AppWebCrossComm.Geofence;
using System.Text;

namespace ObveDex.GeoFencing
{
    public class GeofenceStorageManager
    {
        //singleton
        private static object locker = new Object();
        /// <summary>
        /// With double-checked locking, the outer null test skips the lock once the instance
        /// exists, and the inner test stops two threads that both saw null from each building one.
        /// </summary>
        static GeofenceStorageManager _Instance;
        public static GeofenceStorageManager Instance { get { if (_Instance == null) { lock (locker) { if (_Instance == null) _Instance = new GeofenceStorageManager(); } } return _Instance; } }


        /// <summary>
        /// LoadStoredFences replaces this whole list, so a list returned earlier by
        /// GetStoredGeofences no longer tracks stored state after a reload.
        /// </summary>
        List<AddRequest> geofences = new List<AddRequest>();
        /// <summary>
        /// True only after a successful file read or a failed save. It is false at start and after
        /// each change, and it stays false while the file is missing, so every call retries the
        /// load.
        /// </summary>
        private bool isDataValid = false;
        GeofenceStorageManager()
        {
            LoadStoredFences();
        }

        public List<AddRequest> GetStoredGeofences()
        {
            if (!isDataValid)
            {
                LoadStoredFences();
            }

            // Returns the live list, not a copy; caller edits change memory but are not written to
            // the file.
            return geofences;
        }

        public List<string> RemoveOldGeofences()
        {
            if (!isDataValid)
            {
                LoadStoredFences();
            }

            var removedIds = new List<string>();
            foreach (var geo in geofences)
            {
                // Only end dates strictly in the past count, compared with local time; a fence
                // ending at 10:00 is kept at exactly 10:00 and removed at 10:01.
                if (geo.endDate < DateTime.Now)
                {
                    removedIds.Add(geo.geofence.guid);
                }
            }

            // Removes the whole batch through one call, so the file is rewritten once rather than
            // once per id.
            RemoveGeofences(removedIds);
            return removedIds;
        }

        public AddRequest? GetStoredData(string guid)
        {
            if (!isDataValid)
            {
                LoadStoredFences();
            }

            // The comparison is ordinal and case-sensitive; it returns null when no stored request
            // has that guid.
            return geofences.Where((a) => a.geofence.guid.Equals(guid)).FirstOrDefault();
        }

        public void AddGeofence(AddRequest request)
        {
            if (!isDataValid)
            {
                LoadStoredFences();
            }

            // A request whose guid is already stored is ignored: the existing entry stays and
            // nothing is saved.
            if (!geofences.Select((a) => a.geofence.guid).Contains(request.geofence.guid))
            {
                geofences.Add(request);
                // Clearing the flag makes the next call reread the file that is written just
                // below.
                isDataValid = false;
                SaveStoredFences();
            }
        }


        public void RemoveGeofence(string guid)
        {
            if (!isDataValid)
            {
                LoadStoredFences();
            }

            var remove = geofences.Where((a) => a.geofence.guid.Equals(guid)).FirstOrDefault();
            if (remove != null)
            {
                geofences.Remove(remove);
                isDataValid = false;
                SaveStoredFences();
            }

        }


        public void RemoveGeofences(List<string> idsToRemove)
        {
            if (!isDataValid)
            {
                LoadStoredFences();
            }

            // Matches are copied with ToList first, so the list is not changed while it is still
            // being enumerated.
            var remove = geofences.Where((a) => idsToRemove.Contains(a.geofence.guid)).ToList();
            if (remove != null)
            {
                foreach (var item in remove)
                {
                    geofences.Remove(item);
                }
                isDataValid = false;
                SaveStoredFences();
            }
        }

        private void SaveStoredFences()
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    using (var sw = new StreamWriter(ms))
                    {
                        using (var jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.WritePropertyName("geofences");
                            jw.WriteStartArray();

                            foreach (var geofence in geofences)
                            {
                                geofence.ToJson(jw);
                            }
                            jw.WriteEndArray();
                            jw.WriteEndObject();
                            jw.Flush();

                            var json = Encoding.UTF8.GetString(ms.ToArray());
                            // Overwrites the file each time; an empty list produces an object with
                            // an empty geofences array.
                            File.WriteAllText(Path.Combine(FileSystem.Current.AppDataDirectory, "storedGeofences.json"), json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // The file was not written, so the list in memory is the one to keep.
                isDataValid = true;
            }
        }

        private void LoadStoredFences()
        {
            try
            {
                var path = Path.Combine(FileSystem.Current.AppDataDirectory, "storedGeofences.json");
                // A missing file leaves both the list and the flag as they are.
                if (File.Exists(path))
                {
                    var json = File.ReadAllText(path);
                    // A parse failure, or any entry that AddRequest rejects, jumps to the catch
                    // and keeps the current list.
                    JObject jsonObject = JObject.Parse(json);

                    var geos = jsonObject.SelectToken("geofences");

                    List<AddRequest> newList = new List<AddRequest>();
                    if (geos != null)
                    {
                        foreach (var geo in geos)
                        {
                            newList.Add(new AddRequest(geo));
                        }
                    }

                    // The list is swapped only after every entry has been built, so a partial read
                    // never replaces the current data.
                    this.geofences = newList;
                    this.isDataValid = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
