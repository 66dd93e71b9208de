// Stand-in for the game's lobby, game and purchase-log servers: the request dispatcher. Each case
// reads the request as the client writes it and answers with the fields FMNetwork's handler reads,
// in order, computed from the world.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class World
	{
		// SM_CHECKVER's result. 3 would set the client's default_data (no position fields, extra
		// name fields); 0 sets only read_check_version, so the castle record carries a position.
		const int CheckVerResult = 0;
		static readonly bool DefaultData = CheckVerResult == 3;

		// Crystal products: id|name|price|currency, and the crystals each grants once paid.
		static readonly string[][] Products = {
			new[] { "gem100", "100 Crystals", "0.99", "USD", "100" },
			new[] { "gem550", "550 Crystals", "4.99", "USD", "550" },
			new[] { "gem1200", "1200 Crystals", "9.99", "USD", "1200" } };
		// Cash buffs: group, item, value %, term seconds, crystals, name.
		static readonly object[][] CashBuffs = {
			new object[] { 1, 1, 10, 86400, 20, "Attack +10%" },
			new object[] { 1, 2, 20, 86400, 40, "Attack +20%" },
			new object[] { 2, 3, 10, 86400, 5, "Defense +10%" } };	// one a new castle's crystals can buy
		public const string PublicKey = "STAND-IN-PUBLIC-KEY";

		// ---- record writers ----
		Out Fin(Out o, Account a) { return o.UL(a.gold).UL(a.nuke).I(a.crystal); }

		Out Castle(Out o, Account a)
		{
			UpdateAp(a);
			o.L(a.idx).S(a.name, StrLen.MAX_CASTLENAMELEN).S(Nations[a.nation], StrLen.MAX_ELEMENTALNAMELEN)
				.L(Rank(a)).L(a.score).I(a.ap).I(a.maxAp);
			foreach (int n in Occupied(a)) o.I(n);
			o.S(a.intro, StrLen.MAX_CASTLEINTROLEN).I(a.goldstar).I(0);
			if (!DefaultData) o.I(a.position);
			return o;
		}

		Out NewMail(Out o, Account a)
		{
			int unread = a.reports.Count(r => !r.read);
			return o.I(unread).I(0).I(unread);
		}

		Out Explore(Out o, Account a)
		{
			return o.Bool(a.exploring).I(a.exploring ? a.exMap : 0).I(a.exploring ? a.exCard : 0).I(a.exploring ? a.exStar : 0).I(a.exploring ? Remain(a.exEnd) : 0);
		}

		Out ResearchOut(Out o, Account a, Research r)
		{
			return o.I(r.kind).I(r.lv).I(r.working ? Math.Max(1, Remain(r.end)) : 0).I(r.lv >= MaxResearch ? 0 : ResearchGold(r)).I(tick).I(NextMon(a, r));
		}

		Out BuildingOut(Out o, Building b)
		{
			return o.I(b.category).I(b.kind).I(b.count).L(BuildCost(b)).I(tick).I(b.working ? Math.Max(1, Remain(b.end)) : 0);
		}

		Out Market(Out o, Account a)
		{
			if (a.market == null || DateTime.Now >= a.marketEnd) NewMarket(a);
			foreach (Goods g in a.market) o.I(g.type).I(g.kind).I(g.count).I(g.price).I(g.crystal);
			return o.I(Remain(a.marketEnd));
		}

		Out PostOut(Out o, Post p)
		{
			o.L(p.useridx).S(p.name, StrLen.MAX_CASTLENAMELEN).S(p.date, StrLen.MAX_CASTLENAMELEN).S(p.contents, StrLen.MAX_MAILCONTENTSLEN);
			if (!DefaultData) o.I(p.position);
			return o;
		}

		Out CastleInfo(Account a)
		{
			Out o = Out.R(PacketType.NM_CASTLEINFO, 0);
			o.S(a.liveId, StrLen.MAX_USERIDLEN);
			Castle(o, a);
			Fin(o, a);
			o.I(Remain(a.nextCollect));
			NewMail(o, a);
			Explore(o, a);
			foreach (Research r in a.research) ResearchOut(o, a, r);
			return o;
		}

		Out CashBuffOut(Out o, Account a)
		{
			int remain = Remain(a.buffEnd);
			if (a.buffItem == 0 || remain == 0) return o.I(0);
			return o.I(1).I(a.buffItem).I(a.buffValue).I(remain);
		}

		Out EndExplore(Account a)
		{
			a.exploring = false;
			MapRow map = db.Map(a.exMap) ?? db.maps[0];
			int lvExplore = a.research[1].lv, lvCapture = a.research[2].lv;
			List<MonRow> spot = db.mons.Where(m => m.id >= map.low && m.id <= map.high).ToList();
			MonRow enemy = spot.Count > 0 ? spot[rnd.Next(spot.Count)] : null;
			int captured = 0;
			if (enemy != null && a.mons.Count < Prop(PropertyIdx.MON_OWN_MAX) || enemy != null && a.mons.ContainsKey(enemy.id))
				captured = rnd.Next(1, 3 + lvCapture) * (a.exCard > 0 ? 2 : 1);
			if (enemy != null && captured > 0) a.mons[enemy.id] = (a.mons.ContainsKey(enemy.id) ? a.mons[enemy.id] : 0) + captured;
			ulong gainGold = 0, gainNuke = 0;
			int amount = map.resourcemax / 2 + rnd.Next(map.resourcemax / 2 + 1) + 50 * lvExplore;
			if (rnd.Next(2) == 0) { gainGold = (ulong)amount; a.gold += gainGold; } else { gainNuke = (ulong)amount; a.nuke += gainNuke; }
			int gainCard = 0, gainStar = 0;
			if (a.exCard > 0 || rnd.Next(3) == 0)
			{
				HeroRow h = db.heroes[rnd.Next(db.heroes.Count)];
				gainCard = h.id; gainStar = Math.Min(5, Math.Max(1, a.exStar));
				AddCard(a, gainCard, gainStar, 1);
			}
			AddReport(a, "Exploration: " + map.name, "Scout", 0, string.Format("{0} returned. Captured {1} {2}. Gained {3} gold, {4} nuke.",
				map.name, captured, enemy != null ? enemy.name : "-", gainGold, gainNuke));
			Out o = Out.R(PacketType.NM_ENDEXPLORE, 0);
			Fin(o, a);
			o.I(enemy != null ? enemy.id : 0).I(captured).I(a.exCard).I(a.exStar).I(gainCard).I(gainStar);
			o.UL(gainGold).UL(gainNuke).I(0);
			return o;
		}

		static Out Err(PacketType t, int code) { return Out.R(t, code); }

		// The server's announcement (--announce), sent again at every login; none when not set.
		static Out Announcement() { return Program.Announcement == null ? null : new Out(PacketType.NM_ANNOUNCEMENT).S(Program.Announcement); }

		// ---- dispatcher ----
		public void Handle(GameConn c, PacketType type, Packet p)
		{
			lock (gate)
			{
				Account a = c.account;
				if (a == null && type != PacketType.CM_SERVERLIST && type != PacketType.CM_CHECKVER && type != PacketType.CM_LOGIN)
				{
					Program.Log("ignored " + type + " before login from " + c.Who);
					return;
				}
				if (a != null && !a.hasCastle && type != PacketType.CM_CREATECASTLE && type != PacketType.CM_CHECKVER && type != PacketType.CM_LOGIN
					&& type != PacketType.CM_SERVERLIST)
				{
					// Requests a castle-less account cannot answer: reply "Castle does not exist" where a reply type exists.
					Program.Log("no castle yet for " + type + " from " + c.Who);
					PacketType reply = type + 1;
					if (Enum.IsDefined(typeof(PacketType), reply) && reply.ToString().StartsWith("SM_")) c.Send(Err(reply, 60));
					return;
				}
				Out o = Dispatch(c, a, type, p);
				if (o != null) c.Send(o);
			}
		}

		Out Dispatch(GameConn c, Account a, PacketType type, Packet p)
		{
			switch (type)
			{
			case PacketType.CM_SERVERLIST:
			{
				p.ReadString(StrLen.MAX_COUNTRYCODELEN);
				Out o = Out.R(PacketType.SM_SERVERLIST, 0).I(1);
				o.S(WorldName, StrLen.MAX_CASTLENAMELEN).I(0).S("127.0.0.1", StrLen.MAX_CASTLENAMELEN).I(Program.GamePort)
					.S(DateTime.Now.ToString("yyyy-MM-dd"), StrLen.MAX_CASTLENAMELEN).I(Castles.Count()).U(armaStatus == 1 ? (uint)Remain(armaEnd) : 0u).I(1);
				return o;
			}
			case PacketType.CM_CHECKVER:
				return Out.R(PacketType.SM_CHECKVER, CheckVerResult);
			case PacketType.CM_LOGIN:
			{
				string live = p.ReadString(StrLen.MAX_USERIDLEN);
				p.ReadString(StrLen.MAX_COUNTRYCODELEN); p.ReadString(StrLen.MAX_MAILCONTENTSLEN); p.ReadInt();
				if (string.IsNullOrEmpty(live)) return Out.R(PacketType.SM_LOGIN, 20000).I(WeakNation());
				Account acc;
				if (!byLive.TryGetValue(live, out acc)) acc = NewAccount(live);
				if (acc.conn != null && acc.conn != c) { Program.Log("replacing old connection of " + live); acc.conn.Close(); }
				acc.conn = c; c.account = acc;
				c.Send(new Out(PacketType.NM_WEAKNATION).I(WeakNation()));
				if (!acc.hasCastle)
				{
					Out n = Out.R(PacketType.SM_LOGIN, 10003).I(WeakNation()).L(acc.idx);
					for (int i = 1; i <= 4; i++) n.I(UsersOf(i));
					return n;
				}
				c.Send(Out.R(PacketType.SM_LOGIN, 0).I(WeakNation()));
				c.Send(new Out(PacketType.NM_RESEARCHMAXLV).I(0).I(MaxResearch).I(MaxResearch).I(MaxResearch).I(MaxResearch));
				c.Send(CastleInfo(acc));
				return Announcement();
			}
			case PacketType.CM_CREATECASTLE:
			{
				string name = p.ReadString(StrLen.MAX_CASTLENAMELEN) ?? "";
				int nation = p.ReadInt();
				if (a.hasCastle) return Err(PacketType.SM_CREATECASTLE, 10001);
				if (name.Length == 0) return Err(PacketType.SM_CREATECASTLE, 10000);
				if (name.Length > 8) return Err(PacketType.SM_CREATECASTLE, 10004);
				if (name == "noname" || name.Any(ch => !char.IsLetterOrDigit(ch) && ch != '_')) return Err(PacketType.SM_CREATECASTLE, 10002);
				if (nation < 1 || nation > 3) return Err(PacketType.SM_CREATECASTLE, 503);
				if (Castles.Any(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase))) return Err(PacketType.SM_CREATECASTLE, 10005);
				MakeCastle(a, name, nation);
				c.Send(Out.R(PacketType.SM_CREATECASTLE, 0));
				c.Send(new Out(PacketType.NM_RESEARCHMAXLV).I(0).I(MaxResearch).I(MaxResearch).I(MaxResearch).I(MaxResearch));
				c.Send(CastleInfo(a));
				return Announcement();
			}
			case PacketType.CM_GETNEWMAILCOUNTS:
				return Out.R(PacketType.SM_GETNEWMAILCOUNTS, 0).I(a.reports.Count(r => !r.read));
			case PacketType.CM_OWNMONLIST:
			{
				int page = p.ReadInt();
				var list = a.mons.Where(kv => kv.Value > 0).OrderBy(kv => kv.Key).ToList();
				Out o = Out.R(PacketType.SM_OWNMONLIST, 0).I(list.Count).I(list.Count).I(page);
				foreach (var kv in list) o.I(kv.Key).I(kv.Value);
				return o;
			}
			case PacketType.CM_AVAILMONLIST:
			{
				int page = p.ReadInt();
				// The grid shows the castle's element only (slot i is id nation + 4*i) and unlocks as many
				// slots as the list holds, so the list holds that element's monsters, in id order.
				List<MonRow> list = db.mons.Where(m => m.elemental == a.nation && Available(a, m)).OrderBy(m => m.id).ToList();
				Out o = Out.R(PacketType.SM_AVAILMONLIST, 0).I(list.Count).I(list.Count).I(page);
				foreach (MonRow m in list) o.I(m.id).I(m.elemental);
				return o;
			}
			case PacketType.CM_MONSTERINFO:
			{
				int id = p.ReadInt();
				MonRow m = db.Mon(id);
				if (m == null) return Err(PacketType.SM_MONSTERINFO, 70);
				return Out.R(PacketType.SM_MONSTERINFO, 0).I(m.id).I(m.rlv).I(a.mons.ContainsKey(id) ? a.mons[id] : 0);
			}
			case PacketType.CM_SUMMON:
			{
				int id = p.ReadInt(), count = p.ReadInt();
				MonRow m = db.Mon(id);
				if (m == null || count <= 0) return Err(PacketType.SM_SUMMON, 70);
				if (!Available(a, m)) return Err(PacketType.SM_SUMMON, 4);
				int own = a.mons.ContainsKey(id) ? a.mons[id] : 0;
				if (own == 0 && a.mons.Count(kv => kv.Value > 0) >= Prop(PropertyIdx.MON_OWN_MAX)) return Err(PacketType.SM_SUMMON, 30);
				if (own + count > Prop(PropertyIdx.MON_QUANTITY_MAX)) return Err(PacketType.SM_SUMMON, 32);
				ulong cost = (ulong)m.nuke * (ulong)count;
				if (a.nuke < cost) return Err(PacketType.SM_SUMMON, 6);
				a.nuke -= cost;
				a.mons[id] = own + count;
				return Fin(Out.R(PacketType.SM_SUMMON, 0), a).I(id).I(own + count);
			}
			case PacketType.CM_SELL:
			{
				int kind = p.ReadInt(); long id = p.ReadLong(); int count = p.ReadInt();
				if (count <= 0) return Err(PacketType.SM_SELL, 70);
				if (kind == 0)
				{
					int own;
					MonRow m = db.Mon((int)id);
					if (m == null || !a.mons.TryGetValue((int)id, out own) || own < count) return Err(PacketType.SM_SELL, 70);
					a.mons[(int)id] = own - count;
					if (own - count == 0) a.mons.Remove((int)id);
					a.nuke += (ulong)(m.nuke * count / 2);
				}
				else
				{
					Card cd = a.cards.Find(x => x.idx == id);
					if (cd == null || cd.count < count) return Err(PacketType.SM_SELL, 70);
					HeroRow h = db.Hero(cd.id);
					cd.count -= count;
					if (cd.count == 0) a.cards.Remove(cd);
					// The price the client's sell popup shows: castle score / 1000 x the hero's price,
					// kept between 10 and 1000 times that price, per card.
					long price = h != null ? h.price : 100;
					a.gold += (ulong)(Math.Min(Math.Max(a.score / 1000 * price, price * 10), price * 1000) * count);
				}
				return Fin(Out.R(PacketType.SM_SELL, 0).I(kind).L(id).I(count), a);
			}
			case PacketType.CM_CARDLIST:
			{
				int page = p.ReadInt();
				Out o = Out.R(PacketType.SM_CARDLIST, 0).I(a.cards.Count).I(a.cards.Count).I(Math.Max(1, page));
				foreach (Card cd in a.cards) o.L(cd.idx).B((byte)cd.id).B((byte)cd.star).I(cd.count);
				return o;
			}
			case PacketType.CM_GETBATTLENOTIFY:
			{
				Out o = Out.R(PacketType.NM_BATTLENOTIFY, 0).I(a.notices.Count);
				foreach (Notice n in a.notices)
					o.L(n.useridx).S(n.name, StrLen.MAX_CASTLENAMELEN).S(n.defender, StrLen.MAX_CASTLENAMELEN).I(n.result).I(n.isAttack).S(n.date, StrLen.MAX_CASTLENAMELEN);
				a.notices.Clear();
				return o;
			}
			case PacketType.CM_GETPROPERTY:
			{
				int[] pr = Properties();
				Out o = Out.R(PacketType.SM_GETPROPERTY, 0).I(pr.Length);
				foreach (int v in pr) o.I(v);
				return o;
			}
			case PacketType.CM_BUILDINGINFO:
			{
				Out o = Out.R(PacketType.SM_BUILDINGINFO, 0);
				foreach (Building b in a.builds) BuildingOut(o, b);
				return o;
			}
			case PacketType.CM_STARTBUILDING:
			{
				int cat = p.ReadInt(), kind = p.ReadInt();
				Building b = a.builds.FirstOrDefault(x => x.category == cat && x.kind == kind);
				if (b == null) return Err(PacketType.SM_STARTBUILDING, 70);
				if (b.working) return Err(PacketType.SM_STARTBUILDING, 1);
				if (b.count >= MaxBuildCount) return Err(PacketType.SM_STARTBUILDING, 41);
				long cost = BuildCost(b);
				UpdateAp(a);
				if (a.gold < (ulong)cost) return Err(PacketType.SM_STARTBUILDING, 2);
				if (a.ap < Prop(PropertyIdx.BUILD_AP)) return Err(PacketType.SM_STARTBUILDING, 5);
				a.gold -= (ulong)cost;
				a.ap -= Prop(PropertyIdx.BUILD_AP);
				a.score += 1;
				b.working = true; b.end = DateTime.Now.AddSeconds(tick);
				return BuildingOut(Fin(Out.R(PacketType.SM_STARTBUILDING, 0), a), b);
			}
			case PacketType.CM_RESEARCHINFO:
			{
				Out o = Out.R(PacketType.SM_RESEARCHINFO, 0);
				foreach (Research r in a.research) ResearchOut(o, a, r);
				return o;
			}
			case PacketType.CM_STARTRESEARCH:
			{
				int kind = p.ReadInt();
				if (kind < 1 || kind > 4) return Err(PacketType.SM_STARTRESEARCH, 70);
				Research r = a.research[kind - 1];
				if (r.working) return Err(PacketType.SM_STARTRESEARCH, 1);
				if (r.lv >= MaxResearch) return Err(PacketType.SM_STARTRESEARCH, 40);
				UpdateAp(a);
				if (a.gold < (ulong)ResearchGold(r)) return Err(PacketType.SM_STARTRESEARCH, 2);
				if (a.ap < Prop(PropertyIdx.RESEARCH_AP)) return Err(PacketType.SM_STARTRESEARCH, 5);
				a.gold -= (ulong)ResearchGold(r);
				a.ap -= Prop(PropertyIdx.RESEARCH_AP);
				a.score += 2;
				r.working = true; r.end = DateTime.Now.AddSeconds(tick);
				return Fin(Out.R(PacketType.SM_STARTRESEARCH, 0), a).I(kind).I(tick);
			}
			case PacketType.CM_ENDRESEARCHSCHEDULE:
			{
				int kind = p.ReadInt();
				if (kind < 1 || kind > 4) return null;
				Research r = a.research[kind - 1];
				// The client's countdown started when it read the reply, so it is never early by
				// more than the tolerance; a request well before the end gets the current state back.
				if (r.working && DateTime.Now >= r.end.AddSeconds(-2)) FinishResearch(a, r);
				return ResearchOut(Out.R(PacketType.NM_RESEARCHINFO, 0), a, r);
			}
			case PacketType.CM_STARTEXPLORE:
			{
				int map = p.ReadInt(), card = p.ReadInt(), star = p.ReadInt();
				if (a.exploring) return Err(PacketType.SM_STARTEXPLORE, 10);
				if (db.Map(map) == null) return Err(PacketType.SM_STARTEXPLORE, 11);
				if (card > 0)
				{
					Card cd = a.cards.Find(x => x.id == card && x.star == star);
					if (cd == null || card > 114) return Err(PacketType.SM_STARTEXPLORE, 13);
					if (--cd.count == 0) a.cards.Remove(cd);
				}
				a.exploring = true; a.exMap = map; a.exCard = card > 0 ? card : 0; a.exStar = card > 0 ? star : 0;
				a.exEnd = DateTime.Now.AddSeconds(Math.Max(1, tick - (a.research[1].lv - 1) / 2));
				c.Send(Explore(Out.R(PacketType.SM_STARTEXPLORE, 0), a));
				return Explore(Out.R(PacketType.NM_EXPLORE, 0), a);
			}
			case PacketType.CM_ENDEXPLORE:
			{
				// "Complete" before the end costs the map's AP.
				if (!a.exploring) return Err(PacketType.NM_ENDEXPLORE, 200);
				if (DateTime.Now < a.exEnd)
				{
					int cost = (db.Map(a.exMap) ?? db.maps[0]).apcost;
					UpdateAp(a);
					if (a.ap < cost) return Err(PacketType.NM_ENDEXPLORE, 5);
					a.ap -= cost;
				}
				return EndExplore(a);
			}
			case PacketType.CM_ENDEXPLORINGSCHEDULE:
				if (!a.exploring) return null;	// already announced by the timer
				if (DateTime.Now >= a.exEnd.AddSeconds(-2)) return EndExplore(a);
				return Explore(Out.R(PacketType.NM_EXPLORE, 0), a);
			case PacketType.CM_ENDBUILDINGSCHEDULE:
				return null;	// buildings are announced by the timer
			case PacketType.CM_GETACHIEVEMENT:
			{
				List<Achieve> list = a.achieves.Take(4).ToList();
				Out o = Out.R(PacketType.SM_GETACHIEVEMENT, 0).I(list.Count);
				foreach (Achieve x in list)
					o.I(x.id).I(x.type).I(x.condition).I(x.require1).I(x.require2).L(x.gold).L(x.nuke).I(x.crystal).S(x.text, StrLen.MAX_ACHIEVECONTENTSLEN);
				return o;
			}
			case PacketType.CM_COMPLETEACHIEVEMENT:
			{
				int id = p.ReadInt(); p.ReadInt();
				Achieve x = a.achieves.Find(q => q.id == id);
				if (x == null) return Err(PacketType.SM_COMPLETEACHIEVEMENT, 70);
				if (!AchieveDone(a, x)) return Err(PacketType.SM_COMPLETEACHIEVEMENT, 903);
				// The client reads the finance after the reward and compares it with its own.
				a.gold += (ulong)x.gold; a.nuke += (ulong)x.nuke; a.crystal += x.crystal;
				x.require2 *= 2; x.gold *= 2; x.nuke *= 2; x.crystal *= 2; x.id += 10;
				x.text = AchieveText(x);
				if (x.require2 > 64) a.achieves.Remove(x);
				return Fin(Out.R(PacketType.SM_COMPLETEACHIEVEMENT, 0), a);
			}
			case PacketType.CM_REPORTLIST:
			{
				int page = Math.Max(0, p.ReadInt());
				List<Report> list = a.reports.Skip(page * 20).Take(20).ToList();
				Out o = Out.R(PacketType.SM_REPORTLIST, 0).I(0).I(list.Count).I(page);
				foreach (Report r in list) o.L(r.id).B((byte)(r.read ? 1 : 0)).S(r.title, StrLen.MAX_IPSTRLEN).S(r.date, StrLen.MAX_IPSTRLEN);
				return o;
			}
			case PacketType.CM_REPORTCONTENTS:
			{
				long id = p.ReadLong();
				Report r = a.reports.Find(x => x.id == id);
				if (r == null) return Err(PacketType.SM_REPORTCONTENTS, 70);
				r.read = true;
				return Out.R(PacketType.SM_REPORTCONTENTS, 0).L(r.id).B(r.kind).L(r.senderId).S(r.sender).S(r.contents);
			}
			case PacketType.CM_GETCASTLEINFO:
			{
				Account t;
				if (!byIdx.TryGetValue(p.ReadLong(), out t) || !t.hasCastle) return Err(PacketType.SM_GETCASTLEINFO, 60);
				return Castle(Out.R(PacketType.SM_GETCASTLEINFO, 0), t);
			}
			case PacketType.CM_MODIFYINTRODUCE:
				a.intro = p.ReadString(StrLen.MAX_CASTLEINTROLEN) ?? "";
				return Out.R(PacketType.SM_MODIFYINTRODUCE, 0);
			case PacketType.CM_COLLECT:
				return Collect(a, p.ReadLong());
			case PacketType.CM_OCCUPIEDLIST:
			{
				int page = Math.Max(1, p.ReadInt());
				List<Account> list = a.colonies.Where(byIdx.ContainsKey).Select(i => byIdx[i]).ToList();
				List<Account> shown = list.Skip((page - 1) * 10).Take(10).ToList();
				Out o = Out.R(PacketType.SM_OCCUPIEDLIST, 0).I(list.Count).I(page).I(shown.Count);
				foreach (Account t in shown) o.L(t.idx).I(t.nation).S(t.name, StrLen.MAX_CASTLENAMELEN);
				return o;
			}
			case PacketType.CM_GETWALL:
			{
				Account t;
				if (!byIdx.TryGetValue(p.ReadLong(), out t)) return Err(PacketType.SM_GETWALL, 60);
				List<Post> list = t.wall.Take(20).ToList();
				Out o = Out.R(PacketType.SM_GETWALL, 0).I(list.Count);
				foreach (Post q in list) PostOut(o, q);
				return o;
			}
			case PacketType.CM_WRITEWALL:
			{
				long idx = p.ReadLong(); string text = p.ReadString(StrLen.MAX_MAILCONTENTSLEN) ?? "";
				Account t;
				if (!byIdx.TryGetValue(idx, out t)) return Err(PacketType.SM_WRITEWALL, 60);
				t.wall.Insert(0, new Post { useridx = a.idx, name = a.name, date = Now(), contents = text, position = a.position });
				if (t != a) Push(t, Out.R(PacketType.NM_NEWPOST, 0));
				return Out.R(PacketType.SM_WRITEWALL, 0);
			}
			case PacketType.CM_GETNATIONWALL:
			{
				List<Post> list = nationWall.Where(q => byIdx.ContainsKey(q.useridx) && byIdx[q.useridx].nation == a.nation).Take(20).ToList();
				Out o = Out.R(PacketType.SM_GETNATIONWALL, 0).I(list.Count);
				foreach (Post q in list) PostOut(o, q);
				return o;
			}
			case PacketType.CM_WRITENATIONWALL:
			{
				string text = p.ReadString(StrLen.MAX_MAILCONTENTSLEN) ?? "";
				if (DateTime.Now < a.nationWallNext) return Err(PacketType.SM_WRITENATIONWALL, 800);
				nationWall.Insert(0, new Post { useridx = a.idx, name = a.name, date = Now(), contents = text, position = a.position });
				a.nationWallNext = DateTime.Now.AddSeconds(tick * 2);
				return Out.R(PacketType.SM_WRITENATIONWALL, 0).I(tick * 2);
			}
			case PacketType.CM_MARKETINFO:
				return Market(Out.R(PacketType.SM_MARKETINFO, 0), a);
			case PacketType.CM_REFRESHMARKET:
			{
				int cost = Prop(PropertyIdx.REFRESH_CRYSTAL);
				if (a.crystal < cost) return Err(PacketType.SM_REFRESHMARKET, 3);
				a.crystal -= cost;
				NewMarket(a);
				return Fin(Market(Out.R(PacketType.SM_REFRESHMARKET, 0), a), a);
			}
			case PacketType.CM_BUYGOODS:
			{
				int slot = p.ReadInt(), cur = p.ReadInt();
				if (a.market == null || slot < 0 || slot > 3 || a.market[slot].kind == 0) return Err(PacketType.SM_BUYGOODS, 70);
				Goods g = a.market[slot];
				if (cur == 0) { if (a.gold < (ulong)g.price) return Err(PacketType.SM_BUYGOODS, 2); a.gold -= (ulong)g.price; }
				else { if (a.crystal < g.crystal) return Err(PacketType.SM_BUYGOODS, 3); a.crystal -= g.crystal; }
				if (g.type == 0) a.mons[g.kind] = (a.mons.ContainsKey(g.kind) ? a.mons[g.kind] : 0) + g.count;
				else AddCard(a, g.kind, g.count, 1);
				g.kind = 0;
				return Fin(Out.R(PacketType.SM_BUYGOODS, 0), a).I(slot);
			}
			case PacketType.CM_BATTLELIST:
			{
				List<Account> list = Castles.Where(t => t != a && t.nation != a.nation && !a.colonies.Contains(t.idx)).OrderBy(t => Math.Abs(t.score - a.score)).Take(10).ToList();
				int raidRemain, raid = RaidState(out raidRemain);
				Out o = Out.R(PacketType.SM_BATTLELIST, 0).I(list.Count + (raid == 2 ? 1 : 0));
				o.I(armaStatus).I(armaStatus == 1 ? Remain(armaEnd) : 0).I(raid).I(raidRemain);
				foreach (Account t in list)
				{
					o.L(t.idx).S(t.name, StrLen.MAX_CASTLENAMELEN).S(Nations[t.nation], StrLen.MAX_ELEMENTALNAMELEN).I(Occupied(t).Sum());
					if (!DefaultData) o.I(t.position);
				}
				if (raid == 2)	// the boss row, last: user 0, its name a language key
				{
					o.L(0).S(db.Mon(RaidBoss).name, StrLen.MAX_CASTLENAMELEN).S(Nations[db.Mon(RaidBoss).elemental], StrLen.MAX_ELEMENTALNAMELEN).I(0);
					if (!DefaultData) o.I(0);
				}
				return o;
			}
			case PacketType.CM_ATTACK:
			{
				long target = p.ReadLong(), cardIdx = p.ReadLong();
				return target == 0 ? RaidAttack(a, cardIdx) : Attack(a, target, cardIdx);
			}
			case PacketType.CM_SYNCAP:
				UpdateAp(a);
				return Out.R(PacketType.SM_SYNCAP, 0).I(a.ap).I(ApRecovery(a)).I(Rank(a)).L(a.score);
			case PacketType.CM_RECHARGEAP:
			{
				UpdateAp(a);
				if (a.ap >= a.maxAp) return Out.R(PacketType.SM_RECHARGEAP, -1);
				int cost = Prop(PropertyIdx.APCHARGE_CRYSTAL);
				if (a.crystal < cost) return Err(PacketType.SM_RECHARGEAP, 3);
				a.crystal -= cost; a.ap = a.maxAp; a.apTick = DateTime.Now;
				return Fin(Out.R(PacketType.SM_RECHARGEAP, 0), a).I(a.ap);
			}
			case PacketType.CM_BUYRESOURCE:
			{
				int kind = p.ReadInt(), crystals = p.ReadInt();
				if (crystals <= 0) return Err(PacketType.SM_BUYRESOURCE, 70);
				if (a.crystal < crystals) return Err(PacketType.SM_BUYRESOURCE, 3);
				long rate = Prop(PropertyIdx.EXCHANGE_RATE);
				long per = Math.Max(Prop(PropertyIdx.EXCHANGE_MIN), Math.Min(a.score / rate * rate, Prop(PropertyIdx.EXCHANGE_MAX)));
				a.crystal -= crystals;
				if (kind == 1) a.gold += (ulong)(per * crystals); else a.nuke += (ulong)(per * crystals);
				return Fin(Out.R(PacketType.SM_BUYRESOURCE, 0), a);
			}
			case PacketType.CM_ALLYLIST:
			{
				List<Ally> list = a.allies.Where(x => byIdx.ContainsKey(x.idx)).Take(ConquerViewScript.MAX_ALLIANCE).ToList();
				Out o = Out.R(PacketType.SM_ALLYLIST, 0).I(list.Count);
				foreach (Ally x in list)
				{
					Account t = byIdx[x.idx];
					o.L(t.idx).S(t.name, StrLen.MAX_CASTLENAMELEN).I(x.status).I(Occupied(t).Sum()).I(Remain(x.nextCollect));
				}
				return o;
			}
			case PacketType.CM_INVITEALLY:
			{
				string name = p.ReadString(StrLen.MAX_CASTLENAMELEN) ?? "";
				Account t = Castles.FirstOrDefault(x => x.name == name);
				if (t == null) return Err(PacketType.SM_INVITEALLY, 60);
				if (t == a) return Err(PacketType.SM_INVITEALLY, -110);
				if (a.allies.Any(x => x.idx == t.idx)) return Err(PacketType.SM_INVITEALLY, 302);
				if (t.nation != a.nation) return Err(PacketType.SM_INVITEALLY, 303);
				if (a.allies.Count >= ConquerViewScript.MAX_ALLIANCE) return Err(PacketType.SM_INVITEALLY, 300);
				if (t.allies.Count >= ConquerViewScript.MAX_ALLIANCE) return Err(PacketType.SM_INVITEALLY, 301);
				a.allies.Add(new Ally { idx = t.idx, status = 1 });
				t.allies.Add(new Ally { idx = a.idx, status = 2 });
				// Resident castles have no player behind them: they accept at once.
				if (t.liveId.StartsWith("resident-")) { a.allies.Last().status = 0; t.allies.Last().status = 0; }
				return Out.R(PacketType.SM_INVITEALLY, 0);
			}
			case PacketType.CM_ACCEPTALLY:
			{
				long idx = p.ReadLong();
				Ally mine = a.allies.Find(x => x.idx == idx && x.status == 2);
				Account t;
				if (mine == null || !byIdx.TryGetValue(idx, out t)) return Err(PacketType.SM_ACCEPTALLY, 70);
				mine.status = 0;
				Ally theirs = t.allies.Find(x => x.idx == a.idx);
				if (theirs != null) theirs.status = 0;
				Push(t, Out.R(PacketType.NM_CHANGEALLY, 0).L(a.idx).I(0));
				return Out.R(PacketType.SM_ACCEPTALLY, 0);
			}
			case PacketType.CM_DISMISSALLY:
			case PacketType.CM_DENYALLY:
			{
				long idx = p.ReadLong();
				PacketType rt = type == PacketType.CM_DENYALLY ? PacketType.SM_DENYALLY : PacketType.SM_DISMISSALLY;
				Ally mine = a.allies.Find(x => x.idx == idx);
				if (mine == null) return Err(rt, 70);
				a.allies.Remove(mine);
				Account t;
				if (byIdx.TryGetValue(idx, out t))
				{
					t.allies.RemoveAll(x => x.idx == a.idx);
					Push(t, Out.R(PacketType.NM_CHANGEALLY, 0).L(a.idx).I(mine.status == 2 ? 1 : 2));
				}
				return Out.R(rt, 0);
			}
			case PacketType.CM_COLLECTALLALLIANCE:
			{
				ulong g = 0, n = 0;
				List<long> done = new List<long>();
				foreach (Ally x in a.allies.Where(x => x.status == 0 && Remain(x.nextCollect) == 0 && byIdx.ContainsKey(x.idx)))
				{
					Account t = byIdx[x.idx];
					g += (ulong)(500 + IncomeOf(t, 0) / 4); n += (ulong)(250 + IncomeOf(t, 1) / 4);
					x.nextCollect = DateTime.Now.AddSeconds(60 * Prop(PropertyIdx.COLLECT_TIME));
					done.Add(x.idx);
				}
				if (done.Count == 0) return Err(PacketType.SM_COLLECTALLALLIANCE, 51);
				a.gold += g; a.nuke += n;
				Out o = Out.R(PacketType.SM_COLLECTALLALLIANCE, 0).I(60 * Prop(PropertyIdx.COLLECT_TIME)).I((int)g).I((int)n);
				Fin(o, a).I(done.Count);
				foreach (long i in done) o.L(i);
				return o;
			}
			case PacketType.CM_GETMATCHINGALLY:
			{
				List<Account> list = Castles.Where(t => t != a && t.nation == a.nation && !a.allies.Any(x => x.idx == t.idx)).OrderByDescending(t => t.score).Take(10).ToList();
				Out o = Out.R(PacketType.SM_GETMATCHINGALLY, 0).I(list.Count);
				foreach (Account t in list) o.I(Rank(t)).S(t.name, StrLen.MAX_CASTLENAMELEN).L(t.score).I(t.allies.Count(x => x.status == 0));
				return o;
			}
			case PacketType.CM_GETCAPITALINFO:
				return Out.R(PacketType.SM_GETCAPITALINFO, 0).I(TopNation()).I(Remain(a.nextCapital));
			case PacketType.CM_COLLECTCAPITAL:
			{
				if (a.nation != TopNation()) return Err(PacketType.SM_COLLECTCAPITAL, 50);
				if (Remain(a.nextCapital) > 0) return Err(PacketType.SM_COLLECTCAPITAL, 51);
				int g = 1000, n = 500;
				a.gold += (ulong)g; a.nuke += (ulong)n;
				a.nextCapital = DateTime.Now.AddSeconds(60 * Prop(PropertyIdx.COLLECT_TIME));
				return Fin(Out.R(PacketType.SM_COLLECTCAPITAL, 0).I(Remain(a.nextCapital)).I(g).I(n), a);
			}
			case PacketType.CM_RANKING:
			{
				int req = p.ReadInt();
				List<Account> all = Castles.OrderBy(Rank).ToList();
				int pages = Math.Max(1, (all.Count + 19) / 20);
				int page = req <= 0 ? (Rank(a) - 1) / 20 + 1 : Math.Min(req, pages);
				List<Account> list = all.Skip((page - 1) * 20).Take(20).ToList();
				Out o = Out.R(PacketType.SM_RANKING, 0).I(page).I(pages).I(list.Count);
				foreach (Account t in list)
				{
					o.I(Rank(t)).L(t.idx).S(t.name, StrLen.MAX_CASTLENAMELEN).I(t.nation).I((int)t.score).I(t.allies.Count(x => x.status == 0)).I(t.position);
					if (DefaultData) o.S("Pos" + t.position, StrLen.MAX_COUNTRYCODELEN);
				}
				return o;
			}
			case PacketType.CM_GETPOSITIONINFO:
			{
				Out o = Out.R(PacketType.SM_GETPOSITIONINFO, 0);
				PositionOut(o, a.position);
				return PositionOut(o, Math.Min(5, a.position + 1));
			}
			case PacketType.CM_BUYCASTLEPOSITION:
			{
				int number = p.ReadInt(), how = p.ReadInt();
				if (a.position >= 5 || number != a.position + 1) return Err(PacketType.SM_BUYCASTLEPOSITION, 903);
				if (how == 0) { if (a.goldstar < number) return Err(PacketType.SM_BUYCASTLEPOSITION, 901); a.goldstar -= number; }
				else { if (a.crystal < number * 5) return Err(PacketType.SM_BUYCASTLEPOSITION, 902); a.crystal -= number * 5; }
				a.position = number;
				Push(a, new Out(PacketType.NM_CHANGEDRANKININFO).S(a.name + " rose to rank position " + number));
				return Fin(Out.R(PacketType.SM_BUYCASTLEPOSITION, 0), a);
			}
			case PacketType.CM_PREPAREASYLUM:
			{
				Out o = Out.R(PacketType.SM_PREPAREASYLUM, 0);
				for (int i = 1; i <= 4; i++) o.I(UsersOf(i));
				return o;
			}
			case PacketType.CM_SEEKASYLUM:
			{
				int old = p.ReadInt(), nw = p.ReadInt();
				if (nw < 1 || nw > 3) return Err(PacketType.SM_SEEKASYLUM, 503);
				if (nw == a.nation) return Err(PacketType.SM_SEEKASYLUM, 504);
				foreach (Ally x in a.allies) { Account t; if (byIdx.TryGetValue(x.idx, out t)) t.allies.RemoveAll(y => y.idx == a.idx); }
				a.allies.Clear();
				a.nation = nw;
				return Out.R(PacketType.SM_SEEKASYLUM, 0);
			}
			case PacketType.CM_DELETECASTLE:
			{
				foreach (Account t in byIdx.Values) { t.allies.RemoveAll(x => x.idx == a.idx); t.colonies.Remove(a.idx); }
				a.hasCastle = false; a.name = "noname";
				return Out.R(PacketType.SM_DELETECASTLE, 0);
			}
			case PacketType.CM_GETRAIDSTATE:
				return RaidStateOut(a);
			case PacketType.CM_ARMAGEDDONSTATE:
			{
				Out o = new Out(PacketType.SM_ARMAGEDDONSTATE).I(armaStatus == 0 ? armaNation : 0);
				for (int i = 1; i <= 4; i++) o.I(UsersOf(i));
				for (int i = 1; i <= 4; i++) o.I((int)Castles.Where(t => t.nation == i).Sum(t => t.score));
				return o.I((int)a.score).I(Rank(a)).I(100).I(50);
			}
			case PacketType.CM_STARTARMAGEDDON:
			{
				if (armaStatus == 1) return Err(PacketType.SM_STARTARMAGEDDON, 201);
				int need = Prop(PropertyIdx.ARMAGEDDON_NEED_DRAGON);
				int dragon = db.mons.Where(m => m.rlv <= MaxResearch).OrderByDescending(m => m.rlv).First().id;	// the Dragon, not a monster no research reaches
				if (!a.mons.ContainsKey(dragon) || a.mons[dragon] < need) return Err(PacketType.SM_STARTARMAGEDDON, 202);
				a.mons[dragon] -= need;
				armaStatus = 1; armaLord = a.idx; armaEnd = DateTime.Now.AddSeconds(tick * 12);
				foreach (Account t in Castles.ToList()) Push(t, new Out(PacketType.NM_STARTEDARMAGEDDON).I(1).I(Remain(armaEnd)));	// the lord who started it too: his battle button shows the countdown
				return Out.R(PacketType.SM_STARTARMAGEDDON, 0);
			}
			case PacketType.CM_GETARMARANK:
			{
				int nation = p.ReadInt();
				List<Account> list = Castles.Where(t => t.nation == nation).OrderByDescending(t => t.score).Take(20).ToList();
				Out o = Out.R(PacketType.SM_GETARMARANK, 0);
				for (int i = 0; i < 20; i++)
				{
					Account t = i < list.Count ? list[i] : null;
					o.I(t != null ? i + 1 : 0).I(t != null ? (int)t.score : 0).S(t != null ? t.name : "", StrLen.MAX_CASTLENAMELEN);
					if (!DefaultData) o.I(t != null ? t.position : 0).L(t != null ? t.idx : 0);
				}
				return o;
			}
			case PacketType.CM_GETBUFFS:
			{
				string desc = string.Format("ATK +{0}%  DEF +{1}%  Colonies {2}", IncomeOf(a, 2), IncomeOf(a, 3), a.colonies.Count);
				Out o = new Out(PacketType.SM_GETBUFFS).S(desc).I(a.artifacts.Count);
				foreach (var kv in a.artifacts) o.I(kv.Key).I(kv.Value).S("Raid boss kill, damage rank " + (kv.Key < 6 ? kv.Key.ToString() : "6 or below"));
				return o;
			}
			case PacketType.CM_GETCASHBUFFLIST:
			{
				Out o = new Out(PacketType.SM_GETCASHBUFFLIST).I(CashBuffs.Length);
				foreach (object[] b in CashBuffs) o.I((int)b[0]).I((int)b[1]).I((int)b[2]).I((int)b[3]).I((int)b[4]).S((string)b[5], StrLen.MAX_IPSTRLEN);
				return o;
			}
			case PacketType.CM_BUYCASHBUFF:
			{
				int group = p.ReadInt(), item = p.ReadInt();
				object[] b = CashBuffs.FirstOrDefault(x => (int)x[0] == group && (int)x[1] == item);
				if (b == null) return Err(PacketType.SM_BUYCASHBUFF, 700);
				if (Remain(a.buffEnd) > 0) return Err(PacketType.SM_BUYCASHBUFF, 701);
				if (a.crystal < (int)b[4]) return Err(PacketType.SM_BUYCASHBUFF, 3);
				a.crystal -= (int)b[4];
				a.buffItem = item; a.buffValue = (int)b[2]; a.buffEnd = DateTime.Now.AddSeconds((int)b[3]);
				return Fin(CashBuffOut(Out.R(PacketType.SM_BUYCASHBUFF, 0), a), a);
			}
			case PacketType.CM_CASHLIST:
				return new Out(PacketType.SM_CASHLIST).S(string.Join(",", Products.Select(x => string.Join("|", x.Take(4)))));
			case PacketType.CM_CHECKPURCHASESTATE:
				p.ReadByte();
				return Out.R(PacketType.SM_CHECKPURCHASESTATE, 0).S(PublicKey);
			case PacketType.CM_PREPAREPURCHASE_GLOBALGOOGLEMARKET:
			{
				p.ReadString(StrLen.MAX_USERIDLEN);
				string product = p.ReadString() ?? "";
				if (!Products.Any(x => x[0] == product)) return Err(PacketType.SM_PREPAREPURCHASE_GLOBALGOOGLEMARKET, 20003);
				a.pendingProduct = product;
				return Out.R(PacketType.SM_PREPAREPURCHASE_GLOBALGOOGLEMARKET, 0);
			}
			case PacketType.CM_PURCHASEANDROID_GLOBALGOOGLEMARKET:
			{
				p.ReadString(StrLen.MAX_USERIDLEN);
				string signed = p.ReadString() ?? "", signature = p.ReadString() ?? "";
				string product, order;
				int code = CheckGooglePurchase(a, signed, signature, out product, out order);
				if (code != 0) { Program.Log("purchase refused for " + a.liveId + ": not seen paid (" + code + ")"); return Err(PacketType.SM_PURCHASEANDROID_GLOBALGOOGLEMARKET, code); }
				int cash = int.Parse(Products.First(x => x[0] == product)[4]);
				a.usedOrders.Add(order);
				a.pendingProduct = null;
				a.crystal += cash;
				return Fin(Out.R(PacketType.SM_PURCHASEANDROID_GLOBALGOOGLEMARKET, 0).I(cash), a);
			}
			case PacketType.CM_PURCHASECANCELLED_GLOBALGOOGLEMARKET:
			case PacketType.CM_PURCHASECANCELLED_TSTORE:
			case PacketType.CM_PURCHASECANCELLED_OZSTORE:
			case PacketType.CM_PURCHASECANCELLED_OLLEH:
				a.pendingProduct = null;
				return null;
			case PacketType.CM_PREPAREPURCHASE_TSTORE:
			case PacketType.CM_PREPAREPURCHASE_OZSTORE:
			case PacketType.CM_PREPAREPURCHASE_OLLEH:
			case PacketType.CM_PREPAREPURCHASE_MOBILIANCE:
			case PacketType.CM_PURCHASEANDROID_TSTORE:
			case PacketType.CM_PURCHASEANDROID_OZSTORE:
			case PacketType.CM_PURCHASEANDROID_OLLEH:
				// Only the Google store is stood in for; the others are refused (no paid state to check).
				return Err(type + 1, 20003);
			case PacketType.CM_RALRATIAGIFT:
			{
				string json = p.ReadString() ?? "";
				// There is no gift service behind the stand-in to confirm a gift, so none is granted.
				return Err(PacketType.SM_RALRATIAGIFT, json.Trim().Length == 0 ? 600 : 602);
			}
			default:
				Program.Log("unhandled " + type + " from " + c.Who);
				return null;
			}
		}

		Out PositionOut(Out o, int n)
		{
			o.I(n).I(n).I(n * 5).I(n * 5).I(n * 5).I(n * 5);	// medals and gems: n and 5n for position n
			if (DefaultData) o.S("Pos" + n, StrLen.MAX_COUNTRYCODELEN).S("Pos" + n, StrLen.MAX_COUNTRYCODELEN);
			return o;
		}

		int TopNation()
		{
			int best = 1; long bestScore = -1;
			for (int n = 1; n <= 3; n++)
			{
				long s = Castles.Where(t => t.nation == n).Sum(t => t.score);
				if (s > bestScore) { best = n; bestScore = s; }
			}
			return best;
		}

		bool AchieveDone(Account a, Achieve x)
		{
			switch (x.type)
			{
			case 100: return a.colonies.Count >= x.require2;
			case 200: return a.mons.ContainsKey(x.condition) && a.mons[x.condition] >= x.require2;
			case 300: return a.cards.Where(cd => cd.id < 105 && (x.require1 == 0 || cd.star == x.require1)).Sum(cd => cd.count) >= x.require2;
			case 400: return a.builds.Any(b => BuildIndex(b.category, b.kind) == x.condition - 1 && b.count >= x.require2);
			}
			return false;
		}

		Out Collect(Account a, long idx)
		{
			if (idx == a.idx)
			{
				if (Remain(a.nextCollect) > 0) return Err(PacketType.SM_COLLECT, 51);
				int colonyBonus = 100 + Prop(PropertyIdx.COLONY_BUFF) * a.colonies.Count;
				int g = (1000 + IncomeOf(a, 0)) * colonyBonus / 100, n = (500 + IncomeOf(a, 1)) * colonyBonus / 100;
				a.gold += (ulong)g; a.nuke += (ulong)n;
				a.nextCollect = DateTime.Now.AddSeconds(60 * Prop(PropertyIdx.COLLECT_TIME));
				return Fin(Out.R(PacketType.SM_COLLECT, 0).L(idx).I(Remain(a.nextCollect)).I(g).I(n), a);
			}
			Ally x = a.allies.Find(q => q.idx == idx && q.status == 0);
			Account t;
			if (x == null || !byIdx.TryGetValue(idx, out t)) return Err(PacketType.SM_COLLECT, 50);
			if (Remain(x.nextCollect) > 0) return Err(PacketType.SM_COLLECT, 51);
			int ag = 500 + IncomeOf(t, 0) / 4, an = 250 + IncomeOf(t, 1) / 4;
			a.gold += (ulong)ag; a.nuke += (ulong)an;
			x.nextCollect = DateTime.Now.AddSeconds(60 * Prop(PropertyIdx.COLLECT_TIME));
			Push(t, Out.R(PacketType.NM_HELPALLY, 0).S(a.name, StrLen.MAX_CASTLENAMELEN).I(ag / 5).I(an / 5));
			t.gold += (ulong)(ag / 5); t.nuke += (ulong)(an / 5);
			return Fin(Out.R(PacketType.SM_COLLECT, 0).L(idx).I(Remain(x.nextCollect)).I(ag).I(an), a);
		}

		/// <summary>
		/// A Google purchase counts as paid only when the signed purchase data says so: a JSON
		/// object with "purchaseState":0 for a product this account prepared, an order id not seen
		/// before, and a signature present. Anything else (the billing stand-in answers unpaid) is
		/// refused with 44445.
		/// </summary>
		int CheckGooglePurchase(Account a, string signed, string signature, out string product, out string order)
		{
			string prod = JsonField(signed, "productId") ?? a.pendingProduct;
			product = prod;
			order = JsonField(signed, "orderId") ?? "";
			string state = JsonField(signed, "purchaseState");
			if (prod == null || !Products.Any(x => x[0] == prod)) return 20003;
			if (a.pendingProduct != null && product != a.pendingProduct) return 44445;
			if (state != "0" || signature.Trim().Length == 0 || order.Length == 0) return 44445;
			if (a.usedOrders.Contains(order)) return -901;
			return 0;
		}

		static string JsonField(string json, string key)
		{
			int i = json.IndexOf("\"" + key + "\"", StringComparison.Ordinal);
			if (i < 0) return null;
			i = json.IndexOf(':', i);
			if (i < 0) return null;
			i++;
			while (i < json.Length && char.IsWhiteSpace(json[i])) i++;
			if (i < json.Length && json[i] == '"')
			{
				int e = json.IndexOf('"', i + 1);
				return e < 0 ? null : json.Substring(i + 1, e - i - 1);
			}
			int s = i;
			while (i < json.Length && (char.IsLetterOrDigit(json[i]) || json[i] == '-' || json[i] == '.')) i++;
			return json.Substring(s, i - s);
		}

		// ---- battle ----
		long Power(Account a, Dictionary<int, int> mons, int bonusType)
		{
			long sum = 0;
			foreach (var kv in mons) { MonRow m = db.Mon(kv.Key); if (m != null) sum += (long)m.power * kv.Value; }
			int bonus = IncomeOf(a, bonusType) + Prop(PropertyIdx.COLONY_BUFF) * a.colonies.Count / 5 + (Remain(a.buffEnd) > 0 ? a.buffValue : 0);
			return sum * (100 + bonus) / 100;
		}

		// What every attack needs and takes, a castle's or the raid boss's: an army, the AP, a usable
		// card. Null when it may go on.
		Out PayAttack(Account a, long cardIdx, out Card card)
		{
			card = cardIdx > 0 ? a.cards.Find(x => x.idx == cardIdx) : null;
			if (a.mons.Values.Sum() == 0) return Err(PacketType.SM_ATTACK, 88);
			UpdateAp(a);
			int apCost = Prop(PropertyIdx.BATTLE_AP);
			if (a.ap < apCost) return Err(PacketType.SM_ATTACK, 5);
			if (cardIdx > 0 && (card == null || card.id > 114)) return Err(PacketType.SM_ATTACK, 13);
			a.ap -= apCost;
			return null;
		}

		Out Attack(Account a, long target, long cardIdx)
		{
			Account t;
			if (!byIdx.TryGetValue(target, out t) || !t.hasCastle) return Err(PacketType.SM_ATTACK, 60);
			if (t == a) return Err(PacketType.SM_ATTACK, 402);
			if (t.nation == a.nation) return Err(PacketType.SM_ATTACK, 403);
			if (a.colonies.Contains(t.idx)) return Err(PacketType.SM_ATTACK, 401);
			Card card;
			Out refused = PayAttack(a, cardIdx, out card);
			if (refused != null) return refused;

			var mine = a.mons.Where(kv => kv.Value > 0).Take(7).ToList();
			var theirs = t.mons.Where(kv => kv.Value > 0).Take(7).ToList();
			long atk = Power(a, a.mons, 2), def = Power(t, t.mons, 3);
			int cardId = 0, cardStar = 0;
			long cardDamage = 0;
			if (card != null)
			{
				HeroRow h = db.Hero(card.id);
				cardId = card.id; cardStar = card.star;
				atk = atk * (100 + (h != null ? h.effectVal : 10) * card.star) / 100;
				cardDamage = def / 10;
				if (--card.count == 0) a.cards.Remove(card);
			}
			bool win = atk >= def;
			bool combat = theirs.Count > 0;
			int[] myLost = mine.Select(kv => kv.Value * (win ? 10 : 30) / 100).ToArray();
			int[] enLost = theirs.Select(kv => kv.Value * (win ? 30 : 10) / 100).ToArray();
			for (int i = 0; i < mine.Count; i++) a.mons[mine[i].Key] -= myLost[i];
			for (int i = 0; i < theirs.Count; i++) t.mons[theirs[i].Key] -= enLost[i];
			foreach (int k in a.mons.Where(kv => kv.Value <= 0).Select(kv => kv.Key).ToList()) a.mons.Remove(k);
			foreach (int k in t.mons.Where(kv => kv.Value <= 0).Select(kv => kv.Key).ToList()) t.mons.Remove(k);
			// The defender's changed rows (0: none left), before the battle notice that marks its list stale.
			List<int> changed = theirs.Where((kv, i) => enLost[i] > 0).Select(kv => kv.Key).ToList();
			Out mons = new Out(PacketType.NM_MONSTER).I(changed.Count);
			foreach (int k in changed) mons.I(k).I(t.mons.ContainsKey(k) ? t.mons[k] : 0);
			if (changed.Count > 0) Push(t, mons);

			int bonus = win ? Prop(combat ? PropertyIdx.RANKSCORE_BATTLEWIN_COMBAT : PropertyIdx.RANKSCORE_BATTLEWIN_NOCOMBAT) : Prop(PropertyIdx.RANKSCORE_BATTLELOSE);
			a.score += bonus;
			ulong loot = 0;
			if (win)
			{
				loot = t.gold / 10; t.gold -= loot; a.gold += loot;
				if (loot > 0) { Push(a, Fin(new Out(PacketType.NM_UPDATEFINANCE), a)); Push(t, Fin(new Out(PacketType.NM_UPDATEFINANCE), t)); }
				// A defeat of the lord who started the armageddon stops it.
				if (armaStatus == 1 && t.idx == armaLord)
				{
					armaStatus = 0; armaNation = 0;
					foreach (Account o in Castles.ToList()) Push(o, new Out(PacketType.NM_INTERRUPTEDARMAGEDDON).S(a.name, StrLen.MAX_CASTLENAMELEN).S(t.name, StrLen.MAX_CASTLENAMELEN));
				}
				if (!a.colonies.Contains(t.idx))
				{
					foreach (Account o in byIdx.Values) if (o.colonies.Remove(t.idx)) Push(o, OccupiedLost(o));
					a.colonies.Add(t.idx);
				}
			}
			else t.score += Prop(PropertyIdx.RANKSCORE_BATTLEDEFSUCCESS);

			string text = string.Format("{0} attacked {1}: {2}. Power {3} against {4}. Loot {5} gold.", a.name, t.name, win ? "victory" : "defeat", atk, def, loot);
			AddReport(a, "Battle with " + t.name, t.name, t.idx, text);
			AddReport(t, "Attacked by " + a.name, a.name, a.idx, text);
			// result is the notified castle's own outcome (1: the defender held, BattleNotifyPopupScript's battleResultWin).
			Notice n = new Notice { useridx = a.idx, name = a.name, defender = t.name, result = win ? 0 : 1, isAttack = 0, date = Now() };
			if (t.conn != null) Push(t, Out.R(PacketType.NM_BATTLENOTIFY, 0).I(1).L(n.useridx).S(n.name, StrLen.MAX_CASTLENAMELEN).S(n.defender, StrLen.MAX_CASTLENAMELEN).I(n.result).I(n.isAttack).S(n.date, StrLen.MAX_CASTLENAMELEN));
			else t.notices.Add(n);

			Out r = Out.R(PacketType.SM_ATTACK, 0);
			r.I(win ? 1 : 0).I(0).I(bonus).I(0).I(0).I(cardId).B((byte)cardStar);
			r.I(mine.Count);
			for (int i = 0; i < 7; i++) { if (i < mine.Count) r.I(i + 1).I(mine[i].Key).I(1).B(0).I(0); else r.I(0).I(0).I(0).B(0).I(0); }
			r.I(theirs.Count);
			for (int i = 0; i < 7; i++) { if (i < theirs.Count) r.I(i + 11).I(theirs[i].Key).I(0).B(0).I(0); else r.I(0).I(0).I(0).B(0).I(0); }
			int turns = combat ? Math.Min(50, mine.Count + theirs.Count) : 0;
			r.I(turns);
			if (turns > 0)
			{
				for (int i = 0; i < 50; i++)
				{
					if (i >= turns) { r.I(0).I(0).I(0).I(0).I(0).I(0).I(0).L(0).I(0).I(0); continue; }
					bool myTurn = i % 2 == 0;
					int mi = (i / 2) % mine.Count, ei = (i / 2) % theirs.Count;
					MonRow mm = db.Mon(mine[mi].Key), em = db.Mon(theirs[ei].Key);
					long dmg = myTurn ? (long)mm.power * mine[mi].Value : (long)em.power * theirs[ei].Value;
					r.I(mi + 1).I(mine[mi].Value).I(myTurn ? 0 : myLost[mi]).I(ei + 11).I(theirs[ei].Value).I(myTurn ? enLost[ei] : 0)
						.I(myTurn ? 1 : 0).L(dmg).I(0).I(0);
				}
			}
			bool cardTurn = card != null && theirs.Count > 0;
			r.I(cardTurn ? 1 : 0);
			if (cardTurn)
				for (int i = 0; i < 7; i++) { if (i == 0) r.L(cardDamage).I(11).I(theirs[0].Value).I(0); else r.L(0).I(0).I(0).I(0); }
			return r;
		}

		Out OccupiedLost(Account o)
		{
			Out r = Out.R(PacketType.NM_OCCUPIEDLOST, 0);
			foreach (int n in Occupied(o)) r.I(n);
			return r;
		}
	}
}
