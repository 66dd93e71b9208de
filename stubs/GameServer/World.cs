// Stand-in for the game's lobby, game and purchase-log servers: the in-memory world. Static tables
// come from the client's own db files (002_part/Resources/db); everything else is kept here, shared
// by every connection, and guarded by one lock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// Parses the tab-separated tables once and keeps every account in memory, indexed both by live
	/// id and by idx. At construction, World seeds six resident castles, each with a higher score
	/// than the one before. MakeCastle sets an account's starting gold, buildings, research,
	/// missions and welcome report. Tick runs under the gate lock and advances building, research,
	/// exploration, buff and armageddon timers, pushing each change to the account's open
	/// connection if it has one. The random generator has a fixed seed, so the markets repeat from
	/// one start to the next.
	/// </summary>
	public class MonRow { public int id, nuke, power, elemental, rlv; public string name; }
	public class HeroRow { public int id, grade, price, effectKind, effectVal; public string name; }
	public class MapRow { public int id, time, apcost, resourcemax, low, high; public string name; }
	public class BuildRow { public int category, kind; public string name; }

	/// <summary>The client's tables: records split on '\r', columns on tabs (DBLocal's rules).</summary>
	public class Db
	{
		public List<MonRow> mons = new List<MonRow>();
		public List<HeroRow> heroes = new List<HeroRow>();
		public List<MapRow> maps = new List<MapRow>();
		public List<BuildRow> builds = new List<BuildRow>();

		static List<string[]> Rows(string dir, string name)
		{
			return File.ReadAllText(Path.Combine(dir, name)).Split('\r')
				.Where(r => r.Trim().Length > 0).Select(r => r.Trim('\n').Split('\t')).ToList();
		}

		public static Db Load(string dir)
		{
			Db d = new Db();
			foreach (string[] c in Rows(dir, "mon_info"))
				d.mons.Add(new MonRow { id = int.Parse(c[0]), name = c[1], nuke = int.Parse(c[3]), power = int.Parse(c[4]), elemental = int.Parse(c[5]), rlv = int.Parse(c[6]) });
			foreach (string[] c in Rows(dir, "hero_info"))
				d.heroes.Add(new HeroRow { id = int.Parse(c[0]), name = c[1], grade = int.Parse(c[3]), price = int.Parse(c[4]), effectKind = int.Parse(c[5]), effectVal = int.Parse(c[6]) });
			foreach (string[] c in Rows(dir, "map_info"))
				d.maps.Add(new MapRow { id = int.Parse(c[0]), name = c[1], time = int.Parse(c[3]), apcost = int.Parse(c[4]), resourcemax = int.Parse(c[5]), low = int.Parse(c[6]), high = int.Parse(c[7]) });
			foreach (string[] c in Rows(dir, "build_info"))
				d.builds.Add(new BuildRow { category = int.Parse(c[0]), kind = int.Parse(c[1]), name = c[2] });
			return d;
		}

		public MonRow Mon(int id) { return mons.Find(m => m.id == id); }
		public HeroRow Hero(int id) { return heroes.Find(h => h.id == id); }
		public MapRow Map(int id) { return maps.Find(m => m.id == id); }
	}

	public class Card { public long idx; public int id, star, count; }
	public class Building { public int category, kind, count; public DateTime end; public bool working; }
	public class Research { public int kind, lv = 1; public DateTime end; public bool working; }
	public class Goods { public int type, kind, count, price, crystal; }
	public class Report { public long id; public bool read; public string title, date, sender, contents; public long senderId; public byte kind; }
	public class Post { public long useridx; public string name, date, contents; public int position; }
	public class Ally { public long idx; public int status; public DateTime nextCollect; }
	public class Notice { public long useridx; public string name, defender, date; public int result, isAttack; }
	public class Achieve { public int id, type, condition, require1, require2, crystal; public long gold, nuke; public string text; }

	public class Account
	{
		public string liveId;
		public long idx;
		public bool hasCastle;
		public string name = "noname", intro = "";
		public int nation, position, goldstar;
		public long score;
		public int ap, maxAp = 30;
		public DateTime apTick = DateTime.Now;
		public ulong gold, nuke;
		public int crystal;
		public DateTime nextCollect, nextCapital;
		public Dictionary<int, int> mons = new Dictionary<int, int>();
		public List<Card> cards = new List<Card>();
		public Building[] builds = new Building[12];
		public Research[] research = new Research[4];
		// exploring
		public bool exploring;
		public int exMap, exCard, exStar;
		public DateTime exEnd;
		public Goods[] market;
		public DateTime marketEnd;
		public List<Report> reports = new List<Report>();
		public List<Post> wall = new List<Post>();
		public List<Ally> allies = new List<Ally>();
		public List<long> colonies = new List<long>();
		public List<Notice> notices = new List<Notice>();
		public List<Achieve> achieves = new List<Achieve>();
		public SortedDictionary<int, int> artifacts = new SortedDictionary<int, int>();	// raid artifacts: kind 1-6, count
		public int buffItem, buffValue;
		public DateTime buffEnd;
		public DateTime nationWallNext;
		public string pendingProduct;
		public HashSet<string> usedOrders = new HashSet<string>();
		public GameConn conn;
	}

	public partial class World
	{
		public readonly Db db;
		public readonly int tick;
		readonly object gate = new object();
		readonly Random rnd = new Random(7);
		public readonly Dictionary<string, Account> byLive = new Dictionary<string, Account>();
		public readonly Dictionary<long, Account> byIdx = new Dictionary<long, Account>();
		public readonly List<Post> nationWall = new List<Post>();
		long nextIdx = 1001, nextId = 1;
		// armageddon (the "lord of destruction"): status 0 idle, 1 running until armaEnd; armaNation the last winner
		int armaStatus, armaNation;
		long armaLord;
		const string WorldName = "Stand-in World";
		DateTime armaEnd;

		public static readonly string[] Nations = { "", "Fire", "Water", "Earth", "Air" };
		// Buildings in the client's row order (BuildViewScript's icon order): gold, nuke, ATK, DEF by tier.
		static readonly int[,] BuildOrder = { { 1, 1 }, { 1, 4 }, { 2, 1 }, { 2, 4 }, { 1, 2 }, { 1, 5 }, { 2, 2 }, { 2, 5 }, { 1, 3 }, { 1, 6 }, { 2, 3 }, { 2, 6 } };
		// Per-building income, indexed as BuildViewScript.Incomes: (category-1)*6 + kind-1.
		static readonly int[] Incomes = { 200, 400, 1000, 100, 300, 1200, 1, 3, 12, 2, 4, 10 };
		static readonly int[] TierCost = { 500, 3000, 15000 };
		public const int MaxResearch = 5;
		public const int MaxBuildCount = 99;

		public World(Db d, int tickSeconds)
		{
			db = d; tick = tickSeconds;
			// A few resident castles so the battle list, rankings and ally matching have someone in them.
			string[] names = { "Ember", "Tide", "Boulder", "Cinder", "Reef", "Moss" };
			for (int i = 0; i < names.Length; i++)
			{
				Account a = NewAccount("resident-" + names[i]);
				MakeCastle(a, names[i], i % 3 + 1);
				a.score = 20 + 15 * i;
				foreach (MonRow m in db.mons.Where(m => m.elemental == a.nation && m.rlv <= 2)) a.mons[m.id] = 5 + 3 * i;
			}
		}

		public static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm"); }
		public static int Remain(DateTime end) { return Math.Max(0, (int)Math.Ceiling((end - DateTime.Now).TotalSeconds)); }

		Account NewAccount(string live)
		{
			Account a = new Account { liveId = live, idx = nextIdx++ };
			byLive[live] = a; byIdx[a.idx] = a;
			return a;
		}

		/// <summary>Starting values of a new castle.</summary>
		void MakeCastle(Account a, string name, int nation)
		{
			a.name = name; a.nation = nation; a.intro = "";
			a.score = 0; a.position = 0; a.goldstar = 0;
			a.ap = a.maxAp = 30; a.apTick = DateTime.Now;
			a.gold = 5000; a.nuke = 2000; a.crystal = 10;
			a.nextCollect = DateTime.Now; a.nextCapital = DateTime.Now;
			a.mons.Clear(); a.cards.Clear(); a.reports.Clear(); a.wall.Clear(); a.allies.Clear(); a.colonies.Clear(); a.notices.Clear(); a.artifacts.Clear();
			MonRow first = db.mons.Where(m => m.elemental == nation).OrderBy(m => m.rlv).FirstOrDefault();
			if (first != null) a.mons[first.id] = 10;
			a.cards.Add(new Card { idx = nextId++, id = db.heroes[0].id, star = 1, count = 1 });
			for (int i = 0; i < 12; i++) a.builds[i] = new Building { category = BuildOrder[i, 0], kind = BuildOrder[i, 1] };
			for (int i = 0; i < 4; i++) a.research[i] = new Research { kind = i + 1 };
			a.exploring = false;
			a.market = null;
			a.achieves.Clear();
			int fm = first != null ? first.id : 1;
			a.achieves.Add(new Achieve { id = 1, type = 400, condition = 1, require2 = 1, gold = 1000 });
			a.achieves.Add(new Achieve { id = 2, type = 200, condition = fm, require2 = 15, nuke = 500 });
			a.achieves.Add(new Achieve { id = 3, type = 300, condition = 1, require2 = 2, crystal = 5 });
			a.achieves.Add(new Achieve { id = 4, type = 100, require2 = 1, gold = 5000 });
			foreach (Achieve x in a.achieves) x.text = AchieveText(x);
			AddReport(a, "Welcome", "System", 0, "Welcome to your castle, lord of " + name + ".");
			a.hasCastle = true;	// after the welcome report: the client has no home screen for its notice yet
		}

		/// <summary>A mission's text, stating its own requirement.</summary>
		string AchieveText(Achieve x)
		{
			int n = x.require2;
			switch (x.type)
			{
			case 100: return n == 1 ? "Occupy a castle" : "Occupy " + n + " castles";
			case 200: MonRow m = db.Mon(x.condition); return "Own " + n + " " + (m != null ? m.name : "monsters");
			case 300: return "Own " + n + " common hero cards";
			}
			BuildRow b = db.builds.Find(r => BuildIndex(r.category, r.kind) == x.condition - 1);
			string what = b != null ? b.name : "building";
			return n == 1 ? "Build a " + what : "Build " + n + " " + what + "s";
		}

		void AddReport(Account a, string title, string sender, long senderId, string text)
		{
			a.reports.Insert(0, new Report { id = nextId++, title = title, date = Now(), sender = sender, senderId = senderId, contents = text, kind = 1 });	// kind 1: a report (MailContentsScript finds its date in the report list)
			int unread = a.reports.Count(r => !r.read);
			if (a.hasCastle) Push(a, Out.R(PacketType.NM_NEWMAIL, 0).I(unread).I(unread).I(unread));	// the mail badge shows the second (new mail)
		}

		public IEnumerable<Account> Castles { get { return byIdx.Values.Where(a => a.hasCastle); } }

		public int Rank(Account a) { return 1 + Castles.Count(c => c.score > a.score || (c.score == a.score && c.idx < a.idx)); }

		int UsersOf(int nation) { return Castles.Count(c => c.nation == nation); }

		int WeakNation()
		{
			int best = 1;
			for (int n = 2; n <= 3; n++) if (UsersOf(n) < UsersOf(best)) best = n;
			return best;
		}

		int[] Occupied(Account a)
		{
			int[] r = new int[4];
			foreach (long c in a.colonies) { Account t; if (byIdx.TryGetValue(c, out t) && t.nation >= 1 && t.nation <= 4) r[t.nation - 1]++; }
			return r;
		}

		/// <summary>AP regained at one point a minute.</summary>
		void UpdateAp(Account a)
		{
			if (a.ap >= a.maxAp) { a.apTick = DateTime.Now; return; }
			int n = (int)((DateTime.Now - a.apTick).TotalSeconds / 60);
			if (n > 0) { a.ap = Math.Min(a.maxAp, a.ap + n); a.apTick = a.apTick.AddSeconds(60 * n); }
			if (a.ap >= a.maxAp) a.apTick = DateTime.Now;
		}

		int ApRecovery(Account a)
		{
			if (a.ap >= a.maxAp) return 0;
			return Math.Max(0, 60 - (int)(DateTime.Now - a.apTick).TotalSeconds);
		}

		int BuildIndex(int category, int kind) { return (category - 1) * 6 + (kind - 1); }

		long BuildCost(Building b) { return (long)TierCost[(b.kind - 1) % 3] * (b.count + 1); }

		int IncomeOf(Account a, int type)
		{
			int sum = 0;
			foreach (Building b in a.builds) { int i = BuildIndex(b.category, b.kind); if (i / 3 == type) sum += Incomes[i] * b.count; }
			return sum;
		}

		int ResearchGold(Research r) { return 500 * r.lv * r.kind; }

		int NextMon(Account a, Research r)
		{
			if (r.kind != 1 || r.lv >= MaxResearch) return 0;
			MonRow m = db.mons.FirstOrDefault(x => (x.elemental == a.nation || x.elemental == 4) && x.rlv == r.lv + 1);
			return m != null ? m.id : 0;
		}

		bool Available(Account a, MonRow m) { return (m.elemental == a.nation || m.elemental == 4) && m.rlv <= a.research[0].lv; }

		int[] Properties()
		{
			int[] p = new int[(int)PropertyIdx.PropertyCount];
			p[(int)PropertyIdx.BUILD_AP] = 1;
			p[(int)PropertyIdx.RESEARCH_AP] = 1;
			p[(int)PropertyIdx.BATTLE_AP] = 2;
			p[(int)PropertyIdx.REFRESH_CRYSTAL] = 2;
			p[(int)PropertyIdx.APCHARGE_CRYSTAL] = 5;
			p[(int)PropertyIdx.EXCHANGE_RATE] = 100;
			p[(int)PropertyIdx.EXCHANGE_MIN] = 1000;
			p[(int)PropertyIdx.EXCHANGE_MAX] = 100000;
			p[(int)PropertyIdx.ARMAGEDDON_NEED_DRAGON] = 1;
			p[(int)PropertyIdx.ARMAGEDDON_TIME] = 1;
			p[(int)PropertyIdx.MARKET_REFRESH_TIME] = 1;
			p[(int)PropertyIdx.COLLECT_TIME] = 1;
			p[(int)PropertyIdx.CARD_OWN_MAX] = 20;
			p[(int)PropertyIdx.MON_OWN_MAX] = 20;
			p[(int)PropertyIdx.COLONY_BUFF] = 5;
			p[(int)PropertyIdx.RESEARCH_DESTRUCT] = 10;
			p[(int)PropertyIdx.BUILD_DESTRUCT] = 10;
			p[(int)PropertyIdx.GOLDSTAR_BUFF] = 10;
			p[(int)PropertyIdx.SILVERSTAR_BUFF] = 5;
			p[(int)PropertyIdx.MON_QUANTITY_MAX] = 9999;	// the client caps a summon at 9999 owned (UnitDetailScript, ArmyViewScript.MAX_MON_QTY)
			p[(int)PropertyIdx.MAP_COUNT] = db.maps.Count;
			p[(int)PropertyIdx.RANKSCORE_BATTLEWIN_COMBAT] = 10;
			p[(int)PropertyIdx.RANKSCORE_BATTLEWIN_NOCOMBAT] = 5;
			p[(int)PropertyIdx.RANKSCORE_BATTLELOSE] = 1;
			p[(int)PropertyIdx.RANKSCORE_BATTLEDEFSUCCESS] = 3;
			p[(int)PropertyIdx.ARMAGEDDON_SCORE_ATK_WIN_COMBAT] = 10;
			p[(int)PropertyIdx.ARMAGEDDON_SCORE_ATK_WIN_NOCOMBAT] = 5;
			p[(int)PropertyIdx.ARMAGEDDON_SCORE_ATK_LOSE] = 1;
			p[(int)PropertyIdx.ARMAGEDDON_SCORE_DEF_WIN] = 3;
			p[(int)PropertyIdx.ARMAGEDDON_SCORE_DEF_LOSE] = 1;
			p[(int)PropertyIdx.ARMAGEDDON_SCORE_ATK_TOPNATION] = 20;
			p[(int)PropertyIdx.REARCH_DIAMOND] = 5;
			return p;
		}

		public int Prop(PropertyIdx i) { return Properties()[(int)i]; }

		void NewMarket(Account a)
		{
			a.market = new Goods[4];
			List<MonRow> ms = db.mons.Where(m => m.elemental != 4 || m.rlv < 4).ToList();
			for (int i = 0; i < 4; i++)
			{
				if (i < 3)
				{
					MonRow m = ms[rnd.Next(ms.Count)];
					int n = 5 + rnd.Next(16);
					a.market[i] = new Goods { type = 0, kind = m.id, count = n, price = m.nuke * n * 2, crystal = Math.Max(1, m.nuke * n / 200) };
				}
				else
				{
					HeroRow h = db.heroes[rnd.Next(db.heroes.Count)];
					int star = 1 + rnd.Next(3);
					a.market[i] = new Goods { type = 1, kind = h.id, count = star, price = h.price * star * 2, crystal = 5 * star * h.grade };
				}
			}
			a.marketEnd = DateTime.Now.AddSeconds(60 * Prop(PropertyIdx.MARKET_REFRESH_TIME));
		}

		void AddCard(Account a, int id, int star, int count)
		{
			Card c = a.cards.Find(x => x.id == id && x.star == star);
			if (c == null) a.cards.Add(new Card { idx = nextId++, id = id, star = star, count = count });
			else c.count += count;
		}

		void Push(Account a, Out o) { if (a != null && a.conn != null && !a.conn.closed) a.conn.Send(o); }

		/// <summary>Timers: finished buildings are announced at once; research and exploration are
		/// announced when the client asks (its own countdown) or a couple of seconds after the end.</summary>
		public void Tick()
		{
			lock (gate)
			{
				DateTime now = DateTime.Now;
				foreach (Account a in byIdx.Values.ToList())
				{
					if (!a.hasCastle) continue;
					foreach (Building b in a.builds)
						if (b.working && now >= b.end)
						{
							b.working = false; b.count++;
							Push(a, BuildingOut(Out.R(PacketType.NM_BUILDINGINFO, 0), b));
						}
					foreach (Research r in a.research)
						if (r.working && now >= r.end.AddSeconds(2))
						{
							FinishResearch(a, r);
							Push(a, ResearchOut(Out.R(PacketType.NM_RESEARCHINFO, 0), a, r));
						}
					if (a.exploring && now >= a.exEnd.AddSeconds(2)) Push(a, EndExplore(a));
					if (a.buffItem != 0 && now >= a.buffEnd) { a.buffItem = 0; Push(a, CashBuffOut(Out.R(PacketType.NM_CASHBUFFINFO, 0), a)); }
				}
				if (armaStatus == 1 && now >= armaEnd)
				{
					// Not stopped: the world is destroyed and the nation ahead in the state screen's scores wins.
					armaStatus = 0; armaNation = TopNation();
					foreach (Account a in Castles.ToList()) { Push(a, new Out(PacketType.NM_WORLDDESTROYED).S(WorldName, StrLen.MAX_CASTLENAMELEN)); Push(a, new Out(PacketType.NM_ENDARMAGEDDON).I(armaNation)); }
					// The winning nation's lords get a medal (a gold star), which buys castle positions.
					foreach (Account a in Castles.Where(t => t.nation == armaNation).ToList()) { a.goldstar++; Push(a, Fin(new Out(PacketType.NM_ARMAGEDDONREWARD).I(1).I(0), a)); }
				}
			}
		}

		void FinishResearch(Account a, Research r)
		{
			r.working = false;
			r.lv = Math.Min(MaxResearch, r.lv + 1);
		}

		public void Disconnected(GameConn c)
		{
			lock (gate) { if (c.account != null && c.account.conn == c) c.account.conn = null; }
		}
	}
}
