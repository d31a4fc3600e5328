using Autofac;
using Quanedex.Oluemp.KomServer.Extra14.Gkv;

namespace Quanedex.Oluemp.KomServer
{
    public static class OluempContainerBuilderExtensions
    {
        /// <summary>
        /// Meldet die Kommunikation mit dem GKV-Kommunikationsserver im Container an (je Lebensdauerbereich).
        /// </summary>
        public static void RegisterOluemp(this ContainerBuilder builder)
        {
            builder.RegisterType<GkvKomServer>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
