/*
 * Exposes VOSZ header data through one read-only interface over four record classes: VOSZ06 and
 * VOSZ05 from the BNA namespace, VOSZ, and the file-based DatensatzVosz. Each adapter only
 * forwards property reads to the wrapped record. The three message classes convert their creation
 * date with ToDateTimeUnspecified. The legacy adapter parses its file number from a decimal string
 * and converts its date through EveConvert on every read.
 */
namespace Eve.MeldeDaten.Abtractions
{
#region Usings

using System;

using Eve.MeldeDaten.Archivdruck;

using SocialInsurance.Germany.Messages.Mappings;
using SocialInsurance.Germany.Messages.Mappings.BNA;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.BNA;

#endregion

/// <summary>Abstraktion für alle Informationen innerhalb eines VOSZ-Satzes.</summary>
public interface IVoszInfo
{
    string Verfahrensmerkmal { get; }
    string BetriebsnummerAbsender { get; }
    string BetriebsnummerEmpfaenger { get; }
    int Dateinummer { get; }
    string NameAbsender { get; }
    DateTime Erstellungsdatum { get; }
}

internal class VoszInfoBna06 : IVoszInfo
{
    private readonly VOSZ06 _record;

    public VoszInfoBna06(VOSZ06 record)
    {
        this._record = record;
    }

    public string Verfahrensmerkmal { get { return this._record.VFMM; } }
    public string BetriebsnummerAbsender { get { return this._record.BBNRAB; } }
    public string BetriebsnummerEmpfaenger { get { return this._record.BBNREP; } }
    public int Dateinummer { get { return this._record.DTNR; } }
    public string NameAbsender { get { return this._record.NAAB; } }
    public DateTime Erstellungsdatum { get { return this._record.ED.ToDateTimeUnspecified(); } }
}

/// <summary>
/// VOSZ05 has the same field names as VOSZ06, so this adapter differs from VoszInfoBna06 only in
/// the wrapped type.
/// </summary>
internal class VoszInfoBna05 : IVoszInfo
{
    private readonly VOSZ05 _record;

    public VoszInfoBna05(VOSZ05 record)
    {
        this._record = record;
    }

    public string Verfahrensmerkmal { get { return this._record.VFMM; } }
    public string BetriebsnummerAbsender { get { return this._record.BBNRAB; } }
    public string BetriebsnummerEmpfaenger { get { return this._record.BBNREP; } }
    public int Dateinummer { get { return this._record.DTNR; } }
    public string NameAbsender { get { return this._record.NAAB; } }
    public DateTime Erstellungsdatum { get { return this._record.ED.ToDateTimeUnspecified(); } }
}

internal class VoszInfo01 : IVoszInfo
{
    private readonly VOSZ _record;

    public VoszInfo01(VOSZ record)
    {
        this._record = record;
    }

    public string Verfahrensmerkmal { get { return this._record.VFMM; } }
    public int Dateinummer { get { return this._record.DTNR; } }
    /// <summary>
    /// VOSZ names the sender and receiver numbers ABSN and EPNR, unlike the BBNRAB and BBNREP
    /// fields of the BNA classes.
    /// </summary>
    public string BetriebsnummerAbsender { get { return this._record.ABSN; } }
    public string BetriebsnummerEmpfaenger { get { return this._record.EPNR; } }
    public string NameAbsender { get { return this._record.NAAB; } }
    public DateTime Erstellungsdatum { get { return this._record.ED.ToDateTimeUnspecified(); } }
}

internal class VoszInfoLegacy : IVoszInfo
{
    private readonly DatensatzVosz _record;

    public VoszInfoLegacy(DatensatzVosz record)
    {
        this._record = record;
    }

    public string Verfahrensmerkmal { get { return this._record.VerfahrensMerkmal; } }
    public string BetriebsnummerEmpfaenger { get { return this._record.BetriebsNrEmpfaenger; } }
    public string BetriebsnummerAbsender { get { return this._record.BetriebsNrAbsender; } }
    /// <summary>
    /// Base 10 parses the string as decimal, e.g. "00042" gives 42. A null string gives 0, while an
    /// empty or non-digit string throws on every read.
    /// </summary>
    public int Dateinummer { get { return Convert.ToInt32(this._record.LaufendeDateiNr, 10); } }
    public string NameAbsender { get { return this._record.KurzbezeichnungAbsender; } }
    public DateTime Erstellungsdatum { get { return EveConvert.DatumAsDateTime(this._record.DatumErstellung); } }
}


}
