/*
 * Defines the Packable structs exchanged with the server. Each Read pulls its fields from a Packet
 * in a fixed order with no tags or lengths between them, so the statement order here is the wire
 * layout. The Write methods that encode fields use the same order. Nested structs and array
 * elements are read in place, and arrays are either counted or fixed-size. Structs with countdowns
 * store the received seconds plus the local time of receipt, and GetRemainTime subtracts the
 * elapsed wall-clock seconds, floored at zero. Several Read methods check UserInfoScript flags to
 * decide whether a trailing field is present, so both ends must agree on those flags.
 */
using UnityEngine;
using System;

/// <summary>
/// Server entry. Read stamps armageddonUpdateTime so that GetRemainTime can count the armageddon
/// seconds down locally, without another packet.
/// </summary>
public struct stServerInfo : Packable
{
    public string realName;
    public int mode;

    public string IP;
    public int PORT;

    public string startDate;
    public int competitor;
    public double armageddon;
    public int state;
    public DateTime armageddonUpdateTime;

    public void Write(ref Packet p)
    {
    }
    public void Read(ref Packet p)
    {
        realName = p.ReadString(StrLen.MAX_CASTLENAMELEN);
        mode  = p.ReadInt();
        IP = p.ReadString(StrLen.MAX_CASTLENAMELEN);
        PORT = p.ReadInt();
        startDate = p.ReadString(StrLen.MAX_CASTLENAMELEN);
        competitor = p.ReadInt();
        // armageddon arrives as an unsigned int and is widened to double; every uint value fits
        // exactly, so no precision is lost.
        armageddon = p.ReadUint();
        state = p.ReadInt();
        // Stamps the receipt time. The countdown therefore starts when the packet is parsed, not
        // when the server sent it.
        armageddonUpdateTime = DateTime.Now;
    }

    /// <summary>
    /// Counts down from the stored seconds. With armageddon 300 read 120 seconds ago it returns
    /// 180; after 300 or more seconds it returns 0, never a negative value.
    /// </summary>
    public double GetRemainTime()
    {
        double ret = armageddon - (DateTime.Now - armageddonUpdateTime).TotalSeconds;
        return Math.Max(ret, 0);
    }

    /// <summary>
    /// Restarts the countdown at r seconds as of now. Both fields change together; setting only
    /// armageddon would measure from the old receipt time.
    /// </summary>
    public void SetRemainTime(double r)
    {
        armageddon = r;
        armageddonUpdateTime = DateTime.Now;
    }
}

/// <summary>
/// Login request. Write chooses between a plain field layout and a wrapped layout for the Olleh
/// Android client.
/// </summary>
public struct CM_LOGIN : Packable
{
	public string userid;
	public string language;
	public string pushToken;
	public int version;
	public string phonenumber;
	public string udid;
	public string uuid;

    public void Read(ref Packet p) { }
    public void Write(ref Packet p)
    {
		// For Olleh, the fields are first written to a separate Packet. The Base64 text of those
		// bytes is then sent after a two-byte marker. Base64 output uses only letters, digits,
		// '+', '/' and '=', so no '|' can appear in the payload.
		if (TitleScript.clientOS == eClientOS.eClientOS_Android_Olleh) {
			// 올레에서는 | 문자가 없어짐
			p.WriteShort(0x4040);
			Packet p2 = new Packet();
			p2.WriteString(userid, StrLen.MAX_USERIDLEN);
			p2.WriteString(language, StrLen.MAX_COUNTRYCODELEN);
			p2.WriteString(pushToken, StrLen.MAX_MAILCONTENTSLEN);
			p2.WriteInt(version);
			p2.WriteString(phonenumber, StrLen.MAX_CASTLENAMELEN);
			p2.WriteString(udid, StrLen.MAX_USERIDLEN);
			p2.WriteString(uuid, StrLen.MAX_USERIDLEN);
			// Only the first PacketLen bytes of the scratch buffer hold data, so just those are
			// copied before encoding.
			byte[] t = new byte[p2.PacketLen];
			System.Array.Copy( p2.Buffer, t, p2.PacketLen );
			string b64 = Convert.ToBase64String(t);
			// Base64 text is pure ASCII, so this gives one byte per character. For example, 12
			// body bytes become 16 characters and then 16 bytes.
			t = System.Text.Encoding.ASCII.GetBytes(b64);
			p.Write( t );

		} else {
			// Same field order and length limits as the wrapped branch, but written directly, with
			// no marker or encoding.
			p.WriteString(userid, StrLen.MAX_USERIDLEN);
			p.WriteString(language, StrLen.MAX_COUNTRYCODELEN);
			p.WriteString(pushToken, StrLen.MAX_MAILCONTENTSLEN);
			p.WriteInt(version);
			p.WriteString(phonenumber, StrLen.MAX_CASTLENAMELEN);
			p.WriteString(udid, StrLen.MAX_USERIDLEN);
			p.WriteString(uuid, StrLen.MAX_USERIDLEN);
		}
    }
}

/// <summary>
/// Currency totals: gold and nuke are 64-bit unsigned and crystal is a 32-bit int, read in that
/// order.
/// </summary>
public struct stFinance : Packable
{
	public ulong gold;
	public ulong nuke;
	public int crystal;

    public void Write(ref Packet p)
    {
    }

