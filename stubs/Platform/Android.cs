// Stand-in for the Android framework classes that the app calls (Android.App, Android.Content,
// Android.OS, Android.Net, Android.Webkit, Android.Graphics, Android.Runtime) and the Java
// interop base types (Java.Lang.Object, Java.Interop.Export). Called members only. The device's
// permission state lives on Context; intents and web view actions are written to DeviceLog.
using System.Reflection;
using Android.OS;

namespace Java.Lang
{
    public class Object { }
}

namespace Java.Interop
{
    /// <summary>Names the method under which a JavaScript interface exposes a .NET method.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) => Name = name;
        public string Name { get; }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { }
        public bool IsApplication { get; set; }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant { }
}

namespace Android
{
    public static class Resource
    {
        public static class Drawable
        {
            public const int IcDialogInfo = 17301659;
        }
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object { }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string _text;
        Uri(string text) => _text = text;
        public static Uri Parse(string text) => new(text);
        public override string ToString() => _text;
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content
{
    using Android.Content.PM;

    public class Context : Java.Lang.Object
    {
        static readonly HashSet<string> GrantedPermissions = new();

        /// <summary>Host: the user grants or denies a runtime permission in the settings.</summary>
        public static void SetPermission(string permission, bool granted)
        {
            lock (GrantedPermissions)
            {
                if (granted) GrantedPermissions.Add(permission);
                else GrantedPermissions.Remove(permission);
            }
        }

        public Permission CheckSelfPermission(string permission) => IsGranted(permission) ? Permission.Granted : Permission.Denied;

        public static bool IsGranted(string permission)
        {
            lock (GrantedPermissions) return GrantedPermissions.Contains(permission);
        }

        /// <summary>Delivers an intent to the broadcast receiver class that it names.</summary>
        public void SendBroadcast(Intent intent)
        {
            // Delivery here is synchronous and reaches only the receiver class the intent names;
            // Android delivers broadcasts asynchronously.
            if (intent.Component is Type receiver)
                ((BroadcastReceiver)Activator.CreateInstance(receiver)!).OnReceive(this, intent);
        }
    }

    public class Intent
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Android.Net.Uri? data = null)
        {
            Action = action;
            Data = data;
        }

        public Intent(Context context, Type component) => Component = component;

        public string? Action { get; }
        public Android.Net.Uri? Data { get; }
        public string? DataString => Data?.ToString();
        public Type? Component { get; }
        public Dictionary<string, object?> Extras { get; } = new();

        public Intent PutExtra(string name, string? value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, long value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }

        public override string ToString() =>
            string.Join(" ", new[] { Action, DataString }.Where(s => s != null)
                .Concat(Extras.Select(e => $"{e.Key}={(e.Value is string[] a ? string.Join(",", a) : e.Value)}")));
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context? context, Intent? intent);
    }
}

namespace Android.OS
{
    public class Bundle
    {
        public Dictionary<string, string?> Values { get; } = new();
        public void PutString(string key, string? value) => Values[key] = value;
        public override string ToString() => string.Join(" ", Values.Select(v => $"{v.Key}={v.Value}"));
    }
}

namespace Android.App
{
    using Android.Content;

    public class Application : Context
    {
        public static Context Context { get; protected set; } = new();

        public virtual void OnCreate() => Context = this;
    }

    public class Activity : Context
    {
        public Intent? Intent { get; set; }
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle? savedInstanceState) { }

        /// <summary>
        /// This stub replaces Intent; Android's onNewIntent leaves getIntent returning the original
        /// until setIntent is called.
        /// </summary>
        protected virtual void OnNewIntent(Intent? intent) => Intent = intent;

        /// <summary>Host: the system starts the activity.</summary>
        public void Create(Bundle? savedInstanceState = null) => OnCreate(savedInstanceState);

        /// <summary>Host: the activity is brought back with a new intent (an app link).</summary>
        public void NewIntent(Intent intent) => OnNewIntent(intent);

        /// <summary>
        /// Only logs the intent, while Android starts the matching activity or throws when none
        /// handles it.
        /// </summary>
        public void StartActivity(Intent intent) => DeviceLog.Write($"intent {intent}");

        /// <summary>
        /// Only logs; Android shows a dialog and answers through onRequestPermissionsResult, which
        /// never happens here.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            DeviceLog.Write($"request permission {string.Join(" ", permissions)}");

        public void Finish()
        {
            IsFinishing = true;
            DeviceLog.Write("activity finished");
        }

        public void FinishAffinity() => Finish();
    }

    public class Notification
    {
        public string Text { get; init; } = "";
    }

    public class PendingIntent
    {
        PendingIntent(Context context, Intent intent) => (Context, Intent) = (context, intent);
        public Context Context { get; }
        public Intent Intent { get; }

        /// <summary>
        /// Request code and flags are ignored and each call gives a new object, unlike Android,
        /// which matches PendingIntents by request code and intent.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new(context, intent);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        Mutable = 33554432
    }
}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute { }

    public interface IValueCallback { }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView? view, string? url, Android.Graphics.Bitmap? favicon) { }
    }

    /// <summary>
    /// Keeps the history and the registered JavaScript interfaces; the host runner plays the page
    /// through CallJavascriptInterface.
    /// </summary>
    public class WebView : Java.Lang.Object
    {
        readonly List<string> _history = new();
        readonly Dictionary<string, Java.Lang.Object> _interfaces = new();
        WebViewClient _client = new();

        public WebView(Android.Content.Context? context) { }

        public WebSettings Settings { get; } = new();
        public string? Url => _history.LastOrDefault();

        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => _interfaces[name] = obj;

        public void SetWebViewClient(WebViewClient client) => _client = client;

        public void LoadUrl(string url)
        {
            _history.Add(url);
            DeviceLog.Write($"load {url}");
            _client.OnPageStarted(this, url, null);
        }

        public bool CanGoBack() => _history.Count > 1;

        public void GoBack()
        {
            if (!CanGoBack()) return;
            _history.RemoveAt(_history.Count - 1);
            DeviceLog.Write($"back to {Url}");
            _client.OnPageStarted(this, Url, null);
        }

        /// <summary>
        /// The script is only logged; unlike Android, it never runs in a page.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback? resultCallback)
        {
            if (Settings.JavaScriptEnabled) DeviceLog.Write($"page <= {script}");
        }

        /// <summary>
        /// The page's script calls an exported method of a registered interface (JavaScript
        /// enabled only); false when nothing answers to that name.
        /// </summary>
        public bool CallJavascriptInterface(string exportedName, string argument)
        {
            if (!Settings.JavaScriptEnabled) return false;
            foreach (var target in _interfaces.Values)
            {
                var method = target.GetType().GetMethods().FirstOrDefault(m =>
                    m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == exportedName);
                if (method == null) continue;
                // Runs on the calling thread; Android runs interface calls on a background thread
                // of the WebView.
                method.Invoke(target, new object[] { argument });
                return true;
            }
            return false;
        }
    }
}
