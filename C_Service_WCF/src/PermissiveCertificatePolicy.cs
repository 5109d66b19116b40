/*
 * Keeps a process-wide registry, keyed by subject, of certificates that outbound TLS connections
 * through ServicePointManager will accept. Enact builds a policy, and the constructor hooks that
 * policy's handler into ServerCertificateValidationCallback. Abolish unhooks the handler and drops
 * the policy from the registry. The static dictionary is the state that every handler reads.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace C_Service_WCF
{
    internal class PermissiveCertificatePolicy
    {
        /// <summary>
        /// Holds one entry per subject and is read by every attached handler.
        /// </summary>
        private static readonly Dictionary<string, PermissiveCertificatePolicy> gCurrentPolicies = new Dictionary<string, PermissiveCertificatePolicy>();
        private readonly string _subject;
        private readonly string _serialNumber;
        private readonly string _thumbprint;
        /// <summary>
        /// Private, so instances come only from Enact, which records them; each instance adds one
        /// delegate to the global callback.
        /// </summary>
        private PermissiveCertificatePolicy(string subject, string serialNumber, string thumbprint)
        {
            _subject = subject;
            _serialNumber = serialNumber;
            _thumbprint = thumbprint;
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertValidate;
        }

        private bool RemoteCertValidate(object sender, X509Certificate cert, X509Chain chain
                , SslPolicyErrors error)
        {
            // Any certificate that is not an X509Certificate2 is rejected, because the match reads
            // members of that type.
            var certificate = cert as X509Certificate2;
            if (certificate == null)
            {
                return false;
            }

            // Every handler answers for all enacted policies, since the process-wide callback
            // returns only the last handler's answer. A certificate that exactly matches the
            // subject, serial number and thumbprint of one of them is accepted whatever the
            // SslPolicyErrors; any other certificate is left to the standard validation.
            foreach (PermissiveCertificatePolicy policy in gCurrentPolicies.Values)
            {
                if (certificate.Subject == policy._subject &&
                    certificate.GetSerialNumberString() == policy._serialNumber &&
                    certificate.Thumbprint == policy._thumbprint)
                {
                    return true;
                }
            }
            // For an unmatched certificate, the connection is accepted only when the platform
            // reported no policy errors.
            return error == SslPolicyErrors.None;
        }

        void Dispose()
        {
            ServicePointManager.ServerCertificateValidationCallback -= RemoteCertValidate;
        }

        public static void Enact(string subject, string serialNumber, string thumbprint)
        {
            // A second Enact for the same subject is ignored even if its serial number or
            // thumbprint differs, so call Abolish first to replace it.
            if (gCurrentPolicies.ContainsKey(subject))
            {
                return;
            }

            PermissiveCertificatePolicy policy = new PermissiveCertificatePolicy(subject, serialNumber, thumbprint);
            gCurrentPolicies.Add(subject, policy);
        }

        public static void Abolish(string subject)
        {
            if (!gCurrentPolicies.ContainsKey(subject))
            {
                return;
            }
            // Unsubscribe before removing, so that no handler of the abolished policy stays
            // attached to the callback.
            gCurrentPolicies[subject].Dispose();
            gCurrentPolicies.Remove(subject);
        }
    }
}