    public void Read(ref Packet p)
    {
		gold = p.ReadULong();
		nuke = p.ReadULong();
		crystal = p.ReadInt();
    }
};

/// <summary>
/// Player summary. Nested castle, finance and mail structs are read between the scalar fields, and
/// nextcollect is a countdown handled like the other timed structs.
/// </summary>
public struct stUserInfo : Packable
{
	public string signature;
	public stCastleInfo castle;
	public stFinance finance;
	public double nextcollect;
	public stNewMail newmsg;
    public DateTime collectUpdateTime;

    public void Write(ref Packet p)
    {
    }

    public void Read(ref Packet p)
    {
		signature = p.ReadString(StrLen.MAX_USERIDLEN);
		// castle and finance are fields, so calling Read on them fills this struct's own copies.
		// Reading into a local copy would leave these fields unchanged.
		castle.Read(ref p);
		finance.Read(ref p);
		// The collect countdown arrives as an int of seconds and is stored as double, so it can be
		// combined with fractional elapsed time.
		nextcollect = p.ReadInt();
		newmsg.Read(ref p);
		Debug.Log("nnnnnnnnnnnnnnnnnnnnnn " + newmsg.total + "   " + newmsg.newmail + "   " + newmsg.newrecord );
		collectUpdateTime = DateTime.Now;
    }

    /// <summary>
    /// Returns nextcollect minus the seconds since collectUpdateTime, floored at 0. For example, 60
    /// received 15.5 seconds ago gives 44.5.
    /// </summary>
    public double GetRemainTime()
    {
        double ret = nextcollect - (DateTime.Now - collectUpdateTime).TotalSeconds;
        return Math.Max(ret, 0);
    }

    /// <summary>
    /// Resets the collect countdown to remain seconds from now, updating the timestamp in the same
    /// step.
    /// </summary>
    public void SetRemainTime(double remain)
    {
        nextcollect = remain;
        collectUpdateTime = DateTime.Now;
    }
}

/// <summary>
/// Castle details. The occupied counts are a fixed block of four ints, and a trailing position
/// field is present only under the UserInfoScript flags checked at the end of Read.
/// </summary>
public struct stCastleInfo : Packable
{
	public long useridx;
	public string name;
	public string elemental;
	public long rank;
	public long score;
	public int AP;
	public int maxAP;
	public int[] occupiedCount;
	public string introduce;
	public int goldstarCount;
	public int platform;
	public int[] researchLv;
	public int[] buildinfo;

	public int position;

    public void Write(ref Packet p)
    {
    }

    public void Read(ref Packet p)
    {
		useridx = p.ReadLong();
		name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		elemental = p.ReadString(StrLen.MAX_ELEMENTALNAMELEN);
		rank = p.ReadLong();
		score = p.ReadLong();
		AP = p.ReadInt();
		maxAP = p.ReadInt();
		// A new four-element array is allocated on every Read, so the stream must carry exactly
		// four counts here.
		occupiedCount = null;
		occupiedCount = new int[4];
		for (int i = 0; i < 4; ++i)
		{
			occupiedCount[i] = p.ReadInt();
		}
		introduce = p.ReadString( StrLen.MAX_CASTLEINTROLEN);
		goldstarCount = p.ReadInt();
		// An int after goldstarCount is read and not stored. It must still be consumed so that the
		// optional position int after it lines up.
		p.ReadInt();

		// position is read from the stream only when default_data is false and read_check_version
		// is true. In every other case it stays 0 and nothing more is consumed.
		position = 0;
		if (UserInfoScript.default_data) {
			Debug.Log ("!!!!!!!!!!");
			position = 0;
		} else if (UserInfoScript.read_check_version) {
			position = p.ReadInt();
			Debug.Log("pos------------>>>>>>>>>>>");
		}
    }
};

// 전체 내 정보
public struct stNotifyCastleInfo : Packable
{
    public stUserInfo ui;
    public stExplore exp;   //## 탐사
    public stBuildingInfo bi;
    public stResearchInfo ri;

    /// <summary>
    /// Delegates to each nested struct's Write in the same order that Read uses.
    /// </summary>
    public void Write(ref Packet p)
    {
        ui.Write(ref p);
        exp.Write(ref p);
        bi.Write(ref p);
        ri.Write(ref p);
    }

    /// <summary>
    /// Reads the user, exploration, building and research blocks back to back. This order must
    /// match the sender's, because nothing separates the blocks.
    /// </summary>
    public void Read(ref Packet p)
    {
        ui.Read(ref p);
        exp.Read(ref p);
        bi.Read(ref p);
        ri.Read(ref p);
    }
};

/// <summary>
/// Name change message: signature, then name. Write and Read use the same length limits, so the two
/// are symmetric.
/// </summary>
public struct stModifyName : Packable
{
	public string signature;
	public string name;

	public void Write(ref Packet p)
	{
		p.WriteString(signature, StrLen.MAX_USERIDLEN);
		p.WriteString(name, StrLen.MAX_CASTLENAMELEN);
	}
	
	public void Read(ref Packet p)
	{
		signature = p.ReadString(StrLen.MAX_USERIDLEN);
		name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
	}
};

