/*
 * Reads one cash buff from a packet and stamps the local time of the read, so the remaining time
 * can count down without another packet.
 */
using UnityEngine;

public struct stUserCashBuffInfo : Packable
{
	public int		itemid;
	public int		buff_value;
	public int		remain_time;
	public System.DateTime remain_updatetime;
	public void Write (ref Packet p){
		// nothing
	}

	public void Read (ref Packet p){
		itemid 			= p.ReadInt();
		buff_value 		= p.ReadInt();
		remain_time 	= p.ReadInt();
		remain_updatetime = System.DateTime.Now;
	}

	public double GetRemainTime(){
		// For example, 300 seconds read 120 seconds ago gives 180, and the result never drops
		// below 0.
		double time = remain_time - (System.DateTime.Now - remain_updatetime).TotalSeconds;
		return System.Math.Max(time, 0d);
	}
}
