using Quanedex.Entities;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Regeln für den (erneuten) Versand von Datensendungen.
    /// </summary>
    public static class VersandSteuerung
    {
        /// <summary>
        /// Überprüft ob eine Datendatei erneut versandt werden kann.
        /// </summary>
        /// <param name="idDatenSendung">ID der Datensendung.</param>
        public static InfoErneuteBereitstellung UeberpruefeErneuteBereitstellung(int idDatenSendung)
        {
            using (new DB.DbAction(false))
            {
                var datenSendung = DB.DbOperation.GetDatenSendungById(idDatenSendung);
                if (datenSendung == null)
                {
                    return new InfoErneuteBereitstellung(false, $"Die Datensendung {idDatenSendung} wurde nicht gefunden.");
                }

                return UeberpruefeErneuteBereitstellung(datenSendung);
            }
        }

        /// <summary>
        /// Überprüft ob eine Datendatei erneut versandt werden kann.
        /// </summary>
        /// <param name="datenSendung">Datensendung.</param>
        public static InfoErneuteBereitstellung UeberpruefeErneuteBereitstellung(EveDatenSendung datenSendung)
        {
            switch (datenSendung.VersandStatus)
            {
                case EveVersandStatus.Bereitgestellt:
                    return new InfoErneuteBereitstellung(false, "Die Datei ist bereits zum Versand bereitgestellt.");
                case EveVersandStatus.Gesendet:
                    return new InfoErneuteBereitstellung(false, "Die Datei wurde versandt, die Quittung steht noch aus.");
                case EveVersandStatus.Empfangsbestätigung:
                case EveVersandStatus.Erfolgreich:
                    return new InfoErneuteBereitstellung(false, "Die Datei wurde bereits erfolgreich versandt und angenommen.");
                case EveVersandStatus.Fehlgeschlagen:
                    return new InfoErneuteBereitstellung(true, "Die Übertragung der Datei ist fehlgeschlagen.");
                case EveVersandStatus.Abgewiesen:
                    return new InfoErneuteBereitstellung(true, "Die Datei wurde von der Annahmestelle abgewiesen.");
                case EveVersandStatus.VersendetRueckmeldungTeilweiseAbgewiesen:
                    return new InfoErneuteBereitstellung(true, "Die Datei wurde von der Annahmestelle teilweise abgewiesen.");
                case EveVersandStatus.Fehlerhaft:
                    return new InfoErneuteBereitstellung(true, "Die Datei ist fehlerhaft.");
                default:
                    return new InfoErneuteBereitstellung(false, $"Im Status {datenSendung.VersandStatus} ist keine erneute Bereitstellung möglich.");
            }
        }
    }
}
