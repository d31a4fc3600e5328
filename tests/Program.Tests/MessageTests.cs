using System;
using System.IO;
using System.Linq;
using System.Text;
using Eve.MeldeDaten;
using Eve.Uebertragung;
using NodaTime;
using Quanedex.Entities;
using SocialInsurance.Germany.Messages.Pocos;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Message files read and written through the BeanIO layouts of meldungen.xml; the test files are laid out by hand from
    /// the positions of those layouts.
    /// </summary>
    public class MessageTests
    {
        private const string Erstellt = "20261210120000000000";

        internal static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>
        /// A line of the given length, blank but for the texts at their 1-based positions.
        /// </summary>
        internal static string Zeile(int laenge, params (int Stelle, string Text)[] felder)
        {
            var zeile = new string(' ', laenge).ToCharArray();
            foreach (var (stelle, text) in felder)
                text.CopyTo(0, zeile, stelle - 1, text.Length);
            return new string(zeile);
        }

        /// <summary>
        /// A record with the common header (positions 1 to 63) from sender 98765432 to receiver 66667777.
        /// </summary>
        internal static string Satz(string kennung, string verfahren, string version, int laenge, params (int, string)[] felder)
        {
            var kopf = new[] { (1, kennung), (5, verfahren), (10, "98765432"), (25, "66667777"), (40, version), (42, Erstellt), (62, "0"), (63, "0") };
            return Zeile(laenge, kopf.Concat(felder).ToArray());
        }

        internal static string Dbfe(string fehler) => "DBFE" + fehler.PadRight(72);

        /// <summary>
        /// A message file: header record VOSZ, communication record DSKO for the procedure, the records, trailer NCSZ.
        /// </summary>
        internal static string Datei(string voszVersion, string dskoVerfahren, params string[] saetze)
        {
            var vosz = Zeile(150, (1, "VOSZ"), (5, "AGDEU"), (10, "98765432"), (25, "66667777"), (40, voszVersion), (42, Erstellt), (64, "000042"), (70, "Lohnbüro"));
            var dsko = Satz("DSKO", dskoVerfahren, "04", 415, (64, "98765432"), (79, "0001234"), (86, "00000001"), (94, "Lohnbüro Muster"), (184, "12345"));
            var ncsz = Zeile(110, (1, "NCSZ"), (10, "98765432"), (25, "66667777"), (40, voszVersion), (42, Erstellt), (64, "000042"), (70, "0000004"))
                + Dbfe("NCSZH10 Datei verarbeitet");
            return string.Join("\r\n", new[] { vosz, dsko }.Concat(saetze).Concat(new[] { ncsz })) + "\r\n";
        }

        /// <summary>
        /// A DEUEV file with a DSME (version 05) that carries the blocks DBME, DBNA, DBKS (miners), DBRG with two employments,
        /// and two errors.
        /// </summary>
        internal static string Deuev()
        {
            var dsme = Satz("DSME", "DEUEV", "05", 250, (62, "1"), (63, "2"), (64, "12345678A123"), (163, "101"), (166, "10"), (168, "000"),
                           (171, "JJNNNNJNNJN"), (185, "N"), (201, "4711"));
            var dbme = Zeile(53, (1, "DBME"), (5, "N"), (6, "0"), (7, "20260101"), (15, "20261130"), (23, "00"), (26, "034567"), (32, "1111"),
                             (36, "432142111"), (45, "W"), (46, "NN"), (48, "000000"));
            var dbna = Zeile(125, (1, "DBNA"), (5, "Muster"), (35, "Erika"));
            var dbks = Zeile(26, (1, "DBKSK1123456789"), (16, "01N20261130"));
            var dbrg = Zeile(208, (1, "DBRG"), (5, "20260101"), (13, "20261130"), (21, "10100E001000"), (33, "1111"), (37, "11112222"),
                             (52, "33334444"), (67, "Erste Firma"), (151, "12345"), (207, "02"));
            var besch = new[] { "55556666", "77778888" }.Select(bbnr => Zeile(206, (1, "2026010120260630"), (17, "10100E000500"), (29, "1111"),
                                                                                 (33, bbnr), (151, "54321")));
            return Datei("01", "DEUEV", dsme + dbme + dbna + dbks + dbrg + string.Concat(besch) + Dbfe("DSME020 Fehler eins") + Dbfe("DSME130 Fehler zwei"));
        }

        private static Message Read(string datei) => Message.Read(Latin1.GetBytes(datei));

        [Fact]
        public void Message_files_of_each_procedure_are_read_into_their_records_with_the_field_values()
        {
            var deuev = Read(Deuev());
            Assert.Equal(new[] { "VOSZ", "DSKO", "DSME", "NCSZ" }, deuev.Datensaetze.Select(x => x.KE));
            Assert.Equal(42, deuev.VorlaufsatzV01.Single().DTNR);
            Assert.Equal(new LocalDateTime(2026, 12, 10, 12, 0), deuev.VorlaufsatzV01.Single().ED);
            Assert.Equal("Lohnbüro Muster", deuev.KommunikationV04.NAME1);
            Assert.Equal(1234, deuev.KommunikationV04.PRODID);
            var dsme = deuev.DSMEV05.Single();
            Assert.Equal(("12345678A123", 101, 10, "4711", FehlerKennzeichen.Wechselkennzeichen), (dsme.VSNR, dsme.PERSGR, dsme.GD, dsme.DSID, dsme.FEKZ));
            Assert.True(dsme.MMME && dsme.MMNA && dsme.MMKS && dsme.MMRG && !dsme.MMGB);
            Assert.Equal((new LocalDate(2026, 11, 30), 34567, "1111"), (dsme.DBME.ZREN, dsme.DBME.EG, dsme.DBME.BYGR));
            Assert.Equal("Erika", dsme.DBNA.VONA);
            Assert.Equal(new LocalDate(2026, 11, 30), Assert.IsType<DBKSK>(dsme.DBKS).ENDEVS);
            Assert.Equal(new[] { "55556666", "77778888" }, dsme.DBRG.BESCH.Select(x => x.BBNRAGNN));
            Assert.Equal(new[] { "DSME020 Fehler eins", "DSME130 Fehler zwei" }, dsme.DBFE.Select(x => x.FE));
            Assert.Equal(4, deuev.NachlaufsatzV01.Single().ZLSZ);
            Assert.Equal("NCSZH10 Datei verarbeitet", deuev.NachlaufsatzV01.Single().DBFE.Single().FE);

            var bw02 = Satz("BW02", "BWNAC", "12", 700, (64, "815"), (105, "11112222"), (120, "2026110120261130"), (136, "+0000012345"),
                            (367, "+0000054321"), (378, "Bäckerei Muster"));
            var bna = Read(Datei("06", "BWNAC", bw02)).BW02V12.Single();
            Assert.Equal(("815", 12345, "+", 54321, "Bäckerei Muster"), (bna.DSID, bna.KVBEITR1, bna.VZKV1, bna.SUM, bna.NAME1));
            Assert.Equal(new LocalDate(2026, 11, 30), bna.ZREND);

            var dsbe = Zeile(377, (1, "DSBE"), (5, "BVBEI"), (10, "98765432"), (25, "66667777"), (40, "0301"), (44, Erstellt), (64, "00"),
                             (66, "Bäckerei Muster"), (198, "12345"), (319, "202611202612"), (374, "JNJ")) + Zeile(43, (16, "816"))
                + Zeile(153, (1, "DBMI"), (25, "Mustermann"), (145, "M19800101")) + Zeile(28, (1, "DBBF02DBNA"), (18, "DBGB"));
            var beitragserhebung = Read(Datei("01", "BVBEI", dsbe)).DSBEV03.Single();
            Assert.Equal(("816", 12345, new DateTime(2026, 11, 1)), (beitragserhebung.DSID, beitragserhebung.PLZ, beitragserhebung.ABMO));
            Assert.Equal(new LocalDate(1980, 1, 1), beitragserhebung.DBMI.GBDT);
            Assert.Null(beitragserhebung.DBHB);
            Assert.Equal(new[] { "DBNA", "DBGB" }, beitragserhebung.DBBF.BF);

            var dsra = Satz("DSRA", "AAGER", "02", 223, (62, "1"), (64, "12345678A123"), (99, "P-0815"), (119, "817"), (189, "01NNNJ"))
                + Zeile(57, (1, "DBRA2026110120261130000012345000010000"), (41, "J"))
                + Dbfe("DSRA100 Erstattung gekürzt");
            var erstattung = Read(Datei("01", "AAGER", dsra)).DSRAV02.Single();
            Assert.True(erstattung.FEKZ && erstattung.MMRM && !erstattung.MMNA);
            Assert.Equal(("P-0815", 12345, 10000, "J"), (erstattung.AZAG, erstattung.DBRA.BEBU, erstattung.DBRA.FEBU, erstattung.DBRA.KENNF));
            Assert.Equal("DSRA100 Erstattung gekürzt", erstattung.DBFE.Single().FE);

            var dskk = Satz("DSKK", "DEUEV", "01", 190, (64, "12345678A123"), (113, "11112222"), (128, "P-0815"), (171, "NNNJJNN"))
                + Zeile(95, (1, "DBBG")) + Zeile(125, (1, "DBNA"), (5, "Muster"));
            var krankenkasse = Read(Datei("01", "DEUEV", dskk)).DSKKV01.Single();
            Assert.Equal(("11112222", "P-0815", "Muster"), (krankenkasse.BBNRAG, krankenkasse.AZAG, krankenkasse.DBNA.FMNA));
        }

        [Fact]
        public void A_line_of_no_known_record_a_short_line_and_a_file_without_header_are_refused()
        {
            var datei = Deuev();
            var zeilen = datei.Split(new[] { "\r\n" }, StringSplitOptions.None);

            var unbekannt = datei.Replace(zeilen[2], "XXXX" + zeilen[2].Substring(4));
            Assert.Contains("Line 3", Assert.Throws<InvalidDataException>(() => EveFileInfo.FromBytes(Latin1.GetBytes(unbekannt), "EGKV0000042")).Message);
            var kurz = datei.Replace(zeilen[2], zeilen[2].Substring(0, 200));
            Assert.Contains("shorter", Assert.Throws<InvalidDataException>(() => Read(kurz)).Message);
            Assert.Throws<NotSupportedException>(() => Read(string.Join("\r\n", zeilen.Skip(1))));
        }

        [Fact]
        public void Message_info_names_procedure_sender_receiver_and_file_number_and_file_names_are_parsed()
        {
            var deuev = MessageInfo.Create(Message.Read(Latin1.GetBytes(Deuev())), "EDUA0000042");
            Assert.Equal(EveMeldeDatenVerfahrensKuerzel.DEUEV, deuev.Verfahren);
            Assert.Equal(("98765432", "66667777", "Lohnbüro Muster", 42), (deuev.AbsenderBetriebsnummer, deuev.EmpfaengerBetriebsnummer, deuev.AbsenderName, deuev.Dateinummer));
            Assert.Equal((42, "Lohnbüro"), (deuev.Vorlaufsaetze.Single().Dateinummer, deuev.Vorlaufsaetze.Single().NameAbsender));
            Assert.True(deuev.ContainsAnyErrors);
            Assert.Equal(EveMeldeDatenVerfahrensKuerzel.AAG, MessageInfo.Create(Read(Datei("01", "AAGER")), "EAAG0000042").Verfahren);
            Assert.Equal(EveMeldeDatenVerfahrensKuerzel.BNA, MessageInfo.Create(Read(Datei("06", "BWNAC")), "EBNA0000042").Verfahren);

            Assert.True(MessageFileName.TryParse("TGKV0000007.eve", out var name));
            Assert.Equal((true, EveMeldeDatenVerfahrensKuerzel.GKV, 7, "eve"), (name.IsTest, name.MethodEnum, name.IntNumber, name.Extension));
            var xmlName = new MessageFileName(false, EveMeldeDatenVerfahrensKuerzel.A101, 43).NameWithoutExtension;
            Assert.Equal(EveMeldeDatenVerfahrensKuerzel.A101, MessageFileName.Parse(xmlName).MethodEnum);
            foreach (var refused in new[] { "XGKV0000007", "EGKV07", "EGKV0000007.eve.bak", "EGKV 0000007" })
            {
                Assert.False(MessageFileName.TryParse(refused, out _));
                Assert.Throws<FormatException>(() => MessageFileName.Parse(refused));
            }

            Assert.IsType<MessageInfo>(EveFileInfo.FromBytes(Latin1.GetBytes(Deuev()), "EGKV0000042"));
            var xml = "<A101><Vorlaufsatz><Verfahrensmerkmal>A101</Verfahrensmerkmal><Absendernummer>98765432</Absendernummer>"
                + "<Empfaengernummer>66667777</Empfaengernummer><Datum_Erstellung>2026-12-10</Datum_Erstellung></Vorlaufsatz></A101>";
            var xmlInfo = Assert.IsType<XmlPayloadInfo>(EveFileInfo.FromBytes(Encoding.UTF8.GetBytes(xml), xmlName));
            Assert.Equal((EveMeldeDatenVerfahrensKuerzel.A1, "98765432"), (xmlInfo.Verfahren, xmlInfo.AbsenderBetriebsnummer));
        }

        [Fact]
        public void The_eXTra_procedure_of_each_file_is_the_one_name_of_its_value()
        {
            var a1 = "<A101><Vorlaufsatz><Absendernummer>98765432</Absendernummer><Empfaengernummer>66667777</Empfaengernummer>"
                + "<Datum_Erstellung>2026-12-10</Datum_Erstellung></Vorlaufsatz></A101>";
            var files = new (EveFileInfo File, string Procedure)[]
            {
                (MessageInfo.Create(Read(Deuev()), "EDUA0000042"), "DEUEV"),
                (MessageInfo.Create(Read(Datei("06", "BWNAC")), "EBNA0000042"), "BNA"),
                (MessageInfo.Create(Read(Datei("01", "AAGER")), "EAAG0000042"), "AAG"),
                (MessageInfo.Create(Read(Datei("01", "UVELN")), "EUVL0000042"), "UV"),
                (new XmlPayloadInfo("EA1A0000042", Encoding.UTF8.GetBytes(a1), EveMeldeDatenVerfahrensKuerzel.A1), "A1"),
            };
            foreach (var (file, procedure) in files)
            {
                Assert.Equal(procedure, file.GetPackageProcedure());
                Assert.Equal(new[] { procedure }, file.GetResponsePackageProcedures());
            }
        }
    }
}
