/*
 * Wraps a DBFU object that may be null and turns each entry of its Meldungen into a DbFuMessage
 * once, during construction.
 */
using System.Collections.Generic;

using SocialInsurance.Germany.Messages.Pocos.UV;

namespace QUANEDEX.Olump.Data.Classes.Block
{
	public class Dbfu : IBlock
	{
		private DBFU BaseValue { get; set; }

		public Dbfu(DBFU value)
		{
			BaseValue = value;
			// In this case Fehlermeldungen stays null, not an empty collection, so callers must
			// check it for null.
			if (BaseValue == null || BaseValue.Meldungen == null) return;
			var fehler = new List<DbFuMessage>();
			foreach (var entry in BaseValue.Meldungen)
			{
				fehler.Add(new DbFuMessage(entry));
			}
			Fehlermeldungen = fehler;
		}

		public bool IsBlock => BaseValue != null;

		public string Kennung => IsBlock ? BaseValue.KE : null;

		/// <summary>
		/// The count comes from ANFU and is not counted from Fehlermeldungen. A missing block gives
		/// 0.
		/// </summary>
		public int AnzahlFehler => IsBlock ? BaseValue.ANFU : 0;

		public IReadOnlyCollection<DbFuMessage> Fehlermeldungen { get; private set; }
	}
}
