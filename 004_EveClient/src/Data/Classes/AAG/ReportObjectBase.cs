/*
 * Picks and builds a version-specific report object for a stored message, and turns the message's
 * records into report entries. Create looks up the message info, chooses the highest registered
 * format version not above the requested one, and builds that type through its non-public
 * constructor with the session, the message data and the info. The base constructor copies the
 * message metadata and transfer tickets. Subclasses can then call GetReportDser, which keeps only
 * the record type that matches their version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QUANEDEX.Olump.Data.Classes.AAG.V201601;
using Quanedex.Entities;

namespace QUANEDEX.Olump.Data.Classes.AAG
{
   public abstract class ReportObjectBase : IReportObject
   {
      /// <summary>
      /// Keys are format versions that Create and GetReportDser both look up, so a new version
      /// added here also needs its own branch in GetReportDser, which returns nothing for types it
      /// does not test.
      /// </summary>
      private static Dictionary<int, Type> Targets { get; set; }

      static ReportObjectBase()
      {
         Targets = new Dictionary<int, Type>
         {
            { 201601, typeof(V201601.ReportObject) },
            { 201701, typeof(V201701.ReportObject) },
            { 201801, typeof(V201801.ReportObject) },
         };
      }

      public static ReportObjectBase Create(NHibernate.ISession session, EveMeldeDaten meldeDaten, int version)
      {
         var m = Eve.EveMain.Instance.GetMessageInfo(meldeDaten.DatenSendung.EveDatenSendungId);
         var createdOn = m.Vorlaufsaetze.First().Erstellungsdatum.Date;
         // Takes the largest key not above version: 201750 gives 201701 and 201900 gives 201801. A
         // version below 201601 leaves no key, and Max then throws InvalidOperationException.
         var applicableType = Targets
               .Where(x => x.Key <= version)
               .Max(x => x.Key);

         // The target type needs a non-public constructor taking the session, the message data and
         // the message info in that order. The as cast gives null if the created object is not a
         // ReportObjectBase.
         return Activator.CreateInstance(Targets[applicableType], BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { session, meldeDaten, m }, null) as ReportObjectBase;
      }

      protected ReportObjectBase(EveMeldeDaten meldeDaten, bool isTest)
      {
         this.IsTest = isTest;
         this.Methode = meldeDaten.VerfahrensKuerzel;
         this.AbsenderBN = meldeDaten.AbsenderBN;
         this.AbsenderName = meldeDaten.AbsenderName;
         this.Anzahl = meldeDaten.Anzahl;
         this.Beschreibung = meldeDaten.Beschreibung;
         this.DateiName = meldeDaten.DateiName;
         this.DateiNummer = meldeDaten.DateiNummer;
         this.VersandStatus = meldeDaten.DatenSendung.VersandStatus;
         this.ReceiverMessageId = meldeDaten.DatenSendung.ReceiverMessageId;
         this.ResponseImportedByOffice = meldeDaten.DatenSendung.ResponseImportedByOffice;
         this.EmpfaengerBN = meldeDaten.EmpfaengerBN;
         this.EmpfaengerName = meldeDaten.EmpfaengerName;
         this.ErstellDatum = meldeDaten.ErstellDatum;
         this.EveMeldeDatenId = meldeDaten.EveMeldeDatenId;
         // Stays null when no Mandant is attached.
         this.MandantId = meldeDaten.Mandant?.Id;
         this.ProduktName = meldeDaten.ProduktName;
         this.ProduktVersion = meldeDaten.ProduktVersion;

         var t = new List<string>();

         // Any failure while reading the tickets, including a null collection, leaves
         // TransferTickets as an empty list rather than a partly filled one.
         try
         {
            if (meldeDaten.TransferTickets.Any())
            {
               foreach (var x in meldeDaten.TransferTickets)
               {
                  t.Add(x);
               }
            }
         }
         catch
         {
            t = new List<string>();
         }

         this.TransferTickets = t;
      }

      public bool HasMessages { get; protected internal set; }

      public bool IsTest { get; protected set; }

      public EveMeldeDatenVerfahrensKuerzel Methode { get; private set; }

      public string AbsenderBN { get; private set; }

      public string AbsenderName { get; private set; }

      public int Anzahl { get; private set; }

      public string Beschreibung { get; private set; }

      public string DateiName { get; private set; }

      public string DateiNummer { get; private set; }

      public EveVersandStatus VersandStatus { get; private set; }

      public DateTime? VersandDatum { get; internal set; }

      public string ReceiverMessageId { get; private set; }

      public bool ResponseImportedByOffice { get; private set; }

      public string EmpfaengerBN { get; private set; }

      public string EmpfaengerName { get; private set; }

      public DateTime ErstellDatum { get; private set; }

      public int EveMeldeDatenId { get; private set; }

      public int? MandantId { get; private set; }

      public string ProduktName { get; private set; }

      public string ProduktVersion { get; private set; }

      public IReadOnlyCollection<string> TransferTickets { get; private set; }

      protected IReadOnlyCollection<IDserReport> GetReportDser(NHibernate.ISession session, Eve.MeldeDaten.Message info, Type parent)
      {
         var result = new List<IDserReport>();

         foreach (var datensatz in info.Datensaetze)
         {
            if (parent == Targets[201601])
            {
               // Exact type comparison, so subclasses of DSER04 are skipped as well.
               if (datensatz.GetType() != typeof(SocialInsurance.Germany.Messages.Pocos.AAG.DSER04))
               {
                  continue;
               }

               result.Add(new V201601.DserReport(session, datensatz as SocialInsurance.Germany.Messages.Pocos.AAG.DSER04));
            }

            // 201701 and 201801 both read DSER05 records but each builds its own DserReport type.
            // Any other parent type yields an empty result.
            if (parent == Targets[201701] || parent == Targets[201801])
            {
               if (datensatz.GetType() == typeof(SocialInsurance.Germany.Messages.Pocos.AAG.DSER05))
               {
                  result.Add(Activator.CreateInstance(parent == Targets[201701] ? typeof(V201701.DserReport) : typeof(V201801.DserReport), BindingFlags.Instance | BindingFlags.Public, null, new object[] { session, datensatz }, null) as IDserReport);
               }
            }
         }

         return result;
      }
   }
}
