// Stand-in for the Android platform implementations that MAUI's own Essentials assembly (loaded at
// run time by MAUI Controls) lacks on plain net10.0: app info and preferences. MAUI calls them at
// start (VersionTracking.Track through ConfigureEssentials.UseVersionTracking); without them every
// such call throws NotImplementedInReferenceAssemblyException. The app itself compiles against the
// Essentials stand-ins in Essentials.cs, so these reach only MAUI's own calls.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui
{
    static class EssentialsPlatform
    {
        public static void Init()
        {
            var essentials = Assembly.Load("Microsoft.Maui.Essentials");
            Install(essentials, "Microsoft.Maui.ApplicationModel.AppInfo", "SetCurrent", "Microsoft.Maui.ApplicationModel.IAppInfo", AppInfo);
            var preferences = new Dictionary<string, object?>();
            Install(essentials, "Microsoft.Maui.Storage.Preferences", "SetDefault", "Microsoft.Maui.Storage.IPreferences", (method, args) => Preference(preferences, method, args!));
        }

        static object? AppInfo(MethodInfo method, object?[]? args) => method.Name switch
        {
            "get_PackageName" => Android.App.Application.Context.GetType().Namespace?.ToLowerInvariant(),
            "get_Name" => Android.App.Application.Context.GetType().Assembly.GetName().Name,
            "get_VersionString" => VersionTracking.Default.CurrentVersion,
            "get_BuildString" => VersionTracking.Default.CurrentBuild,
            "get_Version" => System.Version.TryParse(VersionTracking.Default.CurrentVersion, out var v) ? v : new System.Version(),
            _ => method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null
        };

        /// <summary>Get(key, default[, sharedName]), Set(key, value[, sharedName]), ContainsKey, Remove, Clear.</summary>
        static object? Preference(Dictionary<string, object?> store, MethodInfo method, object?[] args)
        {
            string Key() => args.Length > 2 || (args.Length == 2 && method.Name is "ContainsKey" or "Remove") ? $"{args[^1]}/{args[0]}" : $"/{args[0]}";
            switch (method.Name)
            {
                case "Get": return store.TryGetValue(Key(), out var value) ? value : args[1];
                case "Set": store[Key()] = args[1]; return null;
                case "ContainsKey": return store.ContainsKey(Key());
                case "Remove": store.Remove(Key()); return null;
                default: store.Clear(); return null;
            }
        }

        static void Install(Assembly essentials, string typeName, string setter, string interfaceName, Func<MethodInfo, object?[]?, object?> answer)
        {
            var proxy = DispatchProxy.Create(essentials.GetType(interfaceName)!, typeof(Implementation));
            ((Implementation)proxy).Answer = answer;
            essentials.GetType(typeName)!.GetMethod(setter, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new[] { proxy });
        }

        public class Implementation : DispatchProxy
        {
            public Func<MethodInfo, object?[]?, object?> Answer { get; set; } = null!;

            protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => Answer(targetMethod!, args);
        }
    }
}