/// <summary>
/// Owned monster entry. Write and Read share the same field order and length limits, with status
/// carried as a single char.
/// </summary>
public struct stOwnMon : Packable
{
    public int monidx;
    public string monName;
    public string elemental;
    public int count;
    public char status;      // 0 : 타입없음, 1 : nomal, 2 : bonus,  3 : goldstar,  4 : silverstar

    #region IProtocol implementation
	
	public void Write (ref Packet p)
	{
		p.WriteInt(monidx);
		p.WriteString(monName, StrLen.MAX_HEROCARDNAMELEN);
		p.WriteString(elemental, StrLen.MAX_ELEMENTALNAMELEN);
		p.WriteInt(count);
		p.WriteChar(status);
	}
	
	public void Read (ref Packet p)
	{
		monidx = p.ReadInt();
		monName = p.ReadString(StrLen.MAX_HEROCARDNAMELEN);
		elemental = p.ReadString(StrLen.MAX_ELEMENTALNAMELEN);
		count = p.ReadInt();
		status = p.ReadChar();
	}
	
	#endregion
};

public struct stAvailMonItem : Packable
{
	public int monidx;
	public int elemental;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		monidx = p.ReadInt();
		elemental = p.ReadInt();
	}
	
	#endregion
};

public struct stAvailMon : Packable
{
    public int monidx;
    public int owncount;

    #region IProtocol implementation

    public void Write(ref Packet p)
    {
        p.WriteInt(monidx);
        p.WriteInt(owncount);
    }

    public void Read(ref Packet p)
    {
        monidx = p.ReadInt();
        owncount = p.ReadInt();
    }

    #endregion
};

/// <summary>
/// Counted array: an int count followed by that many stAvailMon entries.
/// </summary>
public struct stAvailMonList : Packable
{ 
	public int count;
	public stAvailMon[] moninfo;

	public void Write(ref Packet p)
	{
		p.WriteInt(count);
		// Writes one entry per element of moninfo, not per count. count must equal moninfo.Length
		// for a reader that loops count times to stay aligned.
		foreach (stAvailMon item in moninfo)
		{
			item.Write(ref p);
		}
	}

	public void Read(ref Packet p)
	{
		count = p.ReadInt();

		// When count is 0 or negative, moninfo is not reassigned and keeps whatever array, or
		// null, it held before this Read.
		if (count > 0)
		{
			moninfo = null;
			moninfo = new stAvailMon[count];	
			for (int i = 0; i < count; ++i)
			{
				// Indexing the array calls Read on the stored struct itself. A foreach variable is
				// a copy, so it would be filled and then discarded.
				moninfo[i].Read(ref p);
			}
		}
	}
};

/// <summary>
/// Three ints, written and read in the same order.
/// </summary>
public struct stMonInfo : Packable
{
	public int monidx;
	public int requireLv;
    public int owncount;

	public void Write(ref Packet p)
	{
		p.WriteInt(monidx);
		p.WriteInt(requireLv);
        p.WriteInt(owncount);
	}

	public void Read(ref Packet p)
	{
		monidx = p.ReadInt();
		requireLv = p.ReadInt();
        owncount = p.ReadInt();
	}
};

//## 건설 정보
//## 클라에서는 건설 중인 타입만 갱신, 나머지는 건설 끝난뒤 카운트만 클라에서 증가
public struct stBuildingInfo : Packable
{
	public int category;
	public int kind;
	public int count;
	public long cost;
	public int time;
	public double remainTime;
    public DateTime remainUpdateTime;

	public void Write(ref Packet p)
	{
	}

	public void Read(ref Packet p)
	{
		category = p.ReadInt();
		kind = p.ReadInt();
		count = p.ReadInt();
		cost = p.ReadLong();
		time = p.ReadInt();
		// remainTime arrives as whole seconds. Together with remainUpdateTime it drives
		// GetRemainTime; for example, 90 read 30 seconds ago gives 60.
		remainTime = p.ReadInt();
        remainUpdateTime = DateTime.Now;
	}

    public double GetRemainTime()
    {
        double ret = remainTime - (DateTime.Now - remainUpdateTime).TotalSeconds;
        return Math.Max(ret, 0);
    }

    /// <summary>
    /// Both fields are set together; setting only remainTime would measure from the old receipt
    /// time.
    /// </summary>
    public void SetRemainTime(double r)
    {
        remainTime = r;
        remainUpdateTime = DateTime.Now;
    }

};

//## 연구 정보
public struct stResearchInfo : Packable
{
    public int kind;
    public int lv;
    public double remainTime;
    public int nextNeedGold;
    public int nextNeedTime;
    public int nextMon;
    public DateTime remainUpdateTime;

    public void Write(ref Packet p)
    {
        p.WriteInt(kind);
        p.WriteInt(lv);
        // remainTime is cast to int, dropping any fraction (12.7 becomes 12). The stored value is
        // sent, not GetRemainTime().
        p.WriteInt((int)remainTime);
        p.WriteInt(nextNeedGold);
        p.WriteInt(nextNeedTime);
        p.WriteInt(nextMon);
    }

    public void Read(ref Packet p)
    {
        kind = p.ReadInt();
        lv = p.ReadInt();
        remainTime = p.ReadInt();
        nextNeedGold = p.ReadInt();
        nextNeedTime = p.ReadInt();
        nextMon = p.ReadInt();
        remainUpdateTime = DateTime.Now;
    }

