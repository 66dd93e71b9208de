/*
 * Reads one Armageddon ranking row from a packet: rank, score and name, then position and user
 * index. When UserInfoScript.default_data is set, position becomes 0 and those two fields are not
 * read, so the flag must match the packet's layout.
 */
using UnityEngine;

public struct stArmaUserInfo : Packable {
    public int armarank;
    public int armascore;
    public string name;
	public int position;
	public long useridx;
    public void Write(ref Packet p) {
        //Nothing
    }

    public void Read(ref Packet p) {
        armarank = p.ReadInt();
        armascore = p.ReadInt();
        name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
		if(UserInfoScript.default_data){
			position = 0;
			Debug.Log("!!!!!!!!!");
		}else{
			position = p.ReadInt();
			useridx = p.ReadLong();
		}

        Debug.Log(armarank + "/" + armascore + "/" + name+"/"+position+"/"+useridx);
    }


}
