using System.Collections.Generic;
using System.Linq;

namespace Eve.Uebertragung.ExtraSvMeldung
{
	/// <summary>
	/// Element, das die Verfügbarkeit einer BN im GKV-KOM-Server beschreibt.
	/// Es ist enstprechend der VD-ITSG-EEXTRA-1.4 in 3 Aktivitäten unterteilt.
	/// </summary>
	public class GkvVerfuegbarkeitsEintrag
	{
		public GkvVerfuegbarkeitsEintrag(string bn, bool duaAvail, bool beaAvail, bool aagAvail)
		{
			Bn = bn;
			DuaAvailable = duaAvail;
			BeaAvailable = beaAvail;
			AagAvailable = aagAvail;
		}
		/// <summary>
		/// Bn
		/// </summary>
		public string Bn { get; set; }
		/// <summary>
		/// Schaltet die S3-DUA-Aktivität frei
		/// </summary>
		public bool DuaAvailable { get; set; }
		/// <summary>
		/// Schaltet die S3-BEA-Aktivität frei
		/// </summary>
		public bool BeaAvailable { get; set; }
		/// <summary>
		/// Schaltet die S3-AAG-Aktivität frei
		/// </summary>
		public bool AagAvailable { get; set; }
	}

	/// <summary>
	/// Statische Fixierung des Datenbestands von https://portal.gkv-kommunikationsserver.de/die-gkv-daten/betriebsnummern-der-krankenkassen/
	/// </summary>
	public class GkvVerfuegbarkeitsMatrix
	{
		/// <summary>
		/// Bn stays a string so leading zeros survive, as in "01000251". Flags follow the order
		/// dua, bea, aag.
		/// </summary>
		private static readonly GkvVerfuegbarkeitsEintrag[] Items = new[] {
			new GkvVerfuegbarkeitsEintrag("20158137",true,false,true),
			new GkvVerfuegbarkeitsEintrag("29720865",true,false,true),
			new GkvVerfuegbarkeitsEintrag("35382142",true,false,true),
			new GkvVerfuegbarkeitsEintrag("37912580",true,false,true),
			new GkvVerfuegbarkeitsEintrag("17625773",true,true,false),
			new GkvVerfuegbarkeitsEintrag("98000006",true,false,true),
			new GkvVerfuegbarkeitsEintrag("98094032",true,false,true),
			new GkvVerfuegbarkeitsEintrag("01000251",true,false,true),
			new GkvVerfuegbarkeitsEintrag("01000262",true,false,true),
			new GkvVerfuegbarkeitsEintrag("33526082",true,false,true),
			new GkvVerfuegbarkeitsEintrag("34364249",true,false,true),
			new GkvVerfuegbarkeitsEintrag("47860681",true,false,true),
			new GkvVerfuegbarkeitsEintrag("51605725",true,false,true),
			new GkvVerfuegbarkeitsEintrag("55420162",true,false,true),
			new GkvVerfuegbarkeitsEintrag("64672791",true,false,true),
			new GkvVerfuegbarkeitsEintrag("01000240",true,false,true),
			new GkvVerfuegbarkeitsEintrag("05174740",true,false,true),
			new GkvVerfuegbarkeitsEintrag("87880235",true,false,true),
			new GkvVerfuegbarkeitsEintrag("47056789",true,false,false),
			new GkvVerfuegbarkeitsEintrag("15451439",true,false,true)
		};
		
		private static Dictionary<string, GkvVerfuegbarkeitsEintrag> Init()
		{
			// Keys must be unique and non-null. A duplicate Bn makes ToDictionary throw, so the
			// type initialiser fails on first use.
			return Items.ToDictionary(item => item.Bn, item => item);
		}
		
		/// <summary>
		/// Must stay below Items, because static fields initialise in textual order. Placed above,
		/// Init would read a null Items and the type would fail to load.
		/// </summary>
		static readonly Dictionary<string, GkvVerfuegbarkeitsEintrag> Matrix = Init();

		/// <summary>
		/// Gibt Mapping zurück
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, GkvVerfuegbarkeitsEintrag> GetMatrix()
		{
			// Every call returns the same dictionary instance, so a change made by one caller is
			// seen by all.
			return Matrix;
		}
	}
}