    public double GetRemainTime()
    {
        double ret = remainTime - (DateTime.Now - remainUpdateTime).TotalSeconds;
        return Math.Max(ret, 0);
    }

    public void SetRemainTime(double r)
    {
        remainTime = r;
        remainUpdateTime = DateTime.Now;
    }
};

//## 탐사 정보
public struct stExplore : Packable
{
    public bool bExplore;
    public int mapidx;
    public int cardid;
    public int starcount;
    public double remaintime;
    public DateTime remainUpdateTime;

    public void Write(ref Packet p)
    {
        // Same order as Read: a bool, three ints, then the countdown truncated to whole seconds.
        p.WriteBool(bExplore);
        p.WriteInt(mapidx);
        p.WriteInt(cardid);
        p.WriteInt(starcount);
        p.WriteInt((int)remaintime);
    }

    public void Read(ref Packet p)
    {
        bExplore = p.ReadBool();
        mapidx = p.ReadInt();
        cardid = p.ReadInt();
        starcount = p.ReadInt();
        remaintime = p.ReadInt();
        remainUpdateTime = DateTime.Now;
    }

    /// <summary>
    /// Clear resets the exploration fields but keeps remainUpdateTime. After a prior Read or
    /// SetRemainTime, GetRemainTime then returns 0 rather than -1.
    /// </summary>
    public void Clear()
    {
        bExplore = false;
        mapidx = 0;
        cardid = 0;
        starcount = 0;
        remaintime = 0;
    }

    public double GetRemainTime()
    {
        // Ticks is 0 only for a default DateTime, meaning neither Read nor SetRemainTime has run.
        // The -1 distinguishes that case from 0, which means an expired countdown.
        if (remainUpdateTime.Ticks == 0) return -1;
        else
        {
            double ret = remaintime - (DateTime.Now - remainUpdateTime).TotalSeconds;
            return Math.Max(ret, 0);
        }
    }

    public void SetRemainTime(double r)
    {
        remaintime = r;
        remainUpdateTime = DateTime.Now;
    }
};

public struct stGoods : Packable
{
	public int type;		// 1 : mon, 2 : building, 3 : valuable
	public int kind;		// type값에 따른 idx
	public int count;
	public int price;
	public int crystal;

	#region IProtocol implementation

	public void Write (ref Packet p)
	{
	}

	public void Read (ref Packet p)
	{
		type = p.ReadInt();
		kind = p.ReadInt();
		count = p.ReadInt();
		price = p.ReadInt();
		crystal = p.ReadInt();
	}

	#endregion
};

//## 무기상 정보
public struct stMarketInfo : Packable
{
	public stGoods[] goods;
	public double refreshTime;
    public DateTime refreshUpdateTime;

	#region IProtocol implementation

	/// <summary>
	/// Writes exactly four goods, so goods must be non-null with at least four entries. The refresh
	/// countdown follows, truncated to an int.
	/// </summary>
	public void Write (ref Packet p)
	{
		for (int i = 0; i < 4; ++i)
		{
			goods[i].Write(ref p);
		}
		p.WriteInt((int)refreshTime);
	}

	public void Read (ref Packet p)
	{
		// Read always allocates four entries, matching the fixed count that Write emits.
		goods = new stGoods[4];
		for (int i = 0; i < 4; ++i)
		{
			goods[i].Read(ref p);
		}
		refreshTime = p.ReadInt();
        refreshUpdateTime = DateTime.Now;
	}

	#endregion

	/// <summary>
	/// Clear nulls goods, so goods must be filled again before Write can run. refreshUpdateTime is
	/// kept, so GetRemainTime then returns 0.
	/// </summary>
	public void Clear ()
	{
		goods = null;
		refreshTime = 0;
	}

    public double GetRemainTime()
    {
        double ret = refreshTime - (DateTime.Now - refreshUpdateTime).TotalSeconds;
        return Math.Max(ret, 0);
    }

    public void SetRemainTime(double r)
    {
        refreshTime = r;
        refreshUpdateTime = DateTime.Now;
    }
};

public struct stMailListItem : Packable
{
	public long id;		// 우편 아이디 
	public byte readFlag;		// 1이면 읽음, 0이면 읽지 않음
	public string title;
	public string recvDate;

	#region IProtocol implementation

	public void Write (ref Packet p)
	{
		// Write and Read share the same order: id, read flag byte, then the two strings with the
		// same limit.
		p.WriteLong(id);
		p.WriteByte(readFlag);
		p.WriteString(title, StrLen.MAX_IPSTRLEN);
		p.WriteString(recvDate, StrLen.MAX_IPSTRLEN);
	}

	public void Read (ref Packet p)
	{
		id = p.ReadLong();
		readFlag = p.ReadByte();
		title = p.ReadString(StrLen.MAX_IPSTRLEN);	
		recvDate = p.ReadString(StrLen.MAX_IPSTRLEN);
	}

	#endregion
};

public struct stMailContents : Packable
{
	public long id;
	public byte kind;
	public long senderid;				// 보낸 userid
	public string sender;
	public string contents;				// string 형태로 저장
	
	#region IProtocol implementation


    public void Write(ref Packet p)
    {
    }


