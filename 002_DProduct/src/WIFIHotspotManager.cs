using System;
using System.Windows;
using Windows.Foundation;
using Windows.Networking.Connectivity;
using Windows.Networking.NetworkOperators;
using Lorrenia.Helpers;

namespace D_Product
{
    /// <summary>
    /// Turns sharing of the current internet connection on and off and reads its access point
    /// settings; start and stop report success through a callback.
    /// </summary>
    static class WIFIHotspotManager
    {
        /// <summary>
        /// Holds the callback of the pending start or stop and is cleared once the result has been
        /// delivered.
        /// </summary>
        private static Action<bool> _setResult = null;

        public static void Open(Action<bool> setResult)
        {
            var connectionProfile = NetworkInformation.GetInternetConnectionProfile();
            var networkOperatorTetheringManager = NetworkOperatorTetheringManager
                .CreateFromConnectionProfile(connectionProfile);

            // Stored before the operation starts so the completion handler can reach it.
            _setResult = setResult;
            var operation = networkOperatorTetheringManager.StartTetheringAsync();
            operation.Completed += new AsyncOperationCompletedHandler<NetworkOperatorTetheringOperationResult>(hotstrap);
        }


        /// <summary>
        /// Runs when the start operation completes; a non-success status or a thrown exception
        /// reports false, the exception being shown first.
        /// </summary>
        private static void hotstrap(IAsyncOperation<NetworkOperatorTetheringOperationResult> asyncInfo, AsyncStatus asyncStatus)
        {
            bool result;
            try
            {
                result = asyncInfo.GetResults().Status == TetheringOperationStatus.Success;
            }
            catch (Exception e)
            {
                HException.ShowInnestException(e, HAssembly.Title, MessageBoxImage.Exclamation);
                result = false;
            }

            // The callback may run on a thread other than the UI thread.
            _setResult(result);
            _setResult = null;
        }

        public static void Close(Action<bool> setResult)
        {
            var connectionProfile = NetworkInformation.GetInternetConnectionProfile();
            var networkOperatorTetheringManager = NetworkOperatorTetheringManager
                .CreateFromConnectionProfile(connectionProfile);

            _setResult = setResult;
            var operation = networkOperatorTetheringManager.StopTetheringAsync();
            operation.Completed += new AsyncOperationCompletedHandler<NetworkOperatorTetheringOperationResult>(hotStrapClose);
        }

        private static void hotStrapClose(IAsyncOperation<NetworkOperatorTetheringOperationResult> asyncInfo, AsyncStatus asyncStatus)
        {
            bool result;
            try
            {
                result = asyncInfo.GetResults().Status == TetheringOperationStatus.Success;
            }
            catch (Exception e)
            {
                HException.ShowInnestException(e, HAssembly.Title, MessageBoxImage.Exclamation);
                result = false;
            }

            _setResult(result);
            _setResult = null;
        }

        /// <summary>
        /// Returns the SSID, passphrase and whether tethering is on, or null when there is no
        /// internet connection profile.
        /// </summary>
        public static Tuple<string, string, bool> Refresh()
        {
            var connectionProfile = NetworkInformation.GetInternetConnectionProfile();
            if (connectionProfile == null) return null;

            var networkOperatorTetheringManager = NetworkOperatorTetheringManager
                .CreateFromConnectionProfile(connectionProfile);
            var currentConfig = networkOperatorTetheringManager.GetCurrentAccessPointConfiguration();
            var state = networkOperatorTetheringManager.TetheringOperationalState == TetheringOperationalState.On;

            return Tuple.Create(currentConfig.Ssid, currentConfig.Passphrase, state);
        }
    }
}
