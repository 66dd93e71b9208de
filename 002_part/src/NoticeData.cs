/// <summary>
/// Holds the client platform and its store. eClientOS_MAX is a count, so new entries go before it.
/// </summary>
public enum eClientOS
{
	eClientOS_iOS,
	eClientOS_Android_Google,
	eClientOS_Android_TStore,
	eClientOS_Android_Olleh,
	eClientOS_Android_OZ,
	eClientOS_Android_Mobiliance,
	eClientOS_Android_Mobage,
	eClientOS_MAX
}

/// <summary>
/// These are the text length limits shared with the server. Limits and buffers should follow these
/// values so that text lines up with what the server expects.
/// </summary>
public enum StrLen
{
	MAX_USERIDLEN = 240,
	MAX_COUNTRYCODELEN = 20,
	MAX_CASTLENAMELEN = 40,	
	MAX_CASTLEINTROLEN = 400,
	MAX_IPSTRLEN = 80,	
	MAX_HEROCARDNAMELEN = 60,
	MAX_HEROCARDDESCLEN = 100,	
	MAX_MAPNAMELEN = 40,
	MAX_MONSTERNAMELEN = 60,
	MAX_GRADENAMELEN = 10,
	MAX_ELEMENTALNAMELEN = 12,
	MAX_MONSTERDESCLEN = 400,
	MAX_MAILTITLELEN = 80,
	MAX_MAILCONTENTSLEN = 200,
	MAX_ACHIEVECONTENTSLEN = 200,
	MAX_BATTLEREPORT = 400,
	MAX_POSITIONLEN = 20,
	MAX_CASHCARDNAMELEN = 60,
	MAX_CAPITALNAME = 12,
}