    public void Read(ref Packet p)
	{
		id = p.ReadLong();
		kind = p.ReadByte();
		senderid = p.ReadLong();
		Debug.Log("send id:" + senderid);
		// sender and contents use the parameterless ReadString overload, unlike the fixed-limit
		// string reads elsewhere in this file.
		sender = p.ReadString();
		Debug.Log("sender :" + sender);
		contents = p.ReadString();
	}
	
	#endregion
};

/// <summary>
/// Three mail counters. stUserInfo reads this block right after nextcollect and logs all three.
/// </summary>
public struct stNewMail : Packable
{
	public int total;
	public int newmail;
	public int newrecord;

    public void Write(ref Packet p)
    {
		p.WriteInt(total);
		p.WriteInt(newmail);
		p.WriteInt(newrecord);

    }

    public void Read(ref Packet p)
    {
		total = p.ReadInt();
		newmail = p.ReadInt();
		newrecord = p.ReadInt();
    }
};

public struct stBattleListItem : Packable
{
	public long useridx;
	public string name;
	public string elemental;
	public int occupiedCount;
	public int platform;
	public int position;

	#region IProtocol implementation

	public void Write (ref Packet p)
	{

	}

	public void Read (ref Packet p)
	{
		useridx = p.ReadLong();
		name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		elemental = p.ReadString(StrLen.MAX_ELEMENTALNAMELEN);
		occupiedCount = p.ReadInt();
		// position is on the wire only when default_data is false. When default_data is true, 0 is
		// used and nothing is read.
		if (UserInfoScript.default_data) {
			position = 0;
		} else {
			position = p.ReadInt();
		}
	}

	#endregion
};

public struct stBattleMon : Packable
{
	public int refID;
	public int monid;
	public int isAlly;
	public byte card;
	public int revivalCount;


	#region IProtocol implementation

	public void Write (ref Packet p)
	{
	}

	/// <summary>
	/// A single byte sits between the ints, so the read order here must be kept exactly.
	/// </summary>
	public void Read (ref Packet p)
	{
		refID = p.ReadInt();
		monid = p.ReadInt();
		isAlly = p.ReadInt();
		card = p.ReadByte();
		revivalCount = p.ReadInt();
	}

	#endregion
};

public struct stBattleTurn : Packable
{
	public int myrefid;
	public int mytotal;
	public int mylost;
	public int enemyrefid;
	public int enemytotal;
	public int enemylost;
	public int isMyAttack;
	public long damage;
	public int buffeffect;
	public int isCritical;

	#region IProtocol implementation

	public void Write (ref Packet p)
	{
	}

	public void Read (ref Packet p)
	{
		myrefid = p.ReadInt();
		mytotal = p.ReadInt();
		mylost = p.ReadInt();
		enemyrefid = p.ReadInt();
		enemytotal = p.ReadInt();
		enemylost = p.ReadInt();
		isMyAttack = p.ReadInt();
		damage = p.ReadLong();
		buffeffect = p.ReadInt();
		isCritical = p.ReadInt();
	}

	#endregion
};

public struct stBattleCard : Packable
{
	public int id;
	public byte starcount;

	/// <summary>
	/// Int id, then a one-byte star count, in the same order on both sides.
	/// </summary>
	public void Write(ref Packet p)
	{
		p.WriteInt(id);
		p.WriteByte(starcount);
	}

	public void Read(ref Packet p)
	{
		id = p.ReadInt();
		starcount = p.ReadByte();
	}
};

public struct stBattleReport : Packable
{
	public int win;
	public int isGiveUp;
	public int goldstarCount;
	public int silverCount;
	public stBattleCard usedCard;

	public int mycount;
	public stBattleMon[] myMon;
	public int enemycount;
	public stBattleMon[] enemyMon;
	public int turnCount;
	public stBattleTurn[] turn;
	public int cardTurnCount;
	public stBattleCardTurn[] cardTurn;
	public int bonusScore;

	#region IProtocol implementation

	public void Write (ref Packet p)
	{
	}

	public void Read (ref Packet p)
	{
		win = p.ReadInt();
		isGiveUp = p.ReadInt();
		// bonusScore is read third even though it is declared last; the wire order follows this
		// method, not the declarations.
		bonusScore = p.ReadInt();
		goldstarCount = p.ReadInt();
		silverCount = p.ReadInt();
		usedCard.Read( ref p );

		mycount = p.ReadInt();
		// Exactly seven entries are always read for each side, whatever mycount or enemycount
		// holds. The stream must carry seven even when fewer are used.
		myMon = new stBattleMon[7];
		for (int i = 0; i < 7; ++i) 
		{
			myMon[i].Read(ref p);
		}
		enemycount = p.ReadInt();
		enemyMon = new stBattleMon[7];
		for (int i = 0; i < 7; ++i) 
		{
			enemyMon[i].Read(ref p);
		}

		turnCount = p.ReadInt();
		// A positive turnCount means a fixed block of 50 turn records follows. A count of 0 or
		// less means no records are read, and turn keeps its previous value.
		if (turnCount > 0) 
		{
			turn = new stBattleTurn[50];
			for (int i = 0; i < 50; ++i)
			{
				turn[i].Read(ref p);
			}
		}

		cardTurnCount = p.ReadInt();
		// Likewise, a positive cardTurnCount means seven card turn records follow, whatever the
		// count's actual value.
		if (cardTurnCount > 0) 
		{
			cardTurn = new stBattleCardTurn[7];
			for (int i = 0; i < 7; ++i)
			{
				cardTurn[i].Read(ref p);
			}
		}
	}

