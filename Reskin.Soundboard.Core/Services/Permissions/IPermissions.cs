using System.Collections.Generic;
using System.Threading.Tasks;
using Reskin.Soundboard.Core.Enums;

namespace Reskin.Soundboard.Core.Services.Permissions
{
    /// <summary>
    /// The platform's runtime permissions; a request returns the status of each permission asked
    /// for.
    /// </summary>
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(Permission[] permissions);
    }
}
