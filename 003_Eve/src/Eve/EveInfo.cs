using System;
using System.Linq;
using Quanedex.Entities;
using Eve.Crypt;
using NHibernate;
using NHibernate.Linq;

namespace Eve
{
    /// <summary>
    /// Auskunft über die Konfiguration des Online-Versands eines Absenders.
    /// </summary>
    public class EveInfo
    {
        /// <summary>
        /// Nach so vielen Tagen gilt die Liste der Annahmestellen-Zertifikate als veraltet.
        /// </summary>
        public const int ReceivingOfficeCertificateMaxAgeDays = 60;

        private readonly ISession _session;
        private readonly AbsenderOnlineversand _absender;

        public EveInfo(ISession session, AbsenderOnlineversand absender)
        {
            _session = session;
            _absender = absender;
        }

        /// <summary>
        /// Absender, ITSG-Zertifikat und Annahmestellen-Zertifikate sind vorhanden.
        /// </summary>
        public bool IsConfigurationComplete
        {
            get
            {
                if (_absender == null || string.IsNullOrWhiteSpace(_absender.Betriebsnummer) || string.IsNullOrWhiteSpace(_absender.Email))
                {
                    return false;
                }

                var itsgCertificate = CertStoreDatabase.LoadCert(_absender, CertStoreEntryType.P12, EveCertStoreStatus.Valid);
                if (itsgCertificate == null || itsgCertificate.Status != EveCertStoreStatus.Valid)
                {
                    return false;
                }

                return _session.Query<EveAnnahmeAgv>().Any(x => x.Absender == _absender);
            }
        }

        /// <summary>
        /// Die Annahmestellen-Zertifikate fehlen oder wurden zu lange nicht aktualisiert.
        /// </summary>
        public bool IsReceivingOfficeCertificateTooOld
        {
            get
            {
                if (_absender == null || !_session.Query<EveAnnahmeAgv>().Any(x => x.Absender == _absender))
                {
                    return true;
                }

                var dbInfo = _session.Query<EveDbInfo>().SingleOrDefault(x => x.Key == LoadAnnahmeAgv.DbInfoKey);
                if (dbInfo?.Value == null)
                {
                    return true;
                }

                return (DateTime.Now.Date - dbInfo.Value.Value.Date).Days >= ReceivingOfficeCertificateMaxAgeDays;
            }
        }
    }
}