	#endregion
};

public struct stBattleCardTurn : Packable
{
	public long damage;
	public int enemyrefID;
	public int enemytotalcount;
	public int enemylostcount;

	#region IProtocol implementation

	public void Write (ref Packet p)
	{
	}

	public void Read (ref Packet p)
	{
		damage = p.ReadLong();
		enemyrefID = p.ReadInt();
		enemytotalcount = p.ReadInt();
		enemylostcount = p.ReadInt();
	}

	#endregion
};

public struct stOccupiedListItem : Packable
{
	public long useridx;
	public int elemental;
	public string name;
	
	/// <summary>
	/// Long, int, then the name with the castle-name limit; Read mirrors this order.
	/// </summary>
	public void Write(ref Packet p)
	{
		p.WriteLong(useridx);
		p.WriteInt(elemental);
		p.WriteString(name, StrLen.MAX_CASTLENAMELEN);
	}

	public void Read(ref Packet p)
	{
		useridx = p.ReadLong();
		elemental = p.ReadInt();
		name = p.ReadString( StrLen.MAX_CASTLENAMELEN);
	}
};

public struct stArmageddon : Packable
{
	public int status;		// 0 : 비활성화, 1 : 준비, 2 : 활성화
	public double remainTime;
    public DateTime remainUpdateTime;

	public void Write (ref Packet p)
	{
	}

	public void Read (ref Packet p)
	{
		status = p.ReadInt();
		// One second is added to the received value, so 30 is stored as 31 and GetRemainTime
		// starts counting down from 31.
		remainTime = p.ReadInt() + 1;
        remainUpdateTime = DateTime.Now;
	}

	/// <summary>
	/// Clear keeps remainUpdateTime, so GetRemainTime returns 0 afterwards.
	/// </summary>
	public void Clear ()
	{
		status = 0;
		remainTime = 0;
	}

    public double GetRemainTime()
    {
        double ret = remainTime - (DateTime.Now - remainUpdateTime).TotalSeconds;
        return Math.Max(ret, 0);
    }

    public void SetRemainTime(double r)
    {
        remainTime = r;
        remainUpdateTime = DateTime.Now;
    }
};

public struct stCardListItem : Packable
{
	public long idx;
	public byte id;
	public byte starcount;
	public int owncount;
	/// <summary>
	/// Write and Read use the same layout: long, two bytes, then an int.
	/// </summary>
	public void Write(ref Packet p)
	{
		p.WriteLong(idx);
		p.WriteByte(id);
		p.WriteByte(starcount);
		p.WriteInt(owncount);
	}

	public void Read(ref Packet p)
	{
		idx = p.ReadLong();
		id = p.ReadByte();
		starcount = p.ReadByte();
		owncount = p.ReadInt();
	}
};

public struct stBattleResult : Packable
{
	// win : 0, lose : 1 대전결과, pk 성공 / 실패
	public byte win;
	public string msg;
	public void Write(ref Packet p)
	{
		p.WriteByte(win);
		p.WriteString(msg, StrLen.MAX_MAILCONTENTSLEN);
	}

	public void Read(ref Packet p)
	{
		win = p.ReadByte();
		msg = p.ReadString(StrLen.MAX_MAILCONTENTSLEN);
	}
};

public struct stAttackTo : Packable
{
	public long userid;
	public long cardid;

	public void Write(ref Packet p)
	{
		p.WriteLong(userid);
		p.WriteLong(cardid);
	}

	public void Read(ref Packet p)
	{
		userid = p.ReadLong();
		cardid = p.ReadLong();
	}
};

/// <summary>
/// Store item parsed from a '|'-separated string instead of a Packet; it does not implement
/// Packable.
/// </summary>
public struct stCashItem
{
	public string id;
	public string name;
	public string price;
	public string currency;
	public string gid;		// android 에서만 씀

	public void Read (string msg)
	{
		id = string.Empty;
		name = string.Empty;
		price = string.Empty;
		currency = string.Empty;
		gid = string.Empty;
		// All fields are cleared first, so any split count other than 4 or 5 leaves all five
		// empty. "p1|Gem|1.99|USD" fills four fields and leaves gid empty; a fifth part fills gid.
		string[] split = msg.Split('|');
		if (split.Length == 4) {
			id = split [0];         
			name = split [1];
			price = split [2];
			currency = split [3];
                    }
        else if (split.Length == 5)
        {
			id = split [0];         
			name = split [1];
			price = split [2];
			currency = split [3];
            gid = split[4];
		} 
    }
};

public struct stSell : Packable
{
	public int kind;		// 1 = mon , 2 = artifact , 3 = building
	public long id;
	public int count;

	#region IProtocol implementation

	public void Write (ref Packet p)
	{
		// Write and Read share the order kind, id, count, with id as a 64-bit long.
		p.WriteInt(kind);
		p.WriteLong(id);
		p.WriteInt(count);
	}

	public void Read (ref Packet p)
	{
		kind = p.ReadInt();
		id = p.ReadLong();
		count = p.ReadInt();
	}

	#endregion
};

