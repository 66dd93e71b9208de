/*
 * Reads one buyable cash buff from a packet in a fixed field order. For jp, chs and cht, it
 * replaces the received name with its Language lookup, using the name as the key.
 */
using UnityEngine;

public struct stCashBuffListInfo : Packable
{
	public int 		groupid;
	public int		itemid;
	public int		buff_value;
	public int		term;
	public int 		crystal;
	public string	name;

	public void Write (ref Packet p){
		// nothing
	}

	public void Read (ref Packet p){
		groupid 		= p.ReadInt();
		itemid 			= p.ReadInt();
		buff_value 		= p.ReadInt();
		term 			= p.ReadInt();
		crystal 		= p.ReadInt();
		name 			= p.ReadString( StrLen.MAX_IPSTRLEN );
		
		
		if(Language.lang == "jp" || Language.lang == "chs" || Language.lang == "cht")
		{
			name 			= Language.Get(name);
		}
		
		Debug.Log("11111 --- "+name+"   "+crystal);
	}
}
