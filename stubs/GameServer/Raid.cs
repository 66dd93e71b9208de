// Stand-in for the game's servers: the raid boss. Rounds follow a fixed schedule from the server's
// start (times in ticks): the boss is awaited for 15, hunted for 30, then the result stands for 10.
// Attacks on it (CM_ATTACK on user 0, the boss row of the battle list) take the attacker's power
// from its troops; the round's score of a castle is the damage it dealt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class World
	{
		// eRaidState: 1 awaited, 2 hunting, 3 boss killed, 4 boss ran away.
		const int RaidWait = 15, RaidHunt = 30, RaidResult = 10;
		const long RaidMaxHp = 3000;
		readonly DateTime raidEpoch = DateTime.Now;
		int raidRound = -1;
		long raidHp;
		readonly Dictionary<long, int> raidScore = new Dictionary<long, int>();

		int RaidBoss { get { return db.mons.Where(m => m.rlv <= MaxResearch).OrderByDescending(m => m.rlv).First().id; } }

		/// <summary>The raid's state now and the seconds left in it; a new round brings a new boss.</summary>
		int RaidState(out int remain)
		{
			int period = (RaidWait + RaidHunt + RaidResult) * tick;
			int t = (int)(DateTime.Now - raidEpoch).TotalSeconds;
			int round = t / period, phase = t % period;
			if (round != raidRound) { raidRound = round; raidHp = RaidMaxHp; raidScore.Clear(); }
			if (phase < RaidWait * tick) { remain = RaidWait * tick - phase; return 1; }
			if (raidHp > 0 && phase < (RaidWait + RaidHunt) * tick) { remain = (RaidWait + RaidHunt) * tick - phase; return 2; }
			remain = period - phase;
			return raidHp > 0 ? 4 : 3;
		}

		Out RaidStateOut(Account a)
		{
			int remain, state = RaidState(out remain);
			int score = raidScore.ContainsKey(a.idx) ? raidScore[a.idx] : 0;
			int rank = score > 0 ? 1 + raidScore.Values.Count(s => s > score) : 0;
			return new Out(PacketType.SM_GETRAIDSTATE).I(state).I(RaidBoss).L(raidHp).I(rank).I(score).I(remain).L(RaidMaxHp);
		}

		/// <summary>An attack on the boss while it is hunted: one blow of the whole army.</summary>
		Out RaidAttack(Account a, long cardIdx)
		{
			int remain;
			if (RaidState(out remain) != 2) return Err(PacketType.SM_ATTACK, 60);
			Card card;
			Out refused = PayAttack(a, cardIdx, out card);
			if (refused != null) return refused;
			long atk = Power(a, a.mons, 2);
			int cardId = 0, cardStar = 0;
			if (card != null)
			{
				HeroRow h = db.Hero(card.id);
				cardId = card.id; cardStar = card.star;
				atk = atk * (100 + (h != null ? h.effectVal : 10) * card.star) / 100;
				if (--card.count == 0) a.cards.Remove(card);
			}
			long before = raidHp, dmg = Math.Min(atk, raidHp);
			raidHp -= dmg;
			raidScore[a.idx] = (raidScore.ContainsKey(a.idx) ? raidScore[a.idx] : 0) + (int)dmg;
			// The kill: each castle that damaged the boss gets an artifact, its kind its damage rank (6 and below: 6).
			if (raidHp == 0)
				foreach (var kv in raidScore)
				{
					Account t;
					int kind = Math.Min(6, 1 + raidScore.Values.Count(s => s > kv.Value));
					if (byIdx.TryGetValue(kv.Key, out t)) t.artifacts[kind] = (t.artifacts.ContainsKey(kind) ? t.artifacts[kind] : 0) + 1;
				}
			MonRow boss = db.Mon(RaidBoss);
			// The client keeps this and shows it once the result is closed (BattleViewScript.BossAttackMsg).
			a.conn.Send(new Out(PacketType.NM_ERRORMESSAGE).S(string.Format("{0} damage to the {1}. {2} troops left.", dmg, boss.name, raidHp)));
			var mine = a.mons.Where(kv => kv.Value > 0).Take(7).ToList();
			Out r = Out.R(PacketType.SM_ATTACK, 0);
			r.I(raidHp == 0 ? 1 : 0).I(0).I(0).I(0).I(0).I(cardId).B((byte)cardStar);
			r.I(mine.Count);
			for (int i = 0; i < 7; i++) { if (i < mine.Count) r.I(i + 1).I(mine[i].Key).I(1).B(0).I(0); else r.I(0).I(0).I(0).B(0).I(0); }
			r.I(1);
			for (int i = 0; i < 7; i++) { if (i == 0) r.I(11).I(boss.id).I(0).B(0).I(0); else r.I(0).I(0).I(0).B(0).I(0); }
			r.I(1);
			for (int i = 0; i < 50; i++)
			{
				if (i == 0) r.I(1).I(mine[0].Value).I(0).I(11).I((int)before).I((int)dmg).I(1).L(dmg).I(0).I(0);
				else r.I(0).I(0).I(0).I(0).I(0).I(0).I(0).L(0).I(0).I(0);
			}
			return r.I(0);
		}
	}
}
