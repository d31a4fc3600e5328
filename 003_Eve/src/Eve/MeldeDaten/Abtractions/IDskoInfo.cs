/*
 * Exposes the header data of a DSKO record through one read-only interface, whichever of three
 * record classes holds it. DskoInfo02 and DskoInfo04 wrap message classes that name the sender and
 * receiver number fields differently. DskoInfoLegacy wraps the file-based DatensatzDsko and
 * converts its creation date through EveConvert. Each adapter only forwards reads to the wrapped
 * record, so values are fetched on every access.
 */
namespace Eve.MeldeDaten.Abtractions
{
#region Usings

using System;

using Eve.MeldeDaten.Archivdruck;

using SocialInsurance.Germany.Messages.Pocos;

#endregion

/// <summary>Abstraktion für alle Informationen innerhalb eines DSKO-Satzes.</summary>
public interface IDskoInfo
{
    string Verfahren { get; }

    string BetriebsnummerAbsender { get; }

    string BetriebsnummerEmpfaenger { get; }

    string Ersteller { get; }

    DateTime Erstellungsdatum { get; }
}

internal class DskoInfo02 : IDskoInfo
{
    private readonly DSKO02 _dsko;
    public DskoInfo02(DSKO02 dsko)
    {
        this._dsko = dsko;
    }

    public string Verfahren { get { return this._dsko.VF; } }
    public string BetriebsnummerAbsender { get { return this._dsko.BBNRAB; } }
    public string BetriebsnummerEmpfaenger { get { return this._dsko.BBNREP; } }
    public string Ersteller { get { return this._dsko.NAME1; } }
    public DateTime Erstellungsdatum { get { return this._dsko.ED; } }
}

internal class DskoInfo04 : IDskoInfo
{
    private readonly DSKO04 _dsko;

    public DskoInfo04(DSKO04 dsko)
    {
        this._dsko = dsko;
    }

    public string Verfahren { get { return this._dsko.VF; } }
    /// <summary>
    /// DSKO04 calls the sender and receiver numbers ABSN and EPNR, whereas DSKO02 uses BBNRAB and
    /// BBNREP.
    /// </summary>
    public string BetriebsnummerAbsender { get { return this._dsko.ABSN; } }
    public string BetriebsnummerEmpfaenger { get { return this._dsko.EPNR; } }
    public string Ersteller { get { return this._dsko.NAME1; } }
    public DateTime Erstellungsdatum { get { return this._dsko.ED; } }
}

internal class DskoInfoLegacy : IDskoInfo
{
    private readonly DatensatzDsko _record;

    public DskoInfoLegacy(DatensatzDsko record)
    {
        this._record = record;
    }

    public string Verfahren { get { return this._record.Verfahren; } }
    public string BetriebsnummerAbsender { get { return this._record.BetriebsNrAbsender; } }
    public string BetriebsnummerEmpfaenger { get { return this._record.BetriebsNrEmpfaenger; } }
    public string Ersteller { get { return this._record.NameErsteller; } }
    /// <summary>
    /// Unlike the message classes, which already expose a DateTime, the legacy record's date goes
    /// through EveConvert on every read.
    /// </summary>
    public DateTime Erstellungsdatum { get { return EveConvert.DatumAsDateTime(this._record.ErstellDatum); } }
}
}
