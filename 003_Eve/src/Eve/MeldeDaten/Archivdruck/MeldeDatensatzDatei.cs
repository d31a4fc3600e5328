/*
 * Holds one file of Meldedaten in memory and parses it on demand. The constructor keeps the raw
 * bytes, decodes them through EveConvert and splits the text into non-empty lines. Nothing is
 * parsed until Records is first read; then CreateRecord turns each line into a typed record chosen
 * by its first four characters. Each typed accessor filters Records once and caches the result.
 * CreateProtocolEntry and IsAllSuccessful read those caches. No cache is ever reset, and nothing
 * in the class is synchronised.
 */
#region Usings
#endregion

namespace Eve.MeldeDaten.Archivdruck
{
#region Usings

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quanedex.Entities;

using SocialInsurance.Germany.Messages.Mappings.BNA;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.BNA;

#endregion

/// <summary>Abstraktion einer Datei bestehend aus Meldedaten.</summary>
public class MeldeDatensatzDatei
{
    #region Private Fields

    /// <summary>
    /// Lazily filled cache: null until its accessor first runs, then reused. Null also means "not
    /// loaded", so a file without a DSKO repeats the lookup on every read.
    /// </summary>
    private DatensatzDsko _dsko;
    private List<DatensatzVosz> _vosz;
    private List<DatensatzNcsz> _ncsz;
    private List<DatensatzBw02> _bw02;
    private List<DatensatzDsbd> _dsbd;
    private List<DatensatzDsbe> _dsbe;
    private List<DatensatzDsme> _dsme;
    private List<DatensatzDsqu> _dsqu;
    private List<DatensatzDsvv> _dsvv;
    private List<DatensatzMvds> _mvds;
    private List<DatensatzDser> _dser;
    private List<DatensatzDskk> _dskk;
    private List<DatenbausteinDbfe> _dbfe;
    /// <summary>
    /// The single parse of Lines that every typed cache filters; all typed lists share the same
    /// record instances.
    /// </summary>
    private List<IDatensatz> _records;

    #endregion

    #region Auto-Properties

    /// <summary>
    /// Split on CR and LF with empty entries removed, so "A\r\n\r\nB" yields just "A" and "B",
    /// whatever line-ending style the file uses.
    /// </summary>
    public string[] Lines { get; private set; }

    public byte[] Datensatz { get; private set; }

    public VerfahrensKuerzel VerfahrensKuerzel { get; private set; }

    public string FileName { get; private set; }

    #endregion

    #region Properties

    /// <summary>
    /// Länge des Datensatzes in Bytes.
    /// </summary>
    public int Length
    {
        // Counts raw bytes, which may differ from the decoded text's character count.
        get { return this.Datensatz.Length; }
    }

    #endregion

    #region Operators

    /// <summary>
    /// Liest Meldedaten aus einer Datei.
    /// </summary>
    /// <param name="fileName">Name der Datei, aus der die Meldedaten gelesen werden sollen.</param>
    /// <returns>MeldeDatensatzDatei.</returns>
    public static MeldeDatensatzDatei ReadMeldeDatenFromFile(string fileName)
    {
        // Rejects a null or empty name before the file system is touched; File.ReadAllBytes then
        // loads the whole file at once.
        if (string.IsNullOrEmpty(fileName))
            throw new ArgumentException("Dateiname konnte nicht ermittelt werden.", "fileName");

        return new MeldeDatensatzDatei(File.ReadAllBytes(fileName), fileName);
    }

