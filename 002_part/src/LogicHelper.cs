/// <summary>
/// Callback that returns the integer value for a PropertyIdx slot. The named indices run from 0 to
/// 31 in order. PPT_MAX then jumps to 100 and PropertyCount to 101, so an array sized by
/// PropertyCount leaves slots 32 to 99 without a named member.
/// </summary>
public delegate int GetProperties(PropertyIdx idx);

public enum PropertyIdx 
{
		BUILD_AP = 0,
		RESEARCH_AP,
		BATTLE_AP,
		REFRESH_CRYSTAL,
		APCHARGE_CRYSTAL,
		EXCHANGE_RATE,
		EXCHANGE_MIN,
		EXCHANGE_MAX,
		ARMAGEDDON_NEED_DRAGON,
		ARMAGEDDON_TIME,
		MARKET_REFRESH_TIME,
		COLLECT_TIME,
		CARD_OWN_MAX,
		MON_OWN_MAX,
		COLONY_BUFF,
		RESEARCH_DESTRUCT,
		BUILD_DESTRUCT,
		GOLDSTAR_BUFF,
		SILVERSTAR_BUFF,
		MON_QUANTITY_MAX,
		MAP_COUNT,
		RANKSCORE_BATTLEWIN_COMBAT,
		RANKSCORE_BATTLEWIN_NOCOMBAT,
		RANKSCORE_BATTLELOSE,
		RANKSCORE_BATTLEDEFSUCCESS,
		ARMAGEDDON_SCORE_ATK_WIN_COMBAT,
		ARMAGEDDON_SCORE_ATK_WIN_NOCOMBAT,
		ARMAGEDDON_SCORE_ATK_LOSE,
		ARMAGEDDON_SCORE_DEF_WIN,
		ARMAGEDDON_SCORE_DEF_LOSE,
		ARMAGEDDON_SCORE_ATK_TOPNATION,
		REARCH_DIAMOND,
    	PPT_MAX = 100,

    	PropertyCount = 101,
};
