/*
 * Reads one cash card entry from a packet: card number, amount and crystal cost as ints, then a
 * name read with length StrLen.MAX_HEROCARDNAMELEN.
 */
using UnityEngine;

public struct stCashCardListInfo : Packable {
	public int 		cardnumber;
	public int		amount;
	public int 		crystal;
	public string	name;

	public void Write (ref Packet p){
       
	}

	public void Read (ref Packet p){
		cardnumber 		= p.ReadInt();
		amount 			= p.ReadInt();
		crystal 		= p.ReadInt();
		name 			= p.ReadString( StrLen.MAX_HEROCARDNAMELEN );
		
		Debug.Log(cardnumber + " / " + amount + " / " + crystal + " / "+name);
	}
}
