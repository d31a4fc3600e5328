namespace Eve.Uebertragung
{
	/// <summary>
	/// Enum für Fehlercodes, zurückgegeben von
	/// <see cref="IUebertragung.Send"/>.
	/// </summary>
	public enum UebertragungReturnCode
	{
		/// <summary>
		/// Nicht initialisiert.
		/// </summary>
		None = 0x00,
		/// <summary>
		/// Der Versand hat geklappt.
		/// </summary>
		Ok,
		/// <summary>
		/// Der Versand hat geklappt, offene Meldungen vorhanden.
		/// </summary>
		OkMeldungVorhanden,
		/// <summary>
		/// Ungültiges Versendeverfahren übergeben.
		/// </summary>
		VersandVerfahrenNichtUnterstuetzt = 11,
		/// <summary>
		/// Problem beim Erstellen der Mail.
		/// </summary>
		EMailNichtVersendet,
		/// <summary>
		/// Problem beim Versenden per HTTP.
		/// </summary>
		HttpNichtVersendet,
		/// <summary>
		/// Es ist ein Übertragungsfehler aufgetreten
		/// </summary>
		UebertragungsFehler,
		/// <summary>
		/// Internet-Verbindung steht nicht bereit.
		/// </summary>
		InternetNichtErreichbar,
		/// <summary>
		/// Der Server ist nicht erreichbar.
		/// </summary>
		ZssNichtErreichbar,
		/// <summary>
		/// Der Versand wurde abgebrochen.
		/// </summary>
		Aborted = 20,
		/// <summary>
		/// Es ist ein Fehler bei der Verarbeitung aufgetreten
		/// </summary>
		ProcessingError
	}
}
