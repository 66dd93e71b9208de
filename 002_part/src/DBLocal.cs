/*
 * Loads four tab-separated tables from Resources text assets into static lists the first time each
 * is looked up, then answers lookups with a linear search by id, or by category and kind for
 * buildings. Each loader reads the current language once and takes the name from that language's
 * column. It returns early whenever its list already has rows, so a table is parsed at most once.
 * A missing asset leaves the list empty, so the next lookup tries to load it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class DBLocal {
	
	private static List<DBMon> mdb = new List<DBMon>();
	private static List<DBHero> hdb = new List<DBHero>();
	private static List<DBMap> mapdb = new List<DBMap>();
	private static List<DBBuilding> bdb = new List<DBBuilding>();
	
	private static string lang;
	
	private static bool bLoaded = false;

	private static void LoadMon() {
		// A non-empty list counts as loaded, so a language change after the first load is not
		// reflected: names stay in the language read here.
		if(mdb.Count > 0) return;
		
		lang = Language.GetLang();
		
		string s = "db/mon_info";
		TextAsset t = Resources.Load(s) as TextAsset;
		if(t == null) return;
		
		DBMon d = new DBMon();
		// Records are split on '\r' only. With "\r\n" line endings, later records start with '\n',
		// which Convert.ToInt32 accepts as leading whitespace. A record with too few columns
		// throws IndexOutOfRangeException, and a non-numeric field throws FormatException.
		string[] data = t.text.Split('\r');
		foreach(string rcd in data) {
			string[] cln = rcd.Split('\t');
			d.id = System.Convert.ToInt32(cln[0]);
			
			// Name columns are en=1, kr=2, jp=7, chs=8, cht=9; any other language falls back to
			// column 1. For example, with lang "jp" the name comes from cln[7].
			switch(lang) {
			case "kr" :	d.name = cln[2];	break;
			case "en" :	d.name = cln[1];	break;
			case "jp" :	d.name = cln[7];	break;
			case "chs" :	d.name = cln[8];	break;
			case "cht" :	d.name = cln[9];	break;
				
			default :	d.name = cln[1];	break;
			}
			
			d.nuke = System.Convert.ToInt32(cln[3]);
			d.power = System.Convert.ToInt32(cln[4]);
			d.elemental = System.Convert.ToInt32(cln[5]);
			d.rlv = System.Convert.ToInt32(cln[6]);
			
			mdb.Add(d);
		}
	}

	private static void LoadHero() {
		if(hdb.Count > 0) return;
		
		lang = Language.GetLang();
		
		string s = "db/hero_info";
		TextAsset t = Resources.Load(s) as TextAsset;
		if(t == null) return;
		
		DBHero d = new DBHero();
		string[] data = t.text.Split('\r');
		foreach(string rcd in data) {
			string[] cln = rcd.Split('\t');
			d.id = System.Convert.ToInt32(cln[0]);

			switch(lang) {
			case "kr" :	d.name = cln[2];	break;
			case "en" :	d.name = cln[1];	break;
			// The Japanese and Chinese name columns sit after the stat columns 3–8, so they move
			// to 9–11 here.
			case "jp" :	d.name = cln[9];	break;
			case "chs" :	d.name = cln[10];	break;
			case "cht" :	d.name = cln[11];	break;
				
			default :	d.name = cln[1];	break;
			}
			
			d.grade = System.Convert.ToInt32(cln[3]);
			d.price = System.Convert.ToInt32(cln[4]);
			d.effectKind = System.Convert.ToInt32(cln[5]);
			d.effectVal = System.Convert.ToInt32(cln[6]);
			d.target = System.Convert.ToInt32(cln[7]);
			d.range = System.Convert.ToInt32(cln[8]);
			
			hdb.Add(d);
		}
	}

	private static void LoadMap() {
		if(mapdb.Count > 0) return;
		
		lang = Language.GetLang();
		
		string s = "db/map_info";
		TextAsset t = Resources.Load(s) as TextAsset;
		if(t == null) return;
		
		DBMap d = new DBMap();
		string[] data = t.text.Split('\r');
		foreach(string rcd in data) {
			string[] cln = rcd.Split('\t');
			d.id = System.Convert.ToInt32(cln[0]);
			
			switch(lang) {
			case "kr" :	d.name = cln[2];	break;
			case "en" :	d.name = cln[1];	break;
			case "jp" :	d.name = cln[8];	break;
			case "chs" :	d.name = cln[9];	break;
			case "cht" :	d.name = cln[10];	break;
				
			default :	d.name = cln[1];	break;
			}
			
			d.time = System.Convert.ToInt32(cln[3]);
			d.apcost = System.Convert.ToInt32(cln[4]);
			d.resourcemax = System.Convert.ToInt32(cln[5]);
			d.monspotlow = System.Convert.ToInt32(cln[6]);
			d.monspothigh = System.Convert.ToInt32(cln[7]);
			
			mapdb.Add(d);
		}
	}

	private static void LoadBuild() {
		if(bdb.Count > 0) return;
		
		lang = Language.GetLang();
		
		string s = "db/build_info";
		TextAsset t = Resources.Load(s) as TextAsset;
		if(t == null) return;
		
		DBBuilding d = new DBBuilding();
		string[] data = t.text.Split('\r');
		foreach(string rcd in data) {
			string[] cln = rcd.Split('\t');
			// Buildings have no single id: category and kind in columns 0–1 together form the key,
			// and the name columns start at 2.
			d.category = System.Convert.ToInt32(cln[0]);
			d.kind = System.Convert.ToInt32(cln[1]);
			
			switch(lang) {
			case "kr" :	d.name = cln[3];	break;
			case "en" :	d.name = cln[2];	break;
			case "jp" :	d.name = cln[4];	break;
			case "chs" :	d.name = cln[5];	break;
			case "cht" :	d.name = cln[6];	break;
				
			default :	d.name = cln[2];	break;
			}
			bdb.Add(d);
		}
	}
	
	public static DBMon Monster(int id) {
		LoadMon();
		
		// Find returns the type's default value when no row has this id, including when the asset
		// failed to load.
		DBMon mon = mdb.Find(r => r.id == id);
		
		return mon;
	}

	public static DBHero Hero(int id) {
		LoadHero();
		
		DBHero hero = hdb.Find(r => r.id == id);
		
		return hero;
	}

	public static DBMap Map(int id) {
		LoadMap();
		
		DBMap map = mapdb.Find(r => r.id == id);
		
		return map;
	}

	public static DBBuilding Build(int cat, int kind) {
		LoadBuild();
		
		DBBuilding building = bdb.Find(r => r.category == cat && r.kind == kind);
		
		return building;
	}

}
