/*
 * Turns each log4net event into an EveLog entity and saves it through NHibernate, using a session
 * factory stored in log4net's GlobalContext. If a current session has an active transaction, the
 * entry is built immediately but saved by a TransactionSync after that transaction completes. With
 * a current session but no active transaction, the entry is saved and flushed at once. Without a
 * current session, a short-lived session is opened from the factory. If no factory is registered,
 * the event is dropped.
 */
namespace Eve.Logging
{
#region Usings

using Quanedex.Entities;

using log4net;
using log4net.Appender;
using log4net.Core;

using NHibernate;
using NHibernate.Transaction;
#endregion

/// <summary>
/// A log4net appender that writes log entries to Hibernate.
/// </summary>
public class HibernateLogger : AppenderSkeleton
{
    /// <summary>
    /// Set while an event is being written. The lock is reentrant, so any log call made on the same
    /// thread during the write re-enters Append and returns here instead of recursing.
    /// </summary>
    private bool _mWritingLogEvent;

    public HibernateLogger()
    { }

    protected override void Append(LoggingEvent loggingEvent)
    {
        // Serialises writes from all threads through this appender instance.
        lock (this)
        {
            if (this._mWritingLogEvent)
                return;
            this._mWritingLogEvent = true;

            try
            {
                ISession session = GetCurrentSession();
                if (session != null)
                {
                    if (session.Transaction != null && session.Transaction.IsActive)
                    {
                        // The entry is created now, so its Date is the time of logging, but it is
                        // saved only in AfterCompletion.
                        session.Transaction.RegisterSynchronization(new TransactionSync(session, loggingEvent));
                    }
                    else
                    {
                        WriteLogEntry(session, loggingEvent);
                        // Flushed immediately because this session has no active transaction whose
                        // completion would send the insert.
                        session.Flush();
                    }
                    return;
                }

                ISessionFactory factory = GetCurrentSessionFactory();
                if (factory != null)
                {
                    // Used only when no current session is bound; the using block disposes this
                    // session after the flush.
                    using (session = factory.OpenSession())
                    {
                        WriteLogEntry(session, loggingEvent);
                        session.Flush();
                    }
                    return;
                }
            }
            finally
            {
                // Reset in finally so that an exception from Save or Flush does not leave the
                // appender silenced for every later event.
                this._mWritingLogEvent = false;
            }
        }
    }

    /// <summary>
    /// Date is the local clock time when the entity is built, not the event's own timestamp.
    /// OperationId is read from the thread context key "operation-id" and cast to Guid?, so a
    /// missing value becomes null.
    /// </summary>
    private static EveLog CreateLogEntry(LoggingEvent loggingEvent)
    {
        return new EveLog
               {
                   Date = System.DateTime.Now,
                   Exception = (loggingEvent.ExceptionObject == null) ? null : loggingEvent.ExceptionObject.ToString(),
                   Level = loggingEvent.Level.Name,
                   Message = loggingEvent.MessageObject.ToString(),
                   Modul = string.Format("{0}:{1}", loggingEvent.LoggerName, loggingEvent.LocationInformation.MethodName),
                   OperationId =
                       (System.Guid?)log4net.ThreadContext.Properties["operation-id"],
                   Thread = loggingEvent.ThreadName
               };
    }

    private static void WriteLogEntry(ISession session, LoggingEvent loggingEvent)
    {
        EveLog logEntry = CreateLogEntry(loggingEvent);
        session.Save(logEntry);
    }

    /// <summary>
    /// Returns null both when no factory is registered and when the factory cannot supply a current
    /// session, because that exception is swallowed.
    /// </summary>
    private static ISession GetCurrentSession()
    {
        ISessionFactory factory = GetCurrentSessionFactory();
        if (factory == null)
            return null;

        try
        {
            return factory.GetCurrentSession();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Whatever configures NHibernate must store the factory under this key before any entry can be
    /// written.
    /// </summary>
    private static ISessionFactory GetCurrentSessionFactory()
    {
        return
            (ISessionFactory)GlobalContext.Properties["--quanedex-eve-hibernate-session-factory"];
    }

    /// <summary>
    /// Holds an entry built at logging time together with the session whose transaction it waits
    /// on.
    /// </summary>
    private class TransactionSync : ISynchronization
    {
        private ISession _hibernateSession;
        private readonly EveLog _logEntry;

        public TransactionSync(ISession session, LoggingEvent loggingEvent)
        {
            this._logEntry = CreateLogEntry(loggingEvent);
            this._hibernateSession = session;
        }

        /// <summary>
        /// The entry is saved whether success is true or false.
        /// </summary>
        public void AfterCompletion(bool success)
        {
            // Create a new hibernate session only if the previous was already closed;
            // i.e. the transaction completion code already closed the session.
            ISession session = this._hibernateSession;

            if (!session.IsOpen)
            {
                session = GetCurrentSessionFactory().OpenSession();
            }
            try
            {
                // This logs under a different connection than the transaction, so it will not
                // be applied if the transaction is rolled back.
                session.Save(this._logEntry);
                session.Flush();
            }
            finally
            {
                // Only a session opened here is disposed; the original session stays with whoever
                // opened it.
                if (session != this._hibernateSession)
                {
                    session.Dispose();
                }
            }
        }

        /// <summary>
        /// Nothing is needed before completion; all the work happens in AfterCompletion.
        /// </summary>
        public void BeforeCompletion()
        {
        }
    }
}
}
