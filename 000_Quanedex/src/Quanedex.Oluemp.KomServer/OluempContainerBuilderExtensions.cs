using System.Reflection;
using System.Runtime.CompilerServices;
using Autofac;
using Quanedex.Oluemp.KomServer.Extra14.Gkv;

namespace Quanedex.Oluemp.KomServer
{
    public static class OluempContainerBuilderExtensions
    {
        /// <summary>
        /// Meldet die Kommunikation mit dem GKV-Kommunikationsserver im Container an (je Lebensdauerbereich), mit den
        /// Zertifikaten (<see cref="IOstcCertificates"/>) der Bibliothek, die sie anmeldet (Eve: ihr Zertifikatsspeicher).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterOluemp(this ContainerBuilder builder)
        {
            builder.RegisterType<GkvKomServer>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterAssemblyTypes(Assembly.GetCallingAssembly()).AssignableTo<IOstcCertificates>().As<IOstcCertificates>().InstancePerLifetimeScope();
        }
    }
}
