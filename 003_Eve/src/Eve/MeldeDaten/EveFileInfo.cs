using System;
using Quanedex.Entities;
using Eve.Uebertragung;
using SocialInsurance.Germany.Messages.Pocos;

namespace Eve.MeldeDaten
{
	public abstract class EveFileInfo
	{
		protected EveFileInfo(FilePayloadType payloadType, string dateiname, byte[] data, EveMeldeDatenVerfahrensKuerzel? verfahren = null)
		{
			PayloadType = payloadType;
			Dateiname = MessageFileName.Parse(dateiname);
			Data = data;
			Verfahren = verfahren ?? Dateiname.MethodEnum;
			Dateinummer = Dateiname.IntNumber;
			IstTest = Dateiname.IsTest;
		}

		/// <summary>
		/// Der Dateityp, der während der Übertragung anbehalten wird.
		/// </summary>
		public FilePayloadType PayloadType { get; }

		/// <summary>
		/// Der Name der Datei, die den Packtyp in die Endung <code>eve</code> überführt. Ist nie null.
		/// </summary>
		public MessageFileName Dateiname { get; }

		/// <summary>
		/// Das Meldeverfahren, auf das sich diese Datei bezieht. Ist ggf. aus dem Dateinamen abgeleitet.
		/// </summary>
		public EveMeldeDatenVerfahrensKuerzel Verfahren { get; protected set; }

		/// <summary>
		/// Die sequenzielle Nummer der Datei dieses Verfahrens zwischen 1 und 999.
		/// </summary>
		public int Dateinummer { get; protected set; }

		/// <summary>
		/// Gibt an, dass es eine Testdatei ist.
		/// </summary>
		public bool IstTest { get; protected set; }

		/// <summary>
		/// Die Binärdaten der Datei.
		/// </summary>
		public byte[] Data { get; }

		public abstract DateTime Erstellungsdatum { get; }

		public abstract string EmpfaengerBetriebsnummer { get; }

		public abstract string AbsenderBetriebsnummer { get; }

		public virtual bool ContainsAnyErrors => false;

		public abstract string AbsenderName { get; }

		public static EveFileInfo FromBytes(byte[] payload, string fileName)
		{
			if (payload == null) throw new ArgumentNullException(nameof(payload));
			if (fileName == null) throw new ArgumentNullException(nameof(fileName));

			if (!MessageFileName.TryParse(fileName, out var result))
				throw new NotSupportedException($"Der Typ der Meldung konnte nicht anhand des Dateinamens erkannt werden. Ist der Name {fileName} gültig?");

			switch (result.MethodEnum.GetPayloadType())
			{
				case FilePayloadType.DskoBased:
					// Ein Kürzel, das kein Verfahrensname ist (z. B. UVL eines UV-Lohnnachweises, gelesen als DEUEV): das Verfahren steht im Kommunikationssatz.
					return MessageInfo.Create(Message.Read(payload), fileName, result.MethodEnum == EveMeldeDatenVerfahrensKuerzel.DEUEV ? default(EveMeldeDatenVerfahrensKuerzel?) : result.MethodEnum);
				case FilePayloadType.XmlBased:
					return new XmlPayloadInfo(fileName, payload, result.MethodEnum);
				default:
					throw new NotSupportedException($"Das Verfahrenskürzel {result.MethodEnum} ist für diese Funktion nicht gültig.");
			}
		}

		/// <summary>
		/// Übersetzt dieses Dateiinfo-Objekt in den diesem Objekt zukommmenden Message-Identifier. Hierfür wird jeweils nur der Dateiname ohne Dateiendung
		/// verwendet.
		/// </summary>
		public virtual string GetMessageId()
		{
			return new MessageFileName(IstTest, Verfahren, Dateinummer).NameWithoutExtension;
		}

		public abstract bool MatchesResponse(EveFileInfo response);
	}
}
