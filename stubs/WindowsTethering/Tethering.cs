// STAND-IN: not Windows' tethering API (an OS service and a Wi-Fi device, not to be had here), but a small
// in-memory replacement holding only the members that D_Product's WIFIHotspotManager calls. There is an
// internet connection profile only while a network interface other than loopback is up; starting turns
// tethering on and completes with Success, stopping turns it off; the access point takes its SSID and
// passphrase from this machine (its name and the address of that interface).
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Networking.Connectivity;

namespace Windows.Foundation
{
    /// <summary>State of an asynchronous operation when it ends.</summary>
    public enum AsyncStatus
    {
        Started,
        Completed,
        Canceled,
        Error,
    }

    /// <summary>Called when an asynchronous operation ends.</summary>
    public delegate void AsyncOperationCompletedHandler<TResult>(IAsyncOperation<TResult> asyncInfo, AsyncStatus asyncStatus);

    /// <summary>An asynchronous operation with a result.</summary>
    public interface IAsyncOperation<TResult>
    {
        /// <summary>Called when the operation ends, also when it is set after the end.</summary>
        AsyncOperationCompletedHandler<TResult> Completed { get; set; }

        TResult GetResults();
    }

    /// <summary>An operation run on the thread pool.</summary>
    internal class PoolOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly object _gate = new object();
        private AsyncOperationCompletedHandler<TResult> _completed;
        private TResult _result;
        private bool _ended;

        public PoolOperation(Func<TResult> work)
        {
            Task.Run(() =>
            {
                TResult result = work();
                AsyncOperationCompletedHandler<TResult> completed;
                lock (_gate)
                {
                    _result = result;
                    _ended = true;
                    completed = _completed;
                }
                completed?.Invoke(this, AsyncStatus.Completed);
            });
        }

        public AsyncOperationCompletedHandler<TResult> Completed
        {
            get { lock (_gate) return _completed; }
            set
            {
                bool ended;
                lock (_gate)
                {
                    _completed = value;
                    ended = _ended;
                }
                if (ended) value?.Invoke(this, AsyncStatus.Completed);
            }
        }

        public TResult GetResults()
        {
            lock (_gate)
            {
                if (!_ended) throw new InvalidOperationException("The operation has not ended.");
                return _result;
            }
        }
    }
}

namespace Windows.Networking.Connectivity
{
    /// <summary>A network connection: here the network interface that is up.</summary>
    public class ConnectionProfile
    {
        internal ConnectionProfile(NetworkInterface networkInterface)
        {
            NetworkInterface = networkInterface;
        }

        internal NetworkInterface NetworkInterface { get; }
    }

    public static class NetworkInformation
    {
        /// <summary>The first network interface other than loopback that is up, or null.</summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            NetworkInterface up = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return up == null ? null : new ConnectionProfile(up);
        }
    }
}

namespace Windows.Networking.NetworkOperators
{
    public enum TetheringOperationalState
    {
        Unknown,
        On,
        Off,
        InTransition,
    }

    public enum TetheringOperationStatus
    {
        Success,
        Unknown,
    }

    public class NetworkOperatorTetheringOperationResult
    {
        internal NetworkOperatorTetheringOperationResult(TetheringOperationStatus status)
        {
            Status = status;
        }

        public TetheringOperationStatus Status { get; }
    }

    public class NetworkOperatorTetheringAccessPointConfiguration
    {
        public string Ssid { get; set; }

        public string Passphrase { get; set; }
    }

    /// <summary>Shares a connection as a Wi-Fi hotspot; the state lasts as long as the process.</summary>
    public class NetworkOperatorTetheringManager
    {
        private static volatile TetheringOperationalState _state = TetheringOperationalState.Off;

        private readonly ConnectionProfile _profile;

        private NetworkOperatorTetheringManager(ConnectionProfile profile)
        {
            _profile = profile;
        }

        public static NetworkOperatorTetheringManager CreateFromConnectionProfile(ConnectionProfile profile)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            return new NetworkOperatorTetheringManager(profile);
        }

        public TetheringOperationalState TetheringOperationalState => _state;

        public NetworkOperatorTetheringAccessPointConfiguration GetCurrentAccessPointConfiguration()
        {
            return new NetworkOperatorTetheringAccessPointConfiguration
            {
                Ssid = Environment.MachineName,
                Passphrase = _profile.NetworkInterface.GetPhysicalAddress().ToString(),
            };
        }

        public IAsyncOperation<NetworkOperatorTetheringOperationResult> StartTetheringAsync()
        {
            return Switch(TetheringOperationalState.On);
        }

        public IAsyncOperation<NetworkOperatorTetheringOperationResult> StopTetheringAsync()
        {
            return Switch(TetheringOperationalState.Off);
        }

        private static IAsyncOperation<NetworkOperatorTetheringOperationResult> Switch(TetheringOperationalState state)
        {
            return new PoolOperation<NetworkOperatorTetheringOperationResult>(() =>
            {
                _state = state;
                return new NetworkOperatorTetheringOperationResult(TetheringOperationStatus.Success);
            });
        }
    }
}