public struct stBattleNotify : Packable
{
	public long useridx;
	public string name;
        public string defenderName;
	public int result;	// 0 : 승리 , 1 : 패배
	public int isAttack;
	public string regdate;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		useridx = p.ReadLong();
		name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		defenderName = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		result = p.ReadInt();
		isAttack = p.ReadInt();
        // regdate is read with the castle-name length limit, like both names above it.
        regdate = p.ReadString(StrLen.MAX_CASTLENAMELEN);
	}
	#endregion
};

// 동맹원에대한 정보
public struct stAlly : Packable
{
	public long useridx;
	public string name;
	public int status;		// 0 : out ally, 1 : wait ally, 2 : in ally, 3 : leader
	public int occupiedCount;
	public double remainTime;
    public DateTime remainUpdateTime;	// 가입 신청후에 남은 시간
	public int platform;

    #region IProtocol implementation

    public void Write(ref Packet p)
    {
    }

    public void Read(ref Packet p)
    {
		useridx = p.ReadLong();
		name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		status = p.ReadInt();
		occupiedCount = p.ReadInt();
		// remainTime arrives as whole seconds and counts down through GetRemainTime from this
		// Read's timestamp.
		remainTime = p.ReadInt();
        remainUpdateTime = DateTime.Now;
    }

    #endregion

    public double GetRemainTime()
    {
        double ret = remainTime - (DateTime.Now - remainUpdateTime).TotalSeconds;
        return Math.Max(ret, 0);
    }

    public void SetRemainTime(double r)
    {
        remainTime = r;
        remainUpdateTime = DateTime.Now;
    }
};

// 동맹 게시판
public struct stPost : Packable
{
	public long useridx;
	public string name;
	public string regdate;		// 글쓴 날짜
	public string contents;
	public int position;
#region IProtocol implementation

	/// <summary>
	/// Write emits only the first four fields; position is never written.
	/// </summary>
	public void Write (ref Packet p)
	{
		p.WriteLong(useridx);
		p.WriteString(name, StrLen.MAX_CASTLENAMELEN);
		p.WriteString(regdate, StrLen.MAX_CASTLENAMELEN);
		p.WriteString(contents, StrLen.MAX_MAILCONTENTSLEN);
	}

	public void Read (ref Packet p)
	{
		useridx = p.ReadLong();
		name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		regdate = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		contents = p.ReadString(StrLen.MAX_MAILCONTENTSLEN);
		// Same rule as stBattleListItem: position is read only when default_data is false,
		// otherwise it is 0.
		if (UserInfoScript.default_data) {
			position = 0;
		} else {
			position = p.ReadInt();
		}
		Debug.Log ("stPost_position : " + position);
	}
#endregion
};

public struct stAchievement : Packable
{
	public int id;
	public int type;		// 1 : starcard, 2 : common, 3 : theme
	public int condition;	// 보상 조건
	public int require1;
	public int require2;
	public long rewardgold;
	public long rewardnuke;
	public int rewardcrystal;
	public string contents;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
		// Write and Read share the same order: five ints, two longs, one int, then contents.
		p.WriteInt(id);
		p.WriteInt(type);
		p.WriteInt(condition);
		p.WriteInt(require1);
		p.WriteInt(require2);
		p.WriteLong(rewardgold);
		p.WriteLong(rewardnuke);
		p.WriteInt(rewardcrystal);
		p.WriteString(contents, StrLen.MAX_MAILCONTENTSLEN);
	}
	
	public void Read (ref Packet p)
	{
		id = p.ReadInt();
		type = p.ReadInt();
		condition = p.ReadInt();
		require1 = p.ReadInt();
		require2 = p.ReadInt();
		rewardgold = p.ReadLong();
		rewardnuke = p.ReadLong();
		rewardcrystal = p.ReadInt();
		contents = p.ReadString(StrLen.MAX_MAILCONTENTSLEN);
	}
	
	#endregion
};

public struct stNM_ENDEXPLORE : Packable
{
	public int enemyid;
	public int capturedcount;
	public int usedcardid;
	public int usedstarcount;
	public int gaincardid;
	public int gainstarcount;
	public stFinance fin;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		enemyid = p.ReadInt();
		capturedcount = p.ReadInt();
		usedcardid = p.ReadInt();
		usedstarcount = p.ReadInt();
		gaincardid = p.ReadInt();
		gainstarcount = p.ReadInt();
		// Ends with a nested stFinance block, read in place into fin.
		fin.Read(ref p);
	}
	
	#endregion
};

//## 속성별 국력
public struct stProperty : Packable
{
	public int size;
	public int[] prop;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		size = p.ReadInt();
		// A non-positive size leaves prop as it was. A positive size replaces it with a new array
		// of exactly that many ints.
		if (size > 0)
		{
			prop = new int[size];
			for (int i = 0; i < size; ++i)
			{
				prop[i] = p.ReadInt();
			}
		}
	}
	
	#endregion
}

