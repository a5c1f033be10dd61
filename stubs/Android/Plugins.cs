// Stands in for Plugin.Permissions (every permission is granted, as after the user allows it)
// and Plugin.CurrentActivity.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Location,
        LocationAlways,
        LocationWhenInUse
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new Granted();

        sealed class Granted : IPermissions
        {
            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
                Task.FromResult(PermissionStatus.Granted);

            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                var result = new Dictionary<Permission, PermissionStatus>();
                foreach (var p in permissions)
                    result[p] = PermissionStatus.Granted;
                return Task.FromResult(result);
            }
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new Tracker();

        sealed class Tracker : ICurrentActivity
        {
            public Activity Activity { get; set; }

            /// <summary>
            /// Only stores the activity and ignores the bundle, where the plugin registers for the
            /// application's activity lifecycle callbacks so that Activity follows later
            /// activities.
            /// </summary>
            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }
    }
}
