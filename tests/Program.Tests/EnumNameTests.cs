using System;
using Eve.MeldeDaten;
using Eve.Uebertragung;
using Quanedex.Entities;
using Xunit;

namespace Program.Tests
{
    public class EnumNameTests
    {
        /// <summary>
        /// A message file of the procedure that reading its DSKO (or, for A1, the import) assigns; the reading itself
        /// needs the BeanIO layouts.
        /// </summary>
        private sealed class Datei : EveFileInfo
        {
            public Datei(string name, EveMeldeDatenVerfahrensKuerzel verfahren)
                : base(FilePayloadType.DskoBased, name, new byte[0], verfahren)
            {
            }

            public override DateTime Erstellungsdatum => DateTime.Today;

            public override string EmpfaengerBetriebsnummer => "12345678";

            public override string AbsenderBetriebsnummer => "87654321";

            public override string AbsenderName => "Test";

            public override bool MatchesResponse(EveFileInfo response) => false;
        }

        [Fact]
        public void The_eXTra_procedure_of_a_file_and_the_status_text_are_the_one_name_of_their_value()
        {
            var files = new[]
            {
                (new Datei("EDUA0000042", EveMeldeDatenVerfahrensKuerzel.DEUEV), "DEUEV"),
                (new Datei("EBNA0000042", EveMeldeDatenVerfahrensKuerzel.BNA), "BNA"),
                (new Datei("EAAG0000042", EveMeldeDatenVerfahrensKuerzel.AAG), "AAG"),
                (new Datei("EUVL0000042", EveMeldeDatenVerfahrensKuerzel.UV), "UV"),
                (new Datei("EA1A0000042", EveMeldeDatenVerfahrensKuerzel.A1), "A1"),
            };
            foreach (var (file, procedure) in files)
            {
                Assert.Equal(procedure, file.GetPackageProcedure());
                Assert.Equal(new[] { procedure }, file.GetResponsePackageProcedures());
            }

            var created = new EveDatenSendung { VersandStatus = EveVersandStatus.Created };
            Assert.Equal("Im Status Created ist keine erneute Bereitstellung möglich.", VersandSteuerung.UeberpruefeErneuteBereitstellung(created).Grund);
        }
    }
}
