/*
 * Shares the bundle keys for the account and the manager flag, so each sign-up screen writes and
 * reads these extras under the same strings.
 */
using QuareDor.Controllers.Shared;
using MelveDor.Client.v1.Model;

namespace QuareDor.Controllers.Shared.Start.Register
{
    public class _BaseRegisterController : _SharedBaseController
    {
         public static string BUNDLEKEY_ACCOUNT = "QuareDor.Controllers.Shared.Start.Register._BaseRegisterController.Account";

        public static string BUNDLEKEY_CREATINGMANAGER = "QuareDor.Controllers.Shared.Start.Register._BaseRegisterController.AccountTypeManager";
    }
}
