using System.Linq;
using Eve;
using Eve.Crypt;
using NHibernate.Linq;
using Quanedex.Entities;

namespace QUANEDEX.Olump
{
    public partial class CertInfo
    {
        /// <summary>
        /// Die Eigenschaften des Zertifikats einer Annahmestelle, wie es <see cref="LoadAnnahmeAgv"/> für den Absender
        /// abgelegt hat.
        /// </summary>
        internal static CertInfoPoco GetCertInfo(EveAnnahmeAgv annahmeAgv)
        {
            using (var dbAction = new DbAction())
            {
                var entry = dbAction.Session.Query<EveCertStore>()
                    .Where(x => x.Absender == annahmeAgv.Absender && x.CertStoreType == LoadAnnahmeAgv.CertStoreType && x.CertStoreBn == annahmeAgv.AgvBn)
                    .OrderByDescending(x => x.CertStoreId)
                    .FirstOrDefault();
                return CertStoreDatabase.GetCertInfo(entry);
            }
        }
    }
}
