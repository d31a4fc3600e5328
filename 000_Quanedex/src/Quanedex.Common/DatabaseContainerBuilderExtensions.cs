using Autofac;
using NHibernate;
using Quanedex.Common.DbUtil;

namespace Quanedex.Common
{
    public static class DatabaseContainerBuilderExtensions
    {
        /// <summary>
        /// Meldet die Programmdatenbank im Container an: ihre Sitzungsfabrik (<see cref="DatabaseHelper.SessionFactory"/>,
        /// die der Container nicht schließt) und eine Sitzung je Lebensdauerbereich.
        /// </summary>
        public static void RegisterDatabase(this ContainerBuilder builder)
        {
            builder.Register(ctx => DatabaseHelper.SessionFactory).As<ISessionFactory>().ExternallyOwned().SingleInstance();
            builder.Register(ctx => ctx.Resolve<ISessionFactory>().OpenSession()).As<ISession>().InstancePerLifetimeScope();
        }
    }
}
