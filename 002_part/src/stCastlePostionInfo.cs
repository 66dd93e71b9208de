/*
 * Reads one castle position entry from a packet: its number, its medal and gem costs, and three
 * rate values.
 */
using UnityEngine;
public struct stCastlePostionInfo : Packable {
	public int		number;
	public int		spendMedals;
	public int		spendGems;
	public int		collectRate;
	public int		defenceRate;
	public int		attackRezRate;
	public string	namek;
	public string	nameen;
	public void Write (ref Packet p){
       
	}
	public void Read (ref Packet p){
		number 			= p.ReadInt();
		spendMedals 	= p.ReadInt();
		spendGems 		= p.ReadInt();
		collectRate 	= p.ReadInt();
		defenceRate 	= p.ReadInt();
		attackRezRate 	= p.ReadInt();
		
		// Only with this flag set are the two names read; otherwise they stay null and the packet
		// is read no further, so the flag must match the sender's layout.
		if(UserInfoScript.default_data)
		{
			namek 			= p.ReadString( StrLen.MAX_COUNTRYCODELEN );
			nameen 			= p.ReadString( StrLen.MAX_COUNTRYCODELEN );
			Debug.Log("BBBB---------->"+namek);
			Debug.Log("BBBB---------->"+namek);
		}
	}
}
