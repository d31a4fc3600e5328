/*
 * Wraps an NHibernate session for one unit of work. If no session is bound to the current session
 * context of EveMain.SessionFactory, it opens a session, optionally begins a transaction, and
 * binds the session; Dispose later unbinds and disposes it. If a session is already bound, it
 * reuses that session and leaves its lifetime to whoever bound it.
 */
using System;
using NHibernate;
using NHibernate.Context;

namespace Eve.DB
{
    public class DbAction : IDisposable
    {
        /// <summary>
        /// Records at construction whether a session was already bound. When true, this instance
        /// owns nothing and Dispose returns at once.
        /// </summary>
        private readonly bool _hasBind;

        public DbAction()
            : this(true) { }

        public DbAction(bool openTransaction)
        {
            _hasBind = CurrentSessionContext.HasBind(EveMain.SessionFactory);

            if (!_hasBind)
            {
                Session = EveMain.SessionFactory.OpenSession();

                if (openTransaction)
                    try
                    {
                        // If BeginTransaction fails, the session is disposed and the error
                        // rethrown before binding, so no half-built session stays in the context.
                        Transaction = Session.BeginTransaction();
                    }
                    catch
                    {
                        Session.Dispose();
                        throw;
                    }

                CurrentSessionContext.Bind(Session);
            }
            else Session = EveMain.SessionFactory.GetCurrentSession();
        }

        public ISession Session { get; }
        /// <summary>
        /// Null when openTransaction was false or when an already bound session was reused. Dispose
        /// disposes it but never commits it.
        /// </summary>
        public ITransaction Transaction { get; }

        public void Dispose()
        {
            if (_hasBind)
                return;

            Transaction?.Dispose();

            CurrentSessionContext.Unbind(EveMain.SessionFactory);
            Session.Dispose();
        }
    }
}
