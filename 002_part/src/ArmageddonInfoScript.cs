/*
 * Shows the latest Armageddon results from the shared static info. OnInit scales the view, sizes
 * the reward text to fit and loads localised nation images. init fills the rank badges, per-nation
 * user counts and scores, and the player's own rank and score. OnClick requests one nation's
 * ranking and switches to the rank view.
 */
using UnityEngine;
using iGUI;


public class ArmageddonInfoScript : MonoBehaviour
{

	/// <summary>
	/// Shared by every instance; init reads winner, score, usercount, myrank and myscore from it,
	/// so it must hold data before init runs.
	/// </summary>
	public static stArmageddonStateInfo info = new stArmageddonStateInfo(0);

	public iGUILabel	title;

	public iGUIImage[]	rankTribe;
	public iGUILabel[]	user;
	public iGUILabel[]	score;
	public iGUIImage[]	img_nation;

	public iGUILabel	myMax;
	public iGUILabel	myRank;
	public iGUILabel	myScore;

	public iGUILabel[]	user_text;
	public iGUILabel[]	score_text;

	public iGUITextarea ta;
	public iGUIScrollView sv;

	public int weak_nation;

	public iGUIElement	Armageddon_Rankview;
	public iGUIButton[]	btn_rank;

	void OnInit(){

		iGUIContainer container = this.gameObject.GetComponent<iGUIContainer>();
		LScr.scaling (ref container);

		MainScript.FontReplace(this.gameObject);
		ta.value = Language.Get("armageddonReward");
 		ta.positionAndSize.width = LScr.Get (ta.positionAndSize.width);
		ta.positionAndSize.height = LScr.Get (ta.positionAndSize.height);

		// The textarea grows to fit the reward text but never shrinks below its scaled height; for
		// example, 200 needed against 150 available gives 200.
		float oldHeight = ta.positionAndSize.height;
		GUIContent text = new GUIContent(ta.value);
		ta.positionAndSize.height = ta.style.CalcHeight(text, ta.positionAndSize.width);
		ta.positionAndSize.height = Mathf.Max(ta.positionAndSize.height, oldHeight);
		// Stores the content height relative to the scroll view's own height; for example, 300
		// over 150 gives 2.
		sv.areaHeight = ta.positionAndSize.height / sv.rect.height;
		sv.refreshRect();

		if(Language.lang != "kr"){
			for(int i=0;i<3; i++){
				// The custom numeric format puts the number into the 00 placeholders, so nation 1
				// becomes elemental_01 followed by the language suffix.
				img_nation[i].image = Resources.Load ( (i+1).ToString("elemental_00_"+Language.lang) ) as Texture2D;
			}
		}
		GetWeaknationinfo();

		//사용자 수, 점수
		for(int i=0; i<user_text.Length; i++){
			user_text[i].label.text = Language.Get("users");
			score_text[i].label.text = Language.Get("Score");
		}
	}

	//연파 정보
	public void GetWeaknationinfo(){
		// weaknation is treated as 1-based and indexes img_nation at weaknation-1; zero or less
		// leaves the images as they are.
		if(UserInfoScript.weaknation > 0) 
		{
			this.weak_nation = UserInfoScript.weaknation;
			if(Language.lang != "kr"){
				img_nation[weak_nation-1].image = Resources.Load ( weak_nation.ToString("elemental_00_weak_"+Language.lang) ) as Texture2D;
			}else{
				img_nation[weak_nation-1].image = Resources.Load ( weak_nation.ToString("elemental_00_weak") ) as Texture2D;
			}
		}
	}

	public void init() {
		title.label.text = Language.Get("The Latest Armageddon");

		// 랭킹
		if(info.winner > 0){
			for(int i=0; i<3; i++){
				rankTribe[i].setEnabled(true);
			}

			int[] idx = new int[3]{0, 1, 2};
			// This local array hides the score label field only inside this block; the loop below
			// sets labels through the field again.
			int[] score = new int[3];

			System.Array.Copy(info.score, score, score.Length);
			// Sort orders the copied scores ascending and moves idx with them, so the lowest
			// scorer gets grade_3. For example, scores {50, 90, 10} give idx {2, 0, 1}: nation 2
			// gets grade_3, nation 0 grade_2 and nation 1 grade_1.
			System.Array.Sort(score, idx);
			for(int i=0; i<3; i++){
				rankTribe[idx[i]].image = Resources.Load ( "grade_"+(3-i).ToString() ) as Texture2D;
			}

			title.label.text = Language.Get ("ArmageddonState");
		}else{
			for(int i=0; i<3; i++){
				rankTribe[i].setEnabled(false);
			}
		}

		//사용자 수 점수
		for(int i=0; i<3; i++){
			user[i].label.text = info.usercount[i].ToString();
			score[i].label.text = info.score[i].ToString();
		}

		//n성 차지 가능사용자
		int myNationIdx;
		// Any elemental other than Fire or Water maps to index 2.
		if(UserInfoScript.userInfo.castle.elemental.Equals("Fire")){
			myNationIdx = 0;
		}else if(UserInfoScript.userInfo.castle.elemental.Equals("Water")){
			myNationIdx = 1;
		}else{
			myNationIdx = 2;
		}
		myMax.label.text = string.Format(Language.Get("myMax"), info.usercount[myNationIdx]);
		myRank.label.text = info.myrank.ToString() + " " +Language.Get("Rank");
		myScore.label.text = info.myscore.ToString() + " " +Language.Get("Pts.");
	}

	void Update(){
		// Runs every frame until the style's font size is non-zero.
		if(ta.style.fontSize == 0) {
			MainScript.SetFont(ref ta.style, 12);
		}
	}

	public void OnClick (object obj) {
		string action = (string)obj;
		// Buttons are matched by object name, and button i stands for nation i+1. The match sends
		// the rank request, marks the network busy and moves to the rank view, which highlights
		// its buttons from select_nation.
		for(int i=0; i<btn_rank.Length; i++){
			if(action.Equals(btn_rank[i].name)){
				ArmageddonRankviewScript.select_nation = i+1;
				Debug.Log("ArmageddonRankviewScript.select_nation : " +ArmageddonRankviewScript.select_nation);
				//랭킹
				Packet packet = new Packet(PacketType.CM_GETARMARANK);
				packet.WriteInt(ArmageddonRankviewScript.select_nation);
				MainScript.net.SendData(packet);
				FMNetwork.setBusy(true);


				StateChange.getInst().setNext(Armageddon_Rankview.gameObject, false);
			}
		}
	}
}
