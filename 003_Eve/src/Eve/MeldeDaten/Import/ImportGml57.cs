/*
 * Turns open GM 57 feedback records of one client into stored GKV report entries. Records of type
 * GM_57 with Status 0 belonging to the client's companies are loaded, and each record's XML
 * payload is parsed. The person is looked up by insurance number and Azvu within the record's
 * company, and a FirmaMeldungGKV is saved. A record that imports successfully gets Status 1 and
 * drops out of the open query. Failed records stay open and are reported through ErrorMessages.
 * Import returns a summary text listing one line per created entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quanedex.Entities;
using Quanedex.RvBea;
using Quanedex.RvBea.Abstractions;
using Quanedex.RvBea.Bea.Abstractions;
using NHibernate;
using NHibernate.Linq;
using NLog;
using SocialInsurance.Germany.Messages.Pocos;

namespace Eve.MeldeDaten.Import {
  using Exception = System.Exception;
  public class ImportGml57 {
    private readonly Mandant _mandant;
    private readonly ISession _session;

    public ImportGml57( ISession session, Mandant mandant ) {
      _session = session;
      _mandant = mandant;
    }

    /// <summary>
    /// Collects messages from every Import call on this instance, both parse and import failures.
    /// </summary>
    public List<string> ErrorMessages { get; } = new List<string>();

    /// <summary>
    /// Uses the session given to the constructor, whereas Import opens its own.
    /// </summary>
    public bool HasAnyOpenRecords() {
      return QueryOpenRecords( _session, _mandant ).Any();
    }

    public string Import() {
      // All records are processed in one new session and one transaction, which is committed after
      // the loop.
      using ( var session = Quanedex.Common.DbUtil.DatabaseHelper.SessionFactory.OpenSession() ) {
        using ( var transaction = session.BeginTransaction() ) {
          var messageText = new StringBuilder();
          // Alle vorliegenden DXAR-Nachrichten durchgehen
          foreach ( var rueckmeldung in QueryOpenRecords( session, _mandant ).ToList() ) {
            // Filters by a single Id, so the list holds at most one company; an empty list leads
            // to error code 52 in the private Import.
            var firmen = session.Query<Firma>().Where( x => x.Id == rueckmeldung.Firma.Id ).ToList();
            IRvBea rvBeaMessage;
            try {
              rvBeaMessage = RvBeaFactoryExtensions.FromXml(
                Payload.GetFactory( Payload.GetInfo( rueckmeldung.Data ) ),
                rueckmeldung.Data );
            }
            catch ( Exception e ) {
              _log.Error( e.Message, e );
              ErrorMessages.Add( e.Message );
              // A payload that cannot be parsed leaves the record at Status 0, so it is picked up
              // again by the next run.
              continue;
            }

            // Gesonderte Meldung importieren.
            // Wenn erfolgreich, dann Status auf abrufbar setzen,
            // sonst bleibt der Satz in der Übersicht.
            if ( Import( session, rueckmeldung, rvBeaMessage, firmen, messageText ) ) {
              // Status 1 removes the record from QueryOpenRecords.
              rueckmeldung.Status = 1;
              session.Update( rueckmeldung );
            }
            session.Flush();
          }

          transaction.Commit();

          // The text is non-empty only if at least one entry line was appended; only then is the
          // header put in front.
          if ( messageText.Length > 1 ) {
            // Überschrift voranstellen
            messageText.Insert( 0, "Es liegen Anforderungen für die Gesonderte Meldung 57 vor.\n\n" );
          }
          return messageText.ToString();
        }
      }
    }

    private static IQueryable<FirmaRueckmeldung> QueryOpenRecords( ISession session, Mandant mandant ) {
      return session.Query<FirmaRueckmeldung>()
        .Where( x =>
          x.Type == FirmaRueckmeldungTyp.GM_57 &&
          x.Status == 0 && x.Firma.Mandant.Id == mandant.Id );
    }

    /// <summary>
    /// Returns (month, year) as Item1 and Item2. The current date fills in whenever there is no
    /// company data or the stored year is 0. If the year is set but the month is 0, the stored year
    /// is kept and only the month comes from the current date.
    /// </summary>
    public static Tuple<int, int> GetAbrechnungsMonatJahr( ISession session, int firmaId ) {
      var firmenDaten =
        session.Query<LohnAbrechnungsFirmenDaten>().FirstOrDefault( x => x.Firma.Id == firmaId );

      // Wenn Datum n.v. ISt, hier ermitteln

      var jahr = 0;
      var monat = 0;
      var tmp = DateTime.Now;
      jahr = firmenDaten == null ? tmp.Year : firmenDaten.Jahr == 0 ? tmp.Year : firmenDaten.Jahr;
      monat = firmenDaten == null ? tmp.Month : ( firmenDaten.Jahr == 0 || firmenDaten.Monat == 0 ) ? tmp.Month : firmenDaten.Monat;
      if ( jahr == 0 || monat == 0 ) {
        jahr = tmp.Year;
        monat = tmp.Month;
      }

      return new Tuple<int, int>( monat, jahr );
    }

    /// <summary>
    /// Returns true once the entry has been saved and flushed. Any exception is logged, added to
    /// ErrorMessages and clears the session before returning false.
    /// </summary>
    private bool Import( ISession session,
      FirmaRueckmeldung rueckmeldung,
      IRvBea rvbea,
      IReadOnlyCollection<Firma> targetCompanies,
      StringBuilder msg ) {
      try {
        // Daten aus der Meldung selbst
        var gmsg = ( (IAnforderung) rvbea.Fachdaten.Single() );
        // Den Empfänger bzw. die Firma suchen
        Person person;
        string errorCode;
        // GrundAbweichung code: empty when a person was found, "11" when the company has no
        // matching person, "52" when no company was found.
        if ( targetCompanies.Count > 0 ) {
          // Die Person, an die die Meldung gerichtet ist.
          var targetPersons = EveMain.FindPersons( session,
            q => q.Where( x => targetCompanies.Contains( x.Firma ) ),
            gmsg.Steuerungsdaten.Vsnr, gmsg.Steuerungsdaten.Azvu, (DBNA) null );

          person = targetPersons.FirstOrDefault();
          errorCode = targetPersons.Count == 0 ? "11" : "";
        }
        else {
          person = null;
          errorCode = "52";
        }
        // Falls back to the company of the record; with neither a person nor a company, the Id
        // access below throws and the record counts as failed.
        var targetCompany = person?.Firma ?? targetCompanies.FirstOrDefault();
        var monat = GetAbrechnungsMonatJahr( session, targetCompany.Id ).Item1;
        var jahr = GetAbrechnungsMonatJahr( session, targetCompany.Id ).Item2;

        // Mit der Meldung verschickten Monat/Jahr als letzte Information
        var eb = ( (IEbAnforderungKalendermonat) gmsg.Ebdaten_Kalendermonat.First() );
        // Non-numeric year or month values throw FormatException, and the record stays open.
        var yearRequested = int.Parse( eb.Eb_Jahr );
        var monthRequested = int.Parse( eb.Eb_Monat );

        if ( person != null ) {
          msg.AppendLine( $"{person.Nachname}, {person.Vorname} (Pers. Nr. {person.Personalnummer}): Meldung in {monthRequested}/{yearRequested}" );
        }
        else {
          msg.AppendLine( $"<Unbekannte Person mit RVN {gmsg.Steuerungsdaten.Vsnr}: Meldung in {monthRequested}/{yearRequested}" );
        }

        // Gesonderte Meldung
        var meldungGkv = new FirmaMeldungGKV {
          Type = FirmaRueckmeldungTyp.GM_57,
          Firma = targetCompany,
          Person = person,
          Versicherungsnr = gmsg.Steuerungsdaten.Vsnr,
          Rueckmeldung = rueckmeldung,
          // Typ:
          // - Der Typ für DXAR / GN
          GrundAbgabe = "04",
          // - Platzhalter (immuatbl.)
          MeldungDat = DateTime.Now,
          Monat = monat,
          Jahr = jahr,
          // - Status noch nicht abgerufen
          Status = 0,
          PersGruppe = person?.Personengruppe,
          PersNrStr = person?.Personalnummer ?? gmsg.Steuerungsdaten.Azvu?.Substring( 0, Math.Min( 10, gmsg.Steuerungsdaten.Azvu.Length ) )
        };
        // Person, Firm, Versicherungsnr haben wir schon

        meldungGkv.Name = person?.Nachname;
        meldungGkv.Vorname = person?.Vorname;
        meldungGkv.NamenZusatz = person?.NamenZusatz;
        meldungGkv.NamenVorsatz = person?.NamenVorsatz;
        meldungGkv.Titel = person?.Titel;
        // Without a person, IstMann keeps whatever value the new entity starts with.
        if ( person != null ) {
          meldungGkv.IstMann = person.IstMann;
        }
        // - Absender-/Empfängernummer aus der Vorlaufsatz
        meldungGkv.BNR_Absender = rvbea.Vorlaufsatz.Absendernummer;
        meldungGkv.BNR_Empfaenger = rvbea.Vorlaufsatz.Empfaengernummer;
        // - Erstellungsdatum aus der Vorlaufsatz
        meldungGkv.ErstellungsDatum = rvbea.Vorlaufsatz.Datum_Erstellung;
        // - Datensatz-ID
        meldungGkv.DatensatzId = gmsg.Steuerungsdaten.Bezugs_Id;
        // - Zugehörigkeit zur GN/DXAR
        meldungGkv.IstDXAR = true;
        // - Anforderungsmonat und -jahr
        meldungGkv.AnforderungJahr = yearRequested;
        meldungGkv.AnforderungMonat = monthRequested;
        // - Grund der Abweichung
        meldungGkv.GrundAbweichung = errorCode;
        // - Erstattungsbeträge
        meldungGkv.ErstattungsbetragBeantragter = 0;
        meldungGkv.ErstattungsbetragFestgestellt = 0;

        // Gesonderte Meldung speichern
        session.SaveOrUpdate( meldungGkv );
        // Flushing inside the try makes database errors for this entry land in the catch rather
        // than in the caller's loop.
        session.Flush();

        return true;
      }
      catch ( Exception e ) {
        _log.Error( e.Message, e );
        ErrorMessages.Add( e.Message );

        // Wenn der Satz nicht klappt, die Session leeren
        // und den Fehler vermerken
        session.Clear();
        // The caller then leaves this record at Status 0.
        return false;
      }
    }

    // Logger
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();
  }
}
