/*
 * Holds the player's cash buffs read from a packet. Read takes a count and then that many entries,
 * setting isActive when any entry has time left. The two getters both pick the first entry whose
 * remaining time is positive.
 */
using UnityEngine;
using System.Collections.Generic;

public struct CashBuffs : Packable
{
	bool bActivate;
	public int count;

	public List<stUserCashBuffInfo> items;

	public void Write (ref Packet p){
		// nothing
	}

	public void Read (ref Packet p){
		// isActive is reset on every read; with a count of 0 or less, items keeps whatever list it
		// already held, or null.
		isActive = false;
		count = p.ReadInt();
		if(count > 0) {
			items = new List<stUserCashBuffInfo>();
			for(int i = 0; i < count; i++) {
				stUserCashBuffInfo item = new stUserCashBuffInfo();
				item.Read(ref p);
				isActive |= item.remain_time > 0;
				items.Add(item);
			}
		}
	}

	public bool isActive {
		get {return bActivate;}
		set {bActivate = value;}
	}
	public int getRemainTime(){
		int time=0;
		if (items != null) {
			foreach (stUserCashBuffInfo itemData in items){
				if (itemData.remain_time > 0){
					// Only the first active entry counts, and the seconds since it was read are
					// subtracted; for example, 600 remaining, read 650 seconds ago, gives -50,
					// which is clamped to 0.
					time = itemData.remain_time - (int)(System.DateTime.Now - itemData.remain_updatetime).TotalSeconds;
					return  Mathf.Max(time, 0);
				}
			}
		}
		return time;
	}
	public stUserCashBuffInfo getActive(){
		// When nothing is active, a default entry with remain_time 0 is returned instead of null.
		stUserCashBuffInfo AbilityItemBuff= new stUserCashBuffInfo();
		if (items != null) {
			foreach (stUserCashBuffInfo item in items) {
				if (item.remain_time > 0){
					return item;
				}
			}
		}
		return AbilityItemBuff;
	}
}
