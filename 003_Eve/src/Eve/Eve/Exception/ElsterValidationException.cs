using System;
using Quanedex.Elster.Eric;

namespace Eve.Exception
{
    class ElsterValidationException : ElsterException
    {
        public ElsterValidationException(FehlerRegelpruefungTyp info)
            : this(info.FachlicheFehlerId, info.RegelName, info.Feldidentifikator, info.Text, info.PrivateKennnummer, info.Nutzdatenticket, info.Untersachbereich, info.LfdNrVordruck, info.Mehrfachzeilenindex)
        { }

        public ElsterValidationException(HinweisTyp info)
            : this(info.FachlicheHinweisId, info.RegelName, info.Feldidentifikator, info.Text, info.PrivateKennnummer, info.Nutzdatenticket, info.Untersachbereich, info.LfdNrVordruck, info.Mehrfachzeilenindex)
        { }

        private ElsterValidationException(string id, string name, string fieldId, string text, string kennnummer, string nutzdatenticket, string untersachbereich, string lfdnr, string mehrfachzeilenindex)
            : base($"{id} ({name}): {text}")
        {
            Id = id;
            Name = name;
            FieldId = fieldId;
            Text = text;
            Kennnummer = kennnummer;
            Nutzdatenticket = nutzdatenticket;
            Untersachbereich = untersachbereich;
            Lfdnr = lfdnr;
            Mehrfachzeilenindex = mehrfachzeilenindex;
        }


        /// <summary>
        /// Eindeutige Fehlerid. (pattern ([SEM][0-9]*$)|([SFMN]{1}([a-zA-Z]*|_*[a-zA-Z0-9]*)_([0-9]{9}|[0-9]{9}.DATEV))
        /// </summary>
        public string Id { get; }
        /// <summary>
        /// Eindeutige Regelbezeichnung. (min: 1, max: 128) pattern [a-zA-ZöÖäÄüÜß0-9.]*
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Enthält den Identifikator des Feldes, bei dem die Regelverletzung festgestellt wurde. Dieser hat pattern [a-zA-Z]+[a-zA-Z0-9_]*. (min: 1, max: 100) Sofern der Fehler nicht einem Feld auf einem konkreten Vordruck zuzuordnen ist, enthält der Parameter [NICHT_ANWENDBAR], und der Parameter Vordruckzeilenindex wird mit -1 gefüllt.
        /// </summary>
        public string FieldId { get; }
        /// <summary>
        /// Fehlertext der Regelprüfung. (minLength=1 maxLength=200, value does not match regex "[a-zA-Z0-9öÖäÄüÜß.]")
        /// </summary>
        public string Text { get; }
        /// <summary>
        /// Enthält die Kennnummer der betreffenden ELStAM-Datensätze. (pattern ([0-9]{11}))
        /// </summary>
        public string Kennnummer { get; }
        /// <summary>
        /// Enthält das vollständige Datenlieferungsticket der betroffenen Nachricht. Sofern der regelgeprüfte Datensatz nicht explizit einer Datenlieferung mit eindeutiger Empfangsnummer (z.B. im ERiC-Bearbeitungsmodus Testmerker =&gt; Echt) zugeordnet werden kann, ist der Parameter nicht gefüllt.
        /// </summary>
        public string Nutzdatenticket { get; }
        /// <summary>
        /// Referenziert aufgrund der Kennnummer den Untersachbereich. Der Untersachbereich ergibt sich aus dem Sachbereich ELSTAM und der letzten Stelle der Kennnummer. Zum Eingabefeld -1 werden keine Fehler erzeugt (da gemäß NVA nicht bekannt). Der Parameter enthält zudem die Information für welchen Erstellschritt der Fehler erzeugt wurde.
        /// </summary>
        public string Untersachbereich { get; }
        /// <summary>
        /// Enthält den laufenden Index des Vordruckes im Gesamtvorgang. Der Parameter enthält -1, falls die Regelverletzung nicht auf einem konkreten Vordruck eingetreten ist.
        /// </summary>
        public string Lfdnr { get; }
        /// <summary>
        /// Enthält den Mehrfachzeilenindex des Feldes auf dem Mehrfachzeilendruck bei dem die Regelverletzung aufgetreten ist. (default: -1)
        /// </summary>
        public string Mehrfachzeilenindex { get; }
    }
}