public struct stRank : Packable
{
	public int rank;		// 랭킹
	public long useridx;
	public string name;
	public int elemental;
	public int score;
	public int alliance;
	public int posidx;
	public string posname;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		rank = p.ReadInt();
		useridx = p.ReadLong();
		name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		elemental = p.ReadInt();
		score = p.ReadInt();
		alliance = p.ReadInt();
		posidx = p.ReadInt();
		// posname is read only when default_data is true, the reverse of the position checks in
		// stCastleInfo, stBattleListItem and stPost. Otherwise "none" is stored and nothing is
		// consumed.
		if (UserInfoScript.default_data) {
			posname = p.ReadString(StrLen.MAX_COUNTRYCODELEN);
		} else {
			posname = "none";
		}
		Debug.Log ("/" + rank + "/" + useridx + "/" + name + "/" + elemental + "/" + score + "/" + alliance + "/" + posidx + "/" + posname);
	}
	
	#endregion
}

// 아마겟돈 화면에 정보
public struct stArmageddonStateInfo : Packable
{
	public int winner;		// 진행결과, 1, 2, 3, 4
	public int[] usercount;
	public int[] score;
    public int myscore;
    public int myrank;
	public int goldstar_cutline;
	public int silverstar_cutline;

	/// <summary>
	/// Allocates both four-element arrays, which a default stArmageddonStateInfo leaves null, and
	/// zeroes the remaining fields.
	/// </summary>
	public stArmageddonStateInfo(int init)
	{
		winner = 0;
		usercount = new int[4];
		score = new int[4];
		myscore = 0;
		myrank = 0;
		goldstar_cutline = 0;
		silverstar_cutline = 0;
	}

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		// Both arrays are reallocated at four entries on each Read, so exactly four user counts
		// and then four scores must follow winner.
		winner = p.ReadInt();
		usercount = null;
		usercount = new int[4];
		for (int i = 0; i < 4; ++i) {
			usercount[i] = p.ReadInt();
		}
		score = null;
		score = new int[4];
		for (int i = 0; i < 4; ++i) {
			score[i] = p.ReadInt();
		}
		myscore = p.ReadInt ();
        myrank = p.ReadInt();
		goldstar_cutline = p.ReadInt();
		silverstar_cutline = p.ReadInt();
	}
	
	#endregion
}

// 전체 모으기 함수 
public struct SM_COLLECTALLALLIANCE : Packable
{
	public int result;		// 0 : 성공 나머지 실패에 대한 에러코드
	public int coolTime;	// 쿨타임
	public int gold;
	public int nuke;
	public stFinance fin;
	public int collectedCount;
	public long[] useridx;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		result = p.ReadInt();
		coolTime = p.ReadInt();
		// gold and nuke here are 32-bit ints, unlike the 64-bit totals inside fin, which is read
		// next.
		gold = p.ReadInt();
		nuke = p.ReadInt();
		fin.Read( ref p );
		collectedCount = p.ReadInt();

		// With collectedCount 0, useridx is not reassigned. With 3, a new three-element array
		// receives the next three longs.
		if (collectedCount > 0)
		{
			useridx = new long[collectedCount];
			for (int i = 0; i < collectedCount; ++i) 
			{
				useridx[i] = p.ReadLong();
			}
		}
	}
	#endregion
}

public struct NM_MONSTER : Packable
{
	public int monidx;
	public int count;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		monidx = p.ReadInt();
		count = p.ReadInt();
	}

	#endregion
}

public struct SM_GETRAIDSTATE : Packable
{
	public int state;
	public int monid;
	public long remainHP;
	public int rank;
	public int score;
	public double remainTime;
    public DateTime remainUpdateTime;
	public long maxHP;
	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		state = p.ReadInt();
		monid = p.ReadInt();
		remainHP = p.ReadLong();
		rank = p.ReadInt();
		score = p.ReadInt();
		remainTime = p.ReadInt();
        remainUpdateTime = DateTime.Now;
		// maxHP follows the countdown on the wire, even though it is declared last.
		maxHP = p.ReadLong();
		Debug.Log( "remainHP : " + remainHP ); 
	}
	#endregion
	public double GetRemainTime()
	{
		double ret = remainTime - (DateTime.Now - remainUpdateTime).TotalSeconds;
		return Math.Max(ret, 0);
	}
	
	public void SetRemainTime(double r)
	{
		remainTime = r;
		remainUpdateTime = DateTime.Now;
	}
}

public struct stArtifact : Packable
{
	public int kind;
	public int count;
	public string desc;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		kind = p.ReadInt();
		count = p.ReadInt();
		desc = p.ReadString();
	}
	
	#endregion
}

public struct SM_GETBUFFS : Packable
{
	public string buffDesc;
	public int artifactCount;
	public stArtifact[] artifact;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		buffDesc = p.ReadString();
		artifactCount = p.ReadInt();
		// artifact is nulled before the count check, so a count of 0 or less yields null rather
		// than the previous array, unlike stAvailMonList.
		artifact = null;
		
		if (artifactCount > 0)
		{
			artifact = new stArtifact[artifactCount];
			for (int i = 0; i < artifactCount; ++i)
			{
				artifact[i].Read(ref p);
			}
		}
	}
	
	#endregion
}

public struct stGetMatchingAllyInfo : Packable
{
	public int rank;		// 랭킹
	public string name;
	public long score;
	public int alliancecnt;

	#region IProtocol implementation
	
	public void Write (ref Packet p)
	{
	}
	
	public void Read (ref Packet p)
	{
		rank = p.ReadInt();
		name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		// score is a 64-bit long here, unlike the int score in stRank.
		score = p.ReadLong();
		alliancecnt = p.ReadInt();
	}
	
	#endregion
};
