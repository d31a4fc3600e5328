using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Settings.CryptoBackup
{
	/// <summary>
	/// Kopf einer verschlüsselten Datensicherung (<c>.tar.bze</c>).
	/// </summary>
	/// <remarks>
	/// Aufbau (Zahlen little-endian, wie <see cref="BinaryWriter"/> sie schreibt):
	/// die Kennung <c>QBZE</c> (4 Byte ASCII), die Anzahl der Schlüssel (Int32), je Schlüssel sein Name
	/// (<see cref="BinaryWriter.Write(string)"/>), die Länge (Int32) und die Bytes des Datenschlüssels, verschlüsselt mit
	/// <see cref="CryptoFactory.CreateCryptoAlgorithm(string)"/> eines Kennworts. Danach folgt das <c>.tar.bz</c>,
	/// verschlüsselt mit <see cref="CryptoFactory.CreateCryptoAlgorithm(byte[])"/> des Datenschlüssels.
	/// Eine Datei ohne Kennung ist als Ganzes mit dem Algorithmus des Kennworts verschlüsselt.
	/// </remarks>
	public class EncryptionInfo
	{
		private static readonly byte[] Signature = Encoding.ASCII.GetBytes("QBZE");

		/// <summary>
		/// Die verschlüsselten Datenschlüssel, je einer für jedes Kennwort, das die Sicherung öffnen darf.
		/// </summary>
		public IDictionary<string, byte[]> Keys { get; } = new Dictionary<string, byte[]>();

		/// <summary>
		/// Liest den Kopf ab der aktuellen Position; danach steht der Stream am Beginn der verschlüsselten Daten.
		/// Ohne Kopf bleibt der Stream, wo er war, und das Ergebnis ist <c>null</c>.
		/// </summary>
		public static EncryptionInfo Load(Stream stream)
		{
			var start = stream.Position;
			using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
			{
				if (!reader.ReadBytes(Signature.Length).SequenceEqual(Signature))
				{
					stream.Position = start;
					return null;
				}
				var info = new EncryptionInfo();
				var count = reader.ReadInt32();
				for (var i = 0; i < count; i++)
				{
					var name = reader.ReadString();
					info.Keys[name] = reader.ReadBytes(reader.ReadInt32());
				}
				return info;
			}
		}

		/// <summary>
		/// Schreibt den Kopf ab der aktuellen Position; danach folgen die verschlüsselten Daten.
		/// </summary>
		public void Save(Stream stream)
		{
			using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
			{
				writer.Write(Signature);
				writer.Write(Keys.Count);
				foreach (var key in Keys)
				{
					writer.Write(key.Key);
					writer.Write(key.Value.Length);
					writer.Write(key.Value);
				}
			}
		}
	}
}
