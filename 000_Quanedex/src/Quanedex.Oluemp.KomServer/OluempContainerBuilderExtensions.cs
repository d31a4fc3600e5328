using System;
using System.Linq;
using Autofac;
using Quanedex.Oluemp.KomServer.Extra14.Gkv;

namespace Quanedex.Oluemp.KomServer
{
    public static class OluempContainerBuilderExtensions
    {
        /// <summary>
        /// Meldet die Kommunikation mit dem GKV-Kommunikationsserver im Container an (je Lebensdauerbereich), mit den
        /// Zertifikaten (<see cref="IOstcCertificates"/>) der geladenen Bibliothek, die sie bereitstellt.
        /// </summary>
        public static void RegisterOluemp(this ContainerBuilder builder)
        {
            builder.RegisterType<GkvKomServer>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterAssemblyTypes(AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic).ToArray())
                .AssignableTo<IOstcCertificates>().As<IOstcCertificates>().InstancePerLifetimeScope();
        }
    }
}
