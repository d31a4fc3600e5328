/*
 * Static extension helpers that sort reporting files and transmissions into transfer procedures
 * and payload formats, build and parse data-container file names, and read packages and error
 * flags out of ExtraStandard responses. They also look up receiver names through NHibernate,
 * record transfer attempts, and split acknowledgement requests into batches. For a transmission,
 * GetTransferMethod keeps the stored procedure unless it is ExtraStandard. In that case it loads
 * the file through GetFile and decides from the file's content. AddTransfer changes the
 * transmission's transfer set and the session passed in, but never flushes or commits it.
 */
namespace Eve.Uebertragung
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quanedex.Common;
    using Quanedex.Common.DbUtil;
    using Quanedex.Common.Storage.Blob;
    using Quanedex.Entities;
    using Quanedex.RvBea;

    using Eve.MeldeDaten;
    using Eve.MeldeDaten.Abtractions;
    using Eve.Uebertragung.ExtraSvMeldung;

    using ExtraStandard;
    using ExtraStandard.Extra14;

    using NHibernate;
    using NHibernate.Linq;

    using SocialInsurance.Germany.Messages.Pocos;

    public static class TransferUtilities
    {
        public static bool IsDsrvMessage(MessageInfo mdd)
        {
            // True as soon as any record in one of the four DSME record lists has GD equal to 20.
            // The lists are checked in the order written, and evaluation stops at the first match.
            return mdd.Message.DSMEV02.Any(x => x.GD == 20) || mdd.Message.DSMEV03.Any(x => x.GD == 20)
                   || mdd.Message.DSMEV04.Any(x => x.GD == 20) || mdd.Message.DSMEV05.Any(x => x.GD == 20);
        }

        public static EveFileInfo GetFile(this EveDatenSendung transmission)
        {
            return GetFile(transmission.MeldeDaten);
        }

        public static EveFileInfo GetFile(this EveMeldeDaten transmissionData)
        {
            // GetTransferMethod tests the returned object against MessageInfo, so the concrete
            // type that FromBytes produces decides which branch classifies the file.
            return EveFileInfo.FromBytes(transmissionData.Daten, transmissionData.DateiName);
        }

        public static FilePayloadType GetPayloadType(this EveDatenSendung transmission)
        {
            // Only these four stored procedures have a known format. ExtraStandard and every other
            // value give Unknown.
            switch (transmission.Verfahren)
            {
                case EveUebertragungsVerfahren.DsrvDehEnsFehlermeldungen:
                case EveUebertragungsVerfahren.TdgFehlermeldungen: return FilePayloadType.DskoBased;
                case EveUebertragungsVerfahren.RvBeaDrittutility:
                case EveUebertragungsVerfahren.RvBeaSozialversicherung: return FilePayloadType.XmlBased;
            }

            return FilePayloadType.Unknown;
        }

        public static FilePayloadType GetPayloadType(this EveMeldeDatenVerfahrensKuerzel kuerzel)
        {
            // Codes that appear in neither list, in either direction, give Unknown.
            switch (kuerzel)
            {
                case EveMeldeDatenVerfahrensKuerzel.AOK:
                case EveMeldeDatenVerfahrensKuerzel.BKK:
                case EveMeldeDatenVerfahrensKuerzel.BZD:
                case EveMeldeDatenVerfahrensKuerzel.EEX:
                case EveMeldeDatenVerfahrensKuerzel.EFT:
                case EveMeldeDatenVerfahrensKuerzel.GKV:
                case EveMeldeDatenVerfahrensKuerzel.GKVMELD:
                case EveMeldeDatenVerfahrensKuerzel.IKK:
                case EveMeldeDatenVerfahrensKuerzel.IMS:
                case EveMeldeDatenVerfahrensKuerzel.KKH:
                case EveMeldeDatenVerfahrensKuerzel.KRV:
                case EveMeldeDatenVerfahrensKuerzel.KVL:
                case EveMeldeDatenVerfahrensKuerzel.PKV:
                case EveMeldeDatenVerfahrensKuerzel.PMD:
                case EveMeldeDatenVerfahrensKuerzel.DUA:
                case EveMeldeDatenVerfahrensKuerzel.BNA:
                case EveMeldeDatenVerfahrensKuerzel.AAG:
                case EveMeldeDatenVerfahrensKuerzel.BEA:
                case EveMeldeDatenVerfahrensKuerzel.UV:
                case EveMeldeDatenVerfahrensKuerzel.Storno:
                case EveMeldeDatenVerfahrensKuerzel.Korr:
                case EveMeldeDatenVerfahrensKuerzel.Uub:
                case EveMeldeDatenVerfahrensKuerzel.Aaeg:
                case EveMeldeDatenVerfahrensKuerzel.Insolv:
                case EveMeldeDatenVerfahrensKuerzel.DEUEV:
                case EveMeldeDatenVerfahrensKuerzel.VSA: return FilePayloadType.DskoBased;
                case EveMeldeDatenVerfahrensKuerzel.A101:
                case EveMeldeDatenVerfahrensKuerzel.A104:
                case EveMeldeDatenVerfahrensKuerzel.A131:
                case EveMeldeDatenVerfahrensKuerzel.A133: return FilePayloadType.XmlBased;
            }

            return FilePayloadType.Unknown;
        }

        public static bool IsRvBea(this EveMeldeDatenVerfahrensKuerzel kuerzel)
        {
            // This is the same set of four codes that GetPayloadType maps to XmlBased, so the two
            // switches must be changed together.
            switch (kuerzel)
            {
                case EveMeldeDatenVerfahrensKuerzel.A101:
                case EveMeldeDatenVerfahrensKuerzel.A104:
                case EveMeldeDatenVerfahrensKuerzel.A131:
                case EveMeldeDatenVerfahrensKuerzel.A133: return true;
            }

            return false;
        }

        public static string GetPackageProcedure(this EveFileInfo file)
        {
            return file.Verfahren.ToString();
        }

        public static IEnumerable<string> GetResponsePackageProcedures(this EveFileInfo file)
        {
            // A lazy iterator. A101 submissions expect both A101 and A104 responses, and A131
            // submissions expect A131 and A133. Any other code expects only responses of its own
            // procedure name.
            switch (file.Verfahren)
            {
                case EveMeldeDatenVerfahrensKuerzel.A101:
                    yield return EveMeldeDatenVerfahrensKuerzel.A101.ToString();
                    yield return EveMeldeDatenVerfahrensKuerzel.A104.ToString();
                    break;
                case EveMeldeDatenVerfahrensKuerzel.A131:
                    yield return EveMeldeDatenVerfahrensKuerzel.A131.ToString();
                    yield return EveMeldeDatenVerfahrensKuerzel.A133.ToString();
                    break;
                default: yield return file.Verfahren.ToString(); break;
            }
        }

        public static EveUebertragungsVerfahren GetTransferMethod(this EveFileInfo file)
        {
            // Overwritten by TryGetInfo in the case guard below.
            var type = PayloadInfo.Invalid;
            switch (file)
            {
                // This case must stay ahead of the general EveFileInfo case, because otherwise
                // message files would go through the payload parser. The DSRV check runs before
                // the configuration check.
                case MessageInfo mdd:
                    if (IsDsrvMessage(mdd))
                        return EveUebertragungsVerfahren.DsrvDehEnsFehlermeldungen;

                    var receiver = mdd.Kommunikationssatz.BetriebsnummerEmpfaenger;
                    // The receiver's Betriebsnummer decides, through the configuration, whether
                    // direct submission is possible. If it is not, the file is routed to
                    // TdgFehlermeldungen.
                    if (!ExtraSvKonfig.UebertragungMoeglich(mdd, receiver, out var _))
                        return EveUebertragungsVerfahren.TdgFehlermeldungen;
                    return EveUebertragungsVerfahren.ExtraStandard;

                // Reached for any non-null file that is not a MessageInfo. A null file matches no
                // type pattern. When TryGetInfo fails, or the procedure is not listed, execution
                // breaks out and the method returns NichtUnterstützt.
                case EveFileInfo data when Payload.TryGetInfo(data.Data, out type):
                    switch (type.Verfahren)
                    {
                        case Verfahren.A101:
                        case Verfahren.A104:
                        case Verfahren.A131:
                        case Verfahren.A133:
                            // The payload is deserialized only to read the lead record. If either
                            // the sender or the receiver number equals the DSRV receiver ID, the
                            // file goes to RvBeaDrittutility; otherwise it goes to
                            // RvBeaSozialversicherung.
                            var bean = Payload.GetFactory(type).FromXml(data.Data);
                            if (bean.Vorlaufsatz.Empfaengernummer == Dsrv.DsrvTransferMethodHandler.ReceiverID
                                || bean.Vorlaufsatz.Absendernummer == Dsrv.DsrvTransferMethodHandler.ReceiverID)
                                return EveUebertragungsVerfahren.RvBeaDrittutility;
                            return EveUebertragungsVerfahren.RvBeaSozialversicherung;

                        case Verfahren.A100: return EveUebertragungsVerfahren.RvBeaDrittutility;
                    }

                    break;
            }

            return EveUebertragungsVerfahren.NichtUnterstützt;
        }

        public static EveUebertragungsVerfahren GetTransferMethod(this EveDatenSendung transmission)
        {
            // A stored ExtraStandard is refined by looking at the file content. Every other stored
            // procedure is returned unchanged.
            return transmission.Verfahren != EveUebertragungsVerfahren.ExtraStandard
                ? transmission.Verfahren
                : GetFile(transmission).GetTransferMethod();
        }

        public static bool ParseDataContainerName(
            string fileName,
            out bool isTest,
            out EveMeldeDatenVerfahrensKuerzel method,
            out int fileNumber)
        {
            // Every out parameter must be set before the early returns below. After a late
            // failure, isTest or method may still hold partly parsed values.
            isTest = false;
            method = default;
            fileNumber = 0;

            // Expected layout: E or T, then a three-letter procedure code, then the file number.
            // Example: "ebkk0000123.xml" becomes "EBKK0000123", so isTest is false, method is BKK,
            // and "0000123" is trimmed to "123", giving 123. Names shorter than eight characters,
            // or null, return false.
            var dname = Path.GetFileNameWithoutExtension(fileName)?.ToUpperInvariant();
            if (dname == null || dname.Length < 8)
                return false;

            switch (dname[0])
            {
                case 'E': isTest = false; break;
                case 'T': isTest = true; break;
                default: return false;
            }

            // The code is matched against the upper-cased name, so it only succeeds for enum
            // members spelled in capitals.
            if (!Enum.TryParse(dname.Substring(1, 3), out method))
                return false;

            if (!int.TryParse(dname.Substring(4).TrimStart('0'), out fileNumber))
                return false;
            return true;
        }

        public static string GetDataContainerName(this EveMeldeDatenVerfahrensKuerzel method, int dateinummer,
            bool isTest)
        {
            // "D6" sets a minimum of six digits. Example: BKK, 42, test gives "TBKK0000042".
            // Numbers above 999999 keep all their digits, which makes the name longer.
            var fileNumberString = dateinummer.ToString("D6");
            return
                $"{(isTest ? "T" : "E")}{method.ToString().ToUpper()}0{fileNumberString}"; // 0 bedeutet Abgabe an xSv
        }

        public static string GetDataContainerName(this EveMeldeDatenVerfahrensKuerzel method, string fileNumber,
            bool isTest)
        {
            // Left-pads the trimmed number to six characters with zeros, and keeps longer strings
            // as they are. Example: " 17 " becomes "000017".
            fileNumber = fileNumber.Trim();
            if (fileNumber.Length < 6)
                fileNumber = new string('0', 6 - fileNumber.Length) + fileNumber;

            return
                $"{(isTest ? "T" : "E")}{method.ToString().ToUpper()}0{fileNumber}"; // 0 bedeutet Abgabe an xSv
        }

        public static string GetDataContainerName(this IVoszInfo vosz, EveMeldeDatenVerfahrensKuerzel method,
            bool isTest)
        {
            // Calls whichever overload matches the type of Dateinummer.
            return GetDataContainerName(method, vosz.Dateinummer, isTest);
        }

        public static string GetDataContainerName(this string fileName)
        {
            // Rebuilds an existing name in canonical form. Only a leading T, in either case, marks
            // a test file; any other first character is treated as E. The procedure is parsed
            // ignoring case, and Enum.Parse throws for unknown codes. The number starts at index
            // 5, skipping the separator digit at index 4. Example: "tbkk0000042.xml" gives
            // "TBKK0000042".
            var dname = Path.GetFileNameWithoutExtension(fileName);
            var isTest = dname.StartsWith("T", StringComparison.OrdinalIgnoreCase);
            var method =
                (EveMeldeDatenVerfahrensKuerzel)Enum.Parse(typeof(EveMeldeDatenVerfahrensKuerzel), dname.Substring(1, 3),
                    true);
            var fileNumber = dname.Substring(5);

            return method.GetDataContainerName(fileNumber, isTest);
        }

        public static string GetDataContainerName(this PackageResponseType package)
        {
            // Returns null when the package or its plug-in list is missing.
            if (package?.PackagePlugIns?.Any == null)
                return null;

            // SingleOrDefault throws if a package carries more than one DataSourceType plug-in.
            var dataSource = package.PackagePlugIns.Any.OfType<DataSourceType>().SingleOrDefault();
            if (dataSource?.DataContainer == null)
                return null;

            return dataSource.DataContainer.name;
        }

        public static IEnumerable<PackageResponseType> GetPackages(this TransportResponseType response)
        {
            var result = new List<PackageResponseType>();
            // A response whose body has no items gives an empty list rather than null.
            if (response.TransportBody.Items == null)
                return result;

            // Keeps a package if it has body items, or if at least one report flag has a code
            // other than I002. A package with no body whose flags are all I002, or code-less, is
            // dropped.
            result.AddRange(
                response.TransportBody.Items.OfType<PackageResponseType>()
                   .Where(
                        x => x.PackageBody.Items != null || x.PackageHeader.ResponseDetails.Report.Flag.Any(
                                 y => y.Code != null && y.Code.Value != "I002")));
            return result;
        }

        public static DateTime GetCreationTimestamp(this MessageInfo file)
        {
            return file.Kommunikationssatz.Erstellungsdatum;
        }

        public static string GetName(string bn, ISession session)
        {
            string name = null;
            try
            {
                // Takes the Name1 of the matching Annahmestelle with the lowest Id. If nothing
                // matches, or the query throws, the result is null, because the catch swallows
                // every exception.
                name = session.Query<Annahmestelle>()
                   .Where(annahmeStelle => annahmeStelle.Betriebsnummer == bn).OrderBy(annahmeStelle => annahmeStelle.Id)
                   .Select(annahmeStelle => annahmeStelle.Name1).FirstOrDefault();
            }
            catch
            {
            }

            return name;
        }

        public static string GetReceiverName(this IDskoInfo dsko, ISession session)
        {
            return GetName(dsko.BetriebsnummerEmpfaenger, session);
        }

        public static string GetReceiverName(this MessageInfo file, ISession session)
        {
            return GetReceiverName(file.Kommunikationssatz, session);
        }

        public static string GetReceiverName(this EveFileInfo file, ISession session)
        {
            // Files that are not MessageInfo give null.
            return file is MessageInfo f ? GetReceiverName(f, session) : default;
        }

        public static string GetMessage(this IEnumerable<ExtraFlag> errors)
        {
            // Joins the flag texts with CRLF. An empty sequence gives an empty string. The two
            // overloads below do the same for the other flag types.
            return string.Join("\r\n", errors.Select(x => x.Text));
        }

        public static string GetMessage(this IEnumerable<FlagType> errors)
        {
            return string.Join("\r\n", errors.Select(x => x.Text.Value));
        }

        public static string GetMessage(this IEnumerable<FlagType1> errors)
        {
            return string.Join("\r\n", errors.Select(x => x.Text.Value));
        }

        public static ExtraMessageId GetExtraMessageId(this EveDatenSendung transmission)
        {
            return new ExtraMessageId(transmission);
        }

        public static ExtraMessageId GetExtraMessageId(this EveMeldeDaten message)
        {
            return new ExtraMessageId(message);
        }

        public static IEnumerable<DBFE> GetDbfeRecords(this IDatensatz record)
        {
            return record.DBFE;
        }

        public static IEnumerable<DBFE> GetDbfeRecords(this MessageInfo file)
        {
            return file.Message.Datensaetze.SelectMany(x => x.DBFE);
        }

        public static bool IsError(this DBFE block)
        {
            return !IsSuccess(block);
        }

        public static bool IsSuccess(this DBFE block)
        {
            // A block counts as a success only if FE is exactly "NCSZH10" or starts with "NCSZH10"
            // followed by a space. So a value such as "NCSZH101" counts as an error. IsError is
            // the exact negation.
            return block.FE.StartsWith("NCSZH10 ") || block.FE == "NCSZH10";
        }

        public static IEnumerable<DBFE> GetDbfeRecordsWithErrors(this IDatensatz record)
        {
            return GetDbfeRecords(record).Where(x => IsError(x));
        }

        public static IEnumerable<DBFE> GetDbfeRecordsWithErrors(this MessageInfo file)
        {
            return GetDbfeRecords(file).Where(x => IsError(x));
        }

        internal static EveUebertragung AddTransfer(
            ExtraSvStep step,
            ISession session,
            string requestId,
            EveDatenSendung transmission,
            byte[] request,
            byte[] response,
            bool isSuccess,
            EveUebertragungsArt type,
            bool isTransferStepFinished,
            bool? writeBlob = null)
        {
            // Created on first use. Because this is a SortedSet, EveUebertragung instances must be
            // comparable, and the position of the new record depends on that ordering.
            if (transmission.Uebertragungen == null)
                transmission.Uebertragungen = new SortedSet<EveUebertragung>();

            // Clears the finished flag on earlier transfers of the same kind. Afterwards, only the
            // record added below can hold the flag for this kind, and it does so only when
            // isTransferStepFinished is true.
            var previous = transmission.Uebertragungen.Where(x => x.Art == type && x.UebertragungsSchrittAbgeschlossen);
            foreach (var p in previous)
                p.UebertragungsSchrittAbgeschlossen = false;

            // The blob paths are grouped by step, transmission id and request id. The record
            // stores these paths even when nothing is uploaded.
            var requestFileName = $"{step}/{transmission.EveDatenSendungId}/{requestId}/request.xml";
            var responseFileName = $"{step}/{transmission.EveDatenSendungId}/{requestId}/response.xml";
            // An explicit writeBlob wins. When it is null, the configuration flag decides whether
            // request and response bytes are archived.
            if (writeBlob ?? DConfiguration.OluempLogExtraTransmissions)
            {
                using (var blobClient = new BlobClient(DatabaseHelper.SessionFactory))
                {
                    var container = blobClient.GetContainerReference("ExtraTransmissions");
                    container.CreateIfNotExists();
                    container.GetBlobReference(requestFileName).UploadFromStream(new MemoryStream(request));
                    container.GetBlobReference(responseFileName).UploadFromStream(new MemoryStream(response));
                }
            }

            var u = new EveUebertragung
                        {
                            DatenSendung = transmission,
                            Timestamp = DateTime.Now,
                            Daten1 = requestFileName,
                            Daten2 = responseFileName,
                            Erfolg = isSuccess,
                            Art = type,
                            UebertragungsSchrittAbgeschlossen = isTransferStepFinished
                        };
            transmission.Uebertragungen.Add(u);
            // The new record is saved before the parent is saved or updated. Neither call flushes
            // or commits, so persistence depends on the caller's session and transaction.
            session.Save(u);
            session.SaveOrUpdate(transmission);
            return u;
        }

        public static IEnumerable<IReadOnlyCollection<EveServerFeedback>> CreateAcknowledgePackages(
            this IReadOnlyCollection<EveServerFeedback> ackRequests,
            int? receiverLimit,
            int? fileLimit)
        {
            // A lazy iterator that runs in rounds until no requests remain. Within a round,
            // requests are grouped per Mandant, and the groups are passed through Partition with
            // receiverLimit; a null limit means no limit. Each partition yields one package.
            while (ackRequests.Any())
            {
                var grouped = ackRequests.GroupBy(x => x.Mandant.Id)
                    ;
                var remaingingRequests = new List<EveServerFeedback>();
                foreach (var group in grouped.Partition(receiverLimit ?? int.MaxValue))
                {
                    var paket = new List<EveServerFeedback>();
                    foreach (var mgroup in group)
                    {
                        var isFirst = true;
                        // Each Mandant contributes only its first Buffer chunk, of at most
                        // fileLimit requests, to the current package. Later chunks wait for the
                        // next round. A null fileLimit puts all of that Mandant's requests into
                        // this package.
                        foreach (var chunk in mgroup.Buffer(fileLimit ?? int.MaxValue))
                        {
                            if (isFirst)
                            {
                                paket.AddRange(chunk);
                                isFirst = false;
                            }
                            else
                            {
                                remaingingRequests.AddRange(chunk);
                            }
                        }
                    }

                    yield return paket;
                }

                // The deferred requests become the input of the next round. When none were
                // deferred, the loop ends.
                ackRequests = remaingingRequests;
            }
        }
    }
}
