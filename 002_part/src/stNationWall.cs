/*
 * Reads nation wall posts from a packet straight into the shared UserInfoScript.NationWall array,
 * not into this struct's post field.
 */
using UnityEngine;

public struct stNationWall : Packable {
	public int	postCount;

	public stPost[]	post;


	public void Write (ref Packet p){
       
	}
	public void Read (ref Packet p){
		postCount = p.ReadInt();
		// The count is clamped to the array size; for example, 30 posts into 20 slots reads only
		// 20, and the remaining posts stay unread in the packet.
		if (postCount > UserInfoScript.NationWall.Length){
			postCount = UserInfoScript.NationWall.Length;
		}
		Debug.Log ("postCount : " + postCount);

		if (postCount > 0){

			for (int i = 0; i < postCount; i++){
				UserInfoScript.NationWall[i].Read (ref p);
			}
		}
	}
}
