/*
 * Parses a fixed-format, record-based message into typed record objects. The three Read overloads
 * for bytes and strings only turn their input into a TextReader and pass it to Read(TextReader).
 * That method reads the records in a fixed order: one or more header records (VOSZ), an optional
 * communication record (DSKO), the data records, then trailer records (NCSZ). Each record is
 * sorted into a per-type list by its BeanIO record name. EveFileInfo.FromBytes passes DSKO-based
 * payloads to Read(byte[]), and MessageInfo.Create builds on the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BeanIO;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.AAG;
using SocialInsurance.Germany.Messages.Pocos.BNA;
using SocialInsurance.Germany.Messages.Pocos.ELENA;
using SocialInsurance.Germany.Messages.Pocos.UV;


namespace Eve.MeldeDaten
{
	public class Message
	{
		/// <summary>
		/// True when a DSKO-v02 or DSKO-v04 record came right after the header records, set from
		/// the number of versions in the lookup built in Read.
		/// </summary>
		public bool HatKommunikationssatz { get; private set; }
		public IReadOnlyList<VOSZ> VorlaufsatzV01 { get; private set; }
		public IReadOnlyList<VOSZ05> VorlaufsatzBeitragsnachweisV05 { get; private set; }
		public IReadOnlyList<VOSZ06> VorlaufsatzBeitragsnachweisV06 { get; private set; }
		/// <summary>
		/// Null when the message has no DSKO-v02 record; KommunikationV04 is null in the same way,
		/// so at most one of the two is set.
		/// </summary>
		public DSKO02 KommunikationV02 { get; private set; }
		public DSKO04 KommunikationV04 { get; private set; }
		public IReadOnlyList<BW0209> BW02V09 { get; private set; }
		public IReadOnlyList<BW0210> BW02V10 { get; private set; }
		public IReadOnlyList<BW0211> BW02V11 { get; private set; }
		public IReadOnlyList<BW0212> BW02V12 { get; private set; }
		public IReadOnlyList<DSAE> DSAEV01 { get; private set; }
		public IReadOnlyList<DSBD01> DSBDV01 { get; private set; }
		public IReadOnlyList<DSBD02> DSBDV02 { get; private set; }
		public IReadOnlyList<DSBD03> DSBDV03 { get; private set; }
		public IReadOnlyList<DSBE01> DSBEV01 { get; private set; }
		public IReadOnlyList<DSBE0201> DSBEV0201 { get; private set; }
		public IReadOnlyList<DSBE03> DSBEV03 { get; private set; }
		public IReadOnlyList<DSBE04> DSBEV04 { get; private set; }
		public IReadOnlyList<DSKK01> DSKKV01 { get; private set; }
		public IReadOnlyList<DSKK02> DSKKV02 { get; private set; }
		public IReadOnlyList<DSME02> DSMEV02 { get; private set; }
		public IReadOnlyList<DSME0301> DSMEV03 { get; private set; }
		public IReadOnlyList<DSME04> DSMEV04 { get; private set; }
		public IReadOnlyList<DSME05> DSMEV05 { get; private set; }
		public IReadOnlyList<DSQU> DSQUV01 { get; private set; }
		/// <summary>
		/// Filled from records named "DSVV-v01", while DSVVV01 below takes "ELENA-DSVV-v01"; the
		/// property names do not match the record names one to one.
		/// </summary>
		public IReadOnlyList<DSVV01> DEUEV_DSVVV01 { get; private set; }
		public IReadOnlyList<DSVV> DSVVV01 { get; private set; }
		public IReadOnlyList<MVDS> MVDSV01 { get; private set; }
		public IReadOnlyList<DSER02> DSERV02 { get; private set; }
		public IReadOnlyList<DSER03> DSERV03 { get; private set; }
		public IReadOnlyList<DSER04> DSERV04 { get; private set; }
		public IReadOnlyList<DSER05> DSERV05 { get; private set; }
		public IReadOnlyList<DSRA01> DSRAV01 { get; private set; }
		public IReadOnlyList<DSRA02> DSRAV02 { get; private set; }
		public IReadOnlyList<DSAS0101> DSAS0101 { get; private set; }
		public IReadOnlyList<DSSD01> DSSD01 { get; private set; }
		public IReadOnlyList<DSLN0101> DSLN0101 { get; private set; }
		public IReadOnlyList<DBBM> DBBM { get; private set; }
		public IReadOnlyList<NCSZ06> NachlaufsatzBeitragsnachweisV06 { get; private set; }
		public IReadOnlyList<NCSZ05> NachlaufsatzBeitragsnachweisV05 { get; private set; }
		public IReadOnlyList<NCSZ> NachlaufsatzV01 { get; private set; }

		/// <summary>
		/// Every parsed record in input order, headers, communication, data and trailers alike, so
		/// it holds the same objects as all the typed lists together.
		/// </summary>
		public IReadOnlyList<IDatensatz> Datensaetze { get; private set; }

		/// <summary>
		/// The full decoded text, read completely before parsing so it can be kept next to the
		/// parsed records.
		/// </summary>
		public string SourceData { get; private set; }

		/// <summary>
		/// Liest die satzweise kodierte Message aus <code>data</code> und übersetzt sie in eine .NET-Repräsentation.
		/// </summary>
		/// <param name="data">Die UTF-8-kodierte Nachricht</param>
		/// <returns>Die 1:1 gemappte Datensatzrepräsentation der Message.</returns>
		public static Message Read(byte[] data)
		{
			// Uses the encoding set in EveConvert.MessageEncoding; callers whose data uses another
			// encoding must call Read(byte[], Encoding).
			return Read(data, EveConvert.MessageEncoding);
		}

		public static Message Read(string data)
		{
			// The StringReader is disposed after Read(TextReader) returns, and that is safe
			// because the parsed text is then kept in SourceData.
			using (var textReader = new StringReader(data))
			{
				return Read(textReader);
			}
		}

		/// <summary>
		/// Liest die satzweise kodierte Message aus <code>data</code> und übersetzt sie in eine .NET-Repräsentation.
		/// </summary>
		/// <param name="data">Die kodierte Nachricht</param>
		/// <param name="encoding">Die vom Erzeuger angegebe Kodierung.</param>
		/// <returns>Die 1:1 gemappte Datensatzrepräsentation der Message.</returns>
		public static Message Read(byte[] data, Encoding encoding)
		{
			// The StreamReader wraps the whole array in memory, and disposing it also disposes the
			// MemoryStream.
			using (var textReader = new StreamReader(new MemoryStream(data), encoding))
			{
				return Read(textReader);
			}
		}

		/// <summary>
		/// The first record must be a VOSZ record, and any record name not handled in a section's
		/// switch throws NotSupportedException, so unknown record versions reject the whole
		/// message.
		/// </summary>
		public static Message Read(TextReader textReader)
		{
			var vorlaufsaetze = new List<VOSZ>();
			var vorlaufsaetzeBNA5 = new List<VOSZ05>();
			var vorlaufsaetzeBNA6 = new List<VOSZ06>();
			var bw02v09 = new List<BW0209>();
			var bw02v10 = new List<BW0210>();
			var bw02v11 = new List<BW0211>();
			var bw02v12 = new List<BW0212>();
			var dsaev01 = new List<DSAE>();
			var dsbdv01 = new List<DSBD01>();
			var dsbdv02 = new List<DSBD02>();
			var dsbdv03 = new List<DSBD03>();
			var dsbev01 = new List<DSBE01>();
			var dsbev02 = new List<DSBE0201>();
			var dsbev03 = new List<DSBE03>();
			var dsbev04 = new List<DSBE04>();
			var dsser02 = new List<DSER02>();
			var dsser03 = new List<DSER03>();
			var dsser04 = new List<DSER04>();
			var dsser05 = new List<DSER05>();
			var dsera01 = new List<DSRA01>();
			var dsera02 = new List<DSRA02>();
			var dskkv01 = new List<DSKK01>();
			var dskkv02 = new List<DSKK02>();
			var dsmev02 = new List<DSME02>();
			var dsmev03 = new List<DSME0301>();
			var dsmev04 = new List<DSME04>();
			var dsmev05 = new List<DSME05>();
			var dsquv01 = new List<DSQU>();
			var deueV1 = new List<DSVV01>();
			var dsvvV1 = new List<DSVV>();
			var mvdsv01 = new List<MVDS>();
			var dsasv01 = new List<DSAS0101>();
			var dssdv01 = new List<DSSD01>();
			var dslnv01 = new List<DSLN0101>();
			var dbbm = new List<DBBM>();
			var nachlaufsaetze = new List<NCSZ>();
			var nachlaufsaetzeBNA5 = new List<NCSZ05>();
			var nachlaufsaetzeBNA6 = new List<NCSZ06>();
			var datenSaetze = new List<IDatensatz>();
			// Communication records are collected with their version so they can later be grouped
			// into a lookup and cast to DSKO02 or DSKO04.
			var kommunikationSaetze = new List<Tuple<Version, IDatensatz>>();

			// The parser reads from a new StringReader over this string, not from the caller's
			// reader, so the raw text stays available afterwards.
			var dataStr = textReader.ReadToEnd();

			// The reader layout is taken from the stream factory's "super-message" definition,
			// whose record names are the case labels below.
			var reader = EveMain.StreamFactory.CreateReader("super-message", new StringReader(dataStr));
			try
			{
				// Records are read one ahead: each section ends holding the first record of the
				// next section in datensatz, and the next section handles that record.
				IDatensatz datensatz = (IDatensatz)reader.Read();
				do
				{
					datenSaetze.Add(datensatz);
					switch (reader.RecordName)
					{
						case "VOSZ-v01":
							vorlaufsaetze.Add((VOSZ)datensatz);
							break;
						case "VOSZ-BNA-v05":
							vorlaufsaetzeBNA5.Add((VOSZ05)datensatz);
							break;
						case "VOSZ-BNA-v06":
							vorlaufsaetzeBNA6.Add((VOSZ06)datensatz);
							break;
						default:
							throw new NotSupportedException();
					}
					// The loop condition tests the name of the record just read, so when the first
					// non-VOSZ record arrives it is left for the DSKO check or the data loop.
					datensatz = (IDatensatz)reader.Read();
				} while (reader.RecordName.StartsWith("VOSZ-"));

				// At most one communication record is taken; a second DSKO record would reach the
				// data loop and throw there, since that loop has no DSKO case.
				if (reader.RecordName.StartsWith("DSKO-"))
				{
					datenSaetze.Add(datensatz);
					switch (reader.RecordName)
					{
						case "DSKO-v02":
							kommunikationSaetze.Add(Tuple.Create(new Version(2, 0), datensatz));
							break;
						case "DSKO-v04":
							kommunikationSaetze.Add(Tuple.Create(new Version(4, 0), datensatz));
							break;
						default:
							throw new NotSupportedException();
					}
					datensatz = (IDatensatz)reader.Read();
				}

				// Data records of any type may come in any order and any mix until the first
				// record whose name starts with "NCSZ-".
				while (!reader.RecordName.StartsWith("NCSZ-"))
				{
					datenSaetze.Add(datensatz);
					switch (reader.RecordName)
					{
						case "BW02-v09":
							bw02v09.Add((BW0209)datensatz);
							break;
						case "BW02-v10":
							bw02v10.Add((BW0210)datensatz);
							break;
						case "BW02-v11":
							bw02v11.Add((BW0211)datensatz);
							break;
						case "BW02-v12":
							bw02v12.Add((BW0212)datensatz);
							break;
						case "DSAE-v01":
							dsaev01.Add((DSAE)datensatz);
							break;
						case "DSBD-v01":
							dsbdv01.Add((DSBD01)datensatz);
							break;
						case "DSBD-v02":
							dsbdv02.Add((DSBD02)datensatz);
							break;
						case "DSBD-v03":
							dsbdv03.Add((DSBD03)datensatz);
							break;
						case "DSBE-v01":
							dsbev01.Add((DSBE01)datensatz);
							break;
						case "DSBE-v0201":
							dsbev02.Add((DSBE0201)datensatz);
							break;
						case "DSBE-v03":
							dsbev03.Add((DSBE03)datensatz);
							break;
						case "DSBE-v04":
							dsbev04.Add((DSBE04)datensatz);
							break;
						case "DSER-v02":
							dsser02.Add((DSER02)datensatz);
							break;
						case "DSER-v03":
							dsser03.Add((DSER03)datensatz);
							break;
						case "DSER-v04":
							dsser04.Add((DSER04)datensatz);
							break;
						case "DSER-v05":
							dsser05.Add((DSER05)datensatz);
							break;
						case "DSKK-v01":
							dskkv01.Add((DSKK01)datensatz);
							break;
						case "DSKK-v02":
							dskkv02.Add((DSKK02)datensatz);
							break;
						case "DSME-v02":
							dsmev02.Add((DSME02)datensatz);
							break;
						case "DSME-v0301":
							dsmev03.Add((DSME0301)datensatz);
							break;
						case "DSME-v04":
							dsmev04.Add((DSME04)datensatz);
							break;
						case "DSME-v05":
							dsmev05.Add((DSME05)datensatz);
							break;
						case "DSQU-v01":
							dsquv01.Add((DSQU)datensatz);
							break;
						case "DSVV-v01":
							deueV1.Add((DSVV01)datensatz);
							break;
						case "ELENA-DSVV-v01":
							dsvvV1.Add((DSVV)datensatz);
							break;
						case "ELENA-MVDS-v01":
							mvdsv01.Add((MVDS)datensatz);
							break;
						case "DSRA-v01":
							dsera01.Add((DSRA01)datensatz);
							break;
						case "DSRA-v02":
							dsera02.Add((DSRA02)datensatz);
							break;
						case "DSAS-v0101":
							dsasv01.Add((DSAS0101)datensatz);
							break;
						case "DSSD-v01":
							dssdv01.Add((DSSD01)datensatz);
							break;
						case "DSLN-v0101":
							dslnv01.Add((DSLN0101)datensatz);
							break;
						case "DBBM":
							dbbm.Add((DBBM)datensatz);
							break;
						default:
							throw new NotSupportedException();
					}
					datensatz = (IDatensatz)reader.Read();
				}
				// The null check ends the trailer loop once the reader has no more records to
				// report.
				while (reader.RecordName != null && reader.RecordName.StartsWith("NCSZ-"))
				{
					datenSaetze.Add(datensatz);
					switch (reader.RecordName)
					{
						case "NCSZ-v01":
							nachlaufsaetze.Add((NCSZ)datensatz);
							break;
						case "NCSZ-BNA-v05":
							nachlaufsaetzeBNA5.Add((NCSZ05)datensatz);
							break;
						case "NCSZ-BNA-v06":
							nachlaufsaetzeBNA6.Add((NCSZ06)datensatz);
							break;
						default:
							throw new NotSupportedException();
					}
					datensatz = (IDatensatz)reader.Read();
				}
			}
			finally
			{
				// Runs even when a cast or an unknown record name throws, so the BeanIO reader is
				// always closed.
				reader.Close();
			}

			// A lookup returns an empty sequence for a missing key, so the FirstOrDefault calls
			// below yield null rather than throwing when a version is absent.
			var kommunikationen = kommunikationSaetze.ToLookup(x => x.Item1, x => x.Item2);

			// Record types that do not occur get empty lists, never null. Example: VOSZ-v01,
			// DSKO-v02, two DSME-v04 and NCSZ-v01 give five entries in Datensaetze, two in
			// DSMEV04, KommunikationV02 set, KommunikationV04 null and HatKommunikationssatz true.
			return new Message
			{
				VorlaufsatzV01 = vorlaufsaetze,
				VorlaufsatzBeitragsnachweisV05 = vorlaufsaetzeBNA5,
				VorlaufsatzBeitragsnachweisV06 = vorlaufsaetzeBNA6,
				HatKommunikationssatz = kommunikationen.Count > 0,
				KommunikationV02 = kommunikationen[new Version(2, 0)].Cast<DSKO02>().FirstOrDefault(),
				KommunikationV04 = kommunikationen[new Version(4, 0)].Cast<DSKO04>().FirstOrDefault(),
				BW02V09 = bw02v09,
				BW02V10 = bw02v10,
				BW02V11 = bw02v11,
				BW02V12 = bw02v12,
				DSAEV01 = dsaev01,
				DSBDV01 = dsbdv01,
				DSBDV02 = dsbdv02,
				DSBDV03 = dsbdv03,
				DSBEV01 = dsbev01,
				DSBEV0201 = dsbev02,
				DSBEV03 = dsbev03,
				DSBEV04 = dsbev04,
				DSERV02 = dsser02,
				DSERV03 = dsser03,
				DSERV04 = dsser04,
				DSERV05 = dsser05,
				DSKKV01 = dskkv01,
				DSKKV02 = dskkv02,
				DSMEV02 = dsmev02,
				DSMEV03 = dsmev03,
				DSMEV04 = dsmev04,
				DSMEV05 = dsmev05,
				DSQUV01 = dsquv01,
				DEUEV_DSVVV01 = deueV1,
				DSVVV01 = dsvvV1,
				MVDSV01 = mvdsv01,
				DSRAV01 = dsera01,
				DSRAV02 = dsera02,
				DSAS0101 = dsasv01,
				DSSD01 = dssdv01,
				DSLN0101 = dslnv01,
				DBBM = dbbm,
				NachlaufsatzV01 = nachlaufsaetze,
				NachlaufsatzBeitragsnachweisV05 = nachlaufsaetzeBNA5,
				NachlaufsatzBeitragsnachweisV06 = nachlaufsaetzeBNA6,
				Datensaetze = datenSaetze,
				SourceData = dataStr
			};
		}
	}
}
