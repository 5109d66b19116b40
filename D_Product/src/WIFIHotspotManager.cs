/*
 * Turns the Windows mobile hotspot on and off and reads its settings. Each call builds a tethering
 * manager from the current internet connection profile, so no state is shared between calls. Open
 * and Close start the tethering operation and return at once. The result arrives later through a
 * Completed handler, which reduces it to true or false and passes it to the caller's callback.
 * Refresh works synchronously and returns the SSID, the passphrase and whether the hotspot is on.
 */
using System;
using System.Windows;
using Windows.Foundation;
using Windows.Networking.Connectivity;
using Windows.Networking.NetworkOperators;
using Lorrenia.Helpers;

namespace D_Product
{
    static class WIFIHotspotManager
    {
        /// <summary>
        /// Reports false at once when there is no internet connection profile to share.
        /// </summary>
        public static void Open(Action<bool> setResult)
        {
            var connectionProfile = NetworkInformation.GetInternetConnectionProfile();
            if (connectionProfile == null) { setResult(false); return; }
            var networkOperatorTetheringManager = NetworkOperatorTetheringManager
                .CreateFromConnectionProfile(connectionProfile);

            // Each operation's handler carries its own callback, so a start and a stop that
            // overlap each report to their own caller.
            var operation = networkOperatorTetheringManager.StartTetheringAsync();
            // Completed fires once the operation ends, whether it succeeded, failed or was
            // cancelled. The lambda passes setResult through because the handler is static.
            operation.Completed += (asyncInfo, asyncStatus) => StartTethering_Completed(asyncInfo, asyncStatus, setResult);
        }


        private static void StartTethering_Completed(IAsyncOperation<NetworkOperatorTetheringOperationResult> asyncInfo, AsyncStatus asyncStatus, Action<bool> setResult)
        {
            bool result;
            try
            {
                // GetResults throws when the operation failed or was cancelled. A finished
                // operation whose status is anything other than Success also gives false.
                result = asyncInfo.GetResults().Status == TetheringOperationStatus.Success;
            }
            catch (Exception e)
            {
                // The innermost exception is shown to the user, and the caller still receives
                // false.
                HException.ShowInnestException(e, HAssembly.Title, MessageBoxImage.Exclamation);
                result = false;
            }

            setResult(result);
        }

        /// <summary>
        /// Reports false at once when there is no internet connection profile to share.
        /// </summary>
        public static void Close(Action<bool> setResult)
        {
            var connectionProfile = NetworkInformation.GetInternetConnectionProfile();
            if (connectionProfile == null) { setResult(false); return; }
            var networkOperatorTetheringManager = NetworkOperatorTetheringManager
                .CreateFromConnectionProfile(connectionProfile);

            var operation = networkOperatorTetheringManager.StopTetheringAsync();
            operation.Completed += (asyncInfo, asyncStatus) => StopTethering_Completed(asyncInfo, asyncStatus, setResult);
        }

        private static void StopTethering_Completed(IAsyncOperation<NetworkOperatorTetheringOperationResult> asyncInfo, AsyncStatus asyncStatus, Action<bool> setResult)
        {
            bool result;
            try
            {
                // Same rule as in StartTethering_Completed: only a Success status counts as
                // stopped.
                result = asyncInfo.GetResults().Status == TetheringOperationStatus.Success;
            }
            catch (Exception e)
            {
                HException.ShowInnestException(e, HAssembly.Title, MessageBoxImage.Exclamation);
                result = false;
            }

            setResult(result);
        }

        public static Tuple<string, string, bool> Refresh()
        {
            var connectionProfile = NetworkInformation.GetInternetConnectionProfile();
            if (connectionProfile == null) return null;

            var networkOperatorTetheringManager = NetworkOperatorTetheringManager
                .CreateFromConnectionProfile(connectionProfile);
            var currentConfig = networkOperatorTetheringManager.GetCurrentAccessPointConfiguration();
            // Only the On state counts, so Off, InTransition and Unknown all give false.
            var state = networkOperatorTetheringManager.TetheringOperationalState == TetheringOperationalState.On;

            // Item1 is the SSID, Item2 the passphrase and Item3 whether tethering is on. Callers
            // must handle null, which is returned when there is no internet profile.
            return Tuple.Create(currentConfig.Ssid, currentConfig.Passphrase, state);
        }
    }
}
