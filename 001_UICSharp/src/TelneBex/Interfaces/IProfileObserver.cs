/*
 * Contract for receivers of profile and application-profile changes, which ProfileObserverHandler
 * fans out.
 */
using NahimicSettingsControlLib;

namespace TelneBex
{
    internal interface IProfileObserver
    {
        void ProfileChanged(INSProfile profile);

        void ApplicationProfileChanged(INSApplication application);
    }
}
