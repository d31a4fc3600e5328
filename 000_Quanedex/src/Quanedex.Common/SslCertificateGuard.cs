using System;
using System.Threading;

namespace Quanedex.Common
{
    /// <summary>
    /// Solange ein Wächter mit <c>skipValidation</c> besteht, nimmt die Zertifikatsprüfung
    /// (<see cref="Initialization.Initialization.InitCertValidation"/>) jedes Serverzertifikat an.
    /// </summary>
    public sealed class SslCertificateGuard : IDisposable
    {
        private static int _skipping;
        private readonly bool _skipValidation;

        /// <summary>
        /// Ein Wächter nach der Einstellung <see cref="DConfiguration.OluempSkipCertificateValidation"/>.
        /// </summary>
        public SslCertificateGuard()
            : this(DConfiguration.OluempSkipCertificateValidation)
        {
        }

        public SslCertificateGuard(bool skipValidation)
        {
            _skipValidation = skipValidation;
            if (skipValidation)
            {
                Interlocked.Increment(ref _skipping);
            }
        }

        public static bool IsSkipping => _skipping > 0;

        public void Dispose()
        {
            if (_skipValidation)
            {
                Interlocked.Decrement(ref _skipping);
            }
        }
    }
}