    /// <summary />
    public static VerfahrensKuerzel GetVerfahrensKuerzelFromFileName(string fileNameArg)
    {
        // The cast maps by numeric value, so EveConvert's result must use the same numbering as
        // VerfahrensKuerzel.
        return (VerfahrensKuerzel) EveConvert.GetVerfahrensKuerzelFromFileName(fileNameArg);
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Takes the procedure code from the file name; the three-argument constructor lets a caller
    /// supply it directly instead.
    /// </summary>
    public MeldeDatensatzDatei(byte[] datensatz, string fullFileName)
        : this(datensatz, fullFileName, GetVerfahrensKuerzelFromFileName(fullFileName))
    {
    }

    public MeldeDatensatzDatei(byte[] datensatz, string fullFileName, VerfahrensKuerzel verfahrenskuerzel)
    {
        this.Datensatz = datensatz;

        string datensatzString = EveConvert.GetStringFromByteArray(this.Datensatz);
        this.Lines = datensatzString.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

        // Only the name part is kept, so FileName holds no directory.
        this.FileName = Path.GetFileName(fullFileName);
        this.VerfahrensKuerzel = verfahrenskuerzel;
    }

    #endregion

    #region Public Methods

    /// <summary>DSKO-Satz.</summary>
    public DatensatzDsko DatensatzDsko
    {
        get
        {
            if (this._dsko == null)
            {
                // FirstOrDefault gives the first DSKO in file order, or null when the file has
                // none.
                this._dsko = this.Records.OfType<DatensatzDsko>().FirstOrDefault();
            }

            return this._dsko;
        }
    }

    /// <summary>Anzahl der VOSZ-Sätze.</summary>
    public int AnzahlVoszDatensaetze
    {
        get
        {
            // Every Anzahl property follows this pattern: it counts the cached list when present,
            // otherwise it reads the matching accessor, which fills the cache first.
            if (this._vosz != null)
                return this._vosz.Count();

            return this.DatensaetzeVosz.Count();
        }
    }

    /// <summary>VOSZ-Sätze.</summary>
    public IEnumerable<DatensatzVosz> DatensaetzeVosz
    {
        get
        {
            if (this._vosz == null)
            {
                // ToList fixes the filtered result, so later reads do not filter Records again.
                this._vosz = this.Records.OfType<DatensatzVosz>().ToList();
            }

            return this._vosz;
        }
    }

    /// <summary>Anzahl der NCSZ-Sätze.</summary>
    public int AnzahlNcszDatensaetze
    {
        get
        {
            if (this._ncsz != null)
                return this._ncsz.Count();

            return this.DatensaetzeNcsz.Count();
        }
    }

    /// <summary>NCSZ-Sätze.</summary>
    public IEnumerable<DatensatzNcsz> DatensaetzeNcsz
    {
        get
        {
            if (this._ncsz == null)
            {
                // This cache also feeds IsAllSuccessful, which uses its last entry.
                this._ncsz = this.Records.OfType<DatensatzNcsz>().ToList();
            }

            return this._ncsz;
        }
    }

    /// <summary>Anzahl der BW02-Sätze.</summary>
    public int AnzahlBw02Datensaetze
    {
        get
        {
            if (this._bw02 != null)
                return this._bw02.Count();

            return this.DatensaetzeBw02.Count();
        }
    }

    /// <summary>BW02-Sätze.</summary>
    public IEnumerable<DatensatzBw02> DatensaetzeBw02
    {
        get
        {
            if (this._bw02 == null)
            {
                this._bw02 = this.Records.OfType<DatensatzBw02>().ToList();
            }

            return this._bw02;
        }
    }

    /// <summary>Anzahl der DSBD-Sätze.</summary>
    public int AnzahlDsbdDatensaetze
    {
        get
        {
            if (this._dsbd != null)
                return this._dsbd.Count();

            return this.DatensaetzeDsbd.Count();
        }
    }

    /// <summary>DSBD-Sätze.</summary>
    public IEnumerable<DatensatzDsbd> DatensaetzeDsbd
    {
        get
        {
            if (this._dsbd == null)
            {
                this._dsbd = this.Records.OfType<DatensatzDsbd>().ToList();
            }

            return this._dsbd;
        }
    }

    /// <summary>Anzahl der DSBE-Sätze.</summary>
    public int AnzahlDsbeDatensaetze
    {
        get
        {
            if (this._dsbe != null)
                return this._dsbe.Count();

            return this.DatensaetzeDsbe.Count();
        }
    }

    /// <summary>DSBE-Sätze.</summary>
    public IEnumerable<DatensatzDsbe> DatensaetzeDsbe
    {
        get
        {
            if (this._dsbe == null)
            {
                this._dsbe = this.Records.OfType<DatensatzDsbe>().ToList();
            }

            return this._dsbe;
        }
    }

    /// <summary>Anzahl der DSME-Sätze.</summary>
    public int AnzahlDsmeDatensaetze
    {
        get
        {
            if (this._dsme != null)
                return this._dsme.Count();

            return this.DatensaetzeDsme.Count();
        }
    }

    /// <summary>DSME-Sätze.</summary>
    public IEnumerable<DatensatzDsme> DatensaetzeDsme
    {
        get
        {
            if (this._dsme == null)
            {
                this._dsme = this.Records.OfType<DatensatzDsme>().ToList();
            }

            return this._dsme;
        }
    }

    /// <summary>Anzahl der DSQU-Sätze.</summary>
    public int AnzahlDsquDatensaetze
    {
        get
        {
            if (this._dsqu != null)
                return this._dsqu.Count();

            return this.DatensaetzeDsqu.Count();
        }
    }

    /// <summary>DSQU-Sätze.</summary>
    public IEnumerable<DatensatzDsqu> DatensaetzeDsqu
    {
        get
        {
            if (this._dsqu == null)
            {
                this._dsqu = this.Records.OfType<DatensatzDsqu>().ToList();
            }

            return this._dsqu;
        }
    }

    /// <summary>Anzahl der DSVV-Sätze.</summary>
    public int AnzahlDsvvDatensaetze
    {
        get
        {
            if (this._dsvv != null)
                return this._dsvv.Count();

            return this.DatensaetzeDsvv.Count();
        }
    }

    /// <summary>DSVV-Sätze.</summary>
    public IEnumerable<DatensatzDsvv> DatensaetzeDsvv
    {
        get
        {
            if (this._dsvv == null)
            {
                this._dsvv = this.Records.OfType<DatensatzDsvv>().ToList();
            }

            return this._dsvv;
        }
    }

    /// <summary>Anzahl der MVDS-Sätze.</summary>
    public int AnzahlMvdsDatensaetze
    {
        get
        {
            if (this._mvds != null)
                return this._mvds.Count();

            return this.DatensaetzeMvds.Count();
        }
    }

    /// <summary>MVDS-Sätze.</summary>
    public IEnumerable<DatensatzMvds> DatensaetzeMvds
    {
        get
        {
            if (this._mvds == null)
            {
                this._mvds = this.Records.OfType<DatensatzMvds>().ToList();
            }

            return this._mvds;
        }
    }

    /// <summary>Anzahl der DSER-Sätze.</summary>
    public int AnzahlDserDatensaetze
    {
        get
        {
            if (this._dser != null)
                return this._dser.Count();

            return this.DatensaetzeDser.Count();
        }
    }

    /// <summary>DSER-Sätze.</summary>
    public IEnumerable<DatensatzDser> DatensaetzeDser
    {
        get
        {
            if (this._dser == null)
            {
                this._dser = this.Records.OfType<DatensatzDser>().ToList();
            }

            return this._dser;
        }
    }

    /// <summary>Anzahl der DSKK-Sätze.</summary>
    public int AnzahlDskkDatensaetze
    {
        get
        {
            if (this._dskk != null)
                return this._dskk.Count();

            return this.DatensaetzeDskk.Count();
        }
    }

    /// <summary>DSKK-Sätze.</summary>
    public IEnumerable<DatensatzDskk> DatensaetzeDskk
    {
        get
        {
            if (this._dskk == null)
            {
                this._dskk = this.Records.OfType<DatensatzDskk>().ToList();
            }

            return this._dskk;
        }
    }

    /// <summary>DBFE-Bausteine.</summary>
    public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
    {
        get
        {
            if (this._dbfe == null)
            {
                // Gathers the Fehler blocks of all records in file order. The list is empty when
                // no record has any, which CreateProtocolEntry treats as success.
                this._dbfe = this.Records.SelectMany(x => x.Fehler).ToList();
            }

            return this._dbfe;
        }
    }

    /// <summary>Erzeugt einen Protokolleintrag anhand des Datensatzes.</summary>
    public EveMessageProtocol CreateProtocolEntry(string source)
    {
        // Last() throws InvalidOperationException when the file has no VOSZ, so a protocol entry
        // requires at least one.
        DatensatzVosz voszRecord = this.DatensaetzeVosz.Last();

        // A single DBFE block anywhere in the file marks the whole import as an error, e.g. one
        // faulty DSME among a hundred records.
        bool isError = this.DatenbausteineDbfe.Count() > 0;

        // Method converts VerfahrensKuerzel to the entity's enum by numeric value; FileName is
        // already stripped of its directory.
        EveMessageProtocol result = new EveMessageProtocol
        {
            Source = source,
            FileName = Path.GetFileName(this.FileName),
            FileNumber = voszRecord.LaufendeDateiNr,
            Action = "Import",
            Method = (EveMeldeDatenVerfahrensKuerzel)this.VerfahrensKuerzel,
            IsError = isError,
            StatusText = isError ? "Fehler" : "OK",
            Timestamp = DateTime.Now
        };

        /*
         * Absender und Empfänger-Daten vom Prüfprogram nicht berücksichtigen.
         */
        if (this.DatensaetzeVosz.Count() > 1)
        {
            // With two or more VOSZ records, the last one's sender becomes the destination and its
            // receiver the company number. This is the reverse of the single-VOSZ case.
            result.DestinationId = voszRecord.BetriebsNrAbsender;
            result.DestinationName = voszRecord.KurzbezeichnungAbsender;

            result.StandardCompanyNumber = voszRecord.BetriebsNrEmpfaenger;
        }
        else
        {
            // With exactly one VOSZ, the receiver is the destination and the sender the company
            // number, and DestinationName stays unset.
            result.DestinationId = voszRecord.BetriebsNrEmpfaenger;
            result.StandardCompanyNumber = voszRecord.BetriebsNrAbsender;
            
        }

        return result;
    }

    /// <summary>Gibt an, ob alle Datensätze erfolgreich ausgetauscht werden konnten.</summary>
    public bool IsAllSuccessful
    {
        get
        {
            // Only the last NCSZ is checked, and Last() throws if there is none. A DBFE counts as
            // success when its Fehler text starts with the seven characters of
            // DatensatzNcsz.ErrorCodeSuccess. The length check keeps Substring from throwing on
            // shorter texts.
            IEnumerable<DatenbausteinDbfe> dbfeSuccess = this.DatensaetzeNcsz.Last().DatenbausteineDbfe.Where(
                x => !string.IsNullOrWhiteSpace(x.Fehler) && x.Fehler.Length >= 7
                     && x.Fehler.Substring(0, 7) == DatensatzNcsz.ErrorCodeSuccess);

            // True once any matching DBFE exists, even if other DBFEs on the same NCSZ report
            // errors.
            return dbfeSuccess.Any();
        }
    }

    #endregion

    #region Private Methods

    public IEnumerable<IDatensatz> Records
    {
        get
        {
            if (this._records == null)
            {
                // Whitespace-only lines are skipped because CreateRecord would reject them. An
                // unknown prefix on any other line throws out of ToList before the assignment, so
                // _records stays null and the next read parses again.
                this._records = (from x in this.Lines
                    where string.IsNullOrWhiteSpace(x) == false
                    select CreateRecord(this, x, this.VerfahrensKuerzel)).ToList();
            }

            return this._records;
        }
    }

    public static IDatensatz CreateRecord(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel verfahren)
    {
        // A line shorter than four characters has no type code to read, e.g. "DSK" throws here.
        if (string.IsNullOrWhiteSpace(satz) || satz.Length < 4)
            throw new ArgumentOutOfRangeException(
                "satz", "Der Datensatz darf nicht leer sein und muss mindestens eine Länge von 4 haben.");

        // Upper-casing makes the prefix match case-insensitive, so "vosz..." yields a
        // DatensatzVosz. DSAE records are created but have no typed accessor; they appear only in
        // Records and in the DBFE collection.
        switch (satz.Substring(0, 4).ToUpper())
        {
            case "BW02":
                return new DatensatzBw02(owner, satz, verfahren);
            case "DSAE":
                return new DatensatzDsae(owner, satz, verfahren);
            case "DSBD":
                return new DatensatzDsbd(owner, satz, verfahren);
            case "DSBE":
                return new DatensatzDsbe(owner, satz, verfahren);
            case "DSER":
                return new DatensatzDser(owner, satz, verfahren);
            case "DSKK":
                return new DatensatzDskk(owner, satz, verfahren);
            case "DSKO":
                return new DatensatzDsko(owner, satz, verfahren);
            case "DSME":
                return new DatensatzDsme(owner, satz, verfahren);
            case "DSQU":
                return new DatensatzDsqu(owner, satz, verfahren);
            case "DSVV":
                return new DatensatzDsvv(owner, satz, verfahren);
            case "MVDS":
                return new DatensatzMvds(owner, satz, verfahren);
            case "NCSZ":
                return new DatensatzNcsz(owner, satz, verfahren);
            case "VOSZ":
                return new DatensatzVosz(owner, satz, verfahren);
        }

        // Any other prefix, e.g. "ABCD", ends here, and the message shows the prefix as it was
        // written in the line.
        throw new ArgumentOutOfRangeException("satz", string.Format("Unbekannter Datensatz-Typ {0}.", satz.Substring(0, 4)));
    }

    #endregion
}
}
