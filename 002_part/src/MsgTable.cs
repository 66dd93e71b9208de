/// <summary>
/// Plain data records and state enums. They hold research values per level with one field for each
/// of four elements, a notify message with its kind, and a level and index sort pair. Raid states
/// run from 0 to 4. Each Max member counts the members before it: 2 for buff groups and 4 for buff
/// types.
/// </summary>
public struct stTableResearchInfo
{
    public int lv;
    public int firemon;
    public int watermon;
    public int earthmon;
    public int airmon;
};

public struct stInGameNotify
{
	public int kind;
    public string msg;
};

public struct stResearchSort
{
    public int lv, idx;
};

public enum eRaidState
{
	eRaidState_Peace,
	eRaidState_WaitForAppearance,
	eRaidState_Hunting,
	eRaidState_KilledBoss,
	eRaidState_RanAway
};

public enum eCashBuffGroupType
{
	eCashBuffGroupType_None = 0
	, eCashBuffGroupType_Defence = 1
	, eCashBuffGroupType_Max = 2
};

public enum eCashBuffType
{
	eCashBuffType_None = 0
	, eCashBuffType_RezOnDefence_Day = 1
	, eCashBuffType_RezOnDefence_OneWeek = 2
	, eCashBuffType_RezOnDefence_TwoWeeks = 3
	, eCashBuffType_Max
}
