// The host's part: the scenes the game loads by name, built as object graphs in code, as the
// Unity scenes held them (shared/scene-objects.md). Objects the scripts find by name and the
// screens the scripts' fields point at come from the table below; every other element field a
// script leaves unassigned is filled by one generic pass with a child element named after it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using iGUI;

static class Scenes
{
	/// <summary>Root objects of the scene last built.</summary>
	public static List<GameObject> Roots = new List<GameObject>();
	/// <summary>Address GVNetwork's COMMERCIAL_IP gets, as its inspector field would.</summary>
	public static string PurchaseLogAddress = "127.0.0.1";

	// What starts a scene object: its name, parent, element type, scripts, whether its GameObject
	// starts active (screens start inactive: StateChange activates them and sends their OnInit) and
	// whether its element starts enabled, and which of iGUI's actions the scene gave it.
	class Spec
	{
		public string name, parent, owner;	// owner: the object its clicks go to, when not the screen it lies on
		public string text;	// the label text the scene gave it
		public Type element;
		public Type[] scripts;
		public bool active = true, enabled = true, init, complete, enable, click;
	}

	static Spec S(string name, string parent, Type element, params Type[] scripts)
	{
		return new Spec { name = name, parent = parent, element = element, scripts = scripts };
	}

	const string R = "iGUI Root";

	// The DWt1 scene: objects by name, and the screens that public fields point at.
	static List<Spec> Dwt1()
	{
		List<Spec> l = new List<Spec>();
		l.Add(S("BGMSound", null, null, typeof(AudioSource), typeof(BGMSoundScript)));
		// FMPluginManager sits on the listener Initializer names to the Java side, whose messages
		// (AndroidEscape, AlertButtonClicked ...) go to that object.
		l.Add(S("AndroidToUnity", null, null, typeof(AndroidToUnity), typeof(Initializer), typeof(FMPluginManager)));
		l.Add(S("GVNetwork", null, null, typeof(GVNetwork), typeof(CommonTexture)));
		l.Add(S("USER", null, null, typeof(UserInfoScript)));
		l.Add(S("ScreenShotObj", null, null, typeof(ScreenShotScript)));
		l.Add(S(R, null, typeof(iGUIRoot), typeof(MainScript), typeof(FMNetwork), typeof(iGUICode_DWt1)));
		l.Add(S("Title", R, typeof(iGUIContainer), typeof(TitleScript)));
		l.Add(S("ServerSelect", R, typeof(iGUIContainer), typeof(ServerSelectScript)));
		l.Last().enabled = false;
		l.Add(S("backgroundTop", R, typeof(iGUIImage)));
		l.Add(S("MainTopMenu", R, typeof(iGUIContainer), typeof(TopMenuScript), typeof(TutorialScript)));
		l.Last().enabled = false; l.Last().init = true;
		l.Add(S("MenuName", "MainTopMenu", typeof(iGUILabel)));
		l.Add(S("mainTab_Container", R, typeof(iGUIContainer), typeof(MainTabScript)));
		l.Last().enabled = false; l.Last().init = true;
		l.Add(S("middleCon", "mainTab_Container", typeof(iGUIContainer)));
		l.Add(S("bottomCon", "mainTab_Container", typeof(iGUIContainer)));
		l.Add(S("Android_Top_field", R, typeof(top_fieldScript)));
		l.Last().enabled = false;
		foreach(string[] s in new string[][] {
			new[] { "Prologue", "PrologueScript" }, new[] { "Create Castle", "CreateCastleScript" },
			new[] { "MonsterWarz", "HomeViewScript" }, new[] { "Monster List", "ArmyViewScript" },
			new[] { "UnitDetail", "UnitDetailScript" }, new[] { "Explore View", "MapViewScript" },
			new[] { "Explore Detail", "ExploreDetailScript" }, new[] { "Build View", "BuildViewScript" },
			new[] { "Research View", "ResearchViewScript" }, new[] { "Research Detail", "ResearchDetailScript" },
			new[] { "Hero CardView", "HeroCardViewScript" }, new[] { "Mission View", "MissionViewScript" },
			new[] { "Wall View", "WallViewScript" }, new[] { "Nation Wall", "WallView_Nation_Script" },
			new[] { "Armageddon Rank", "ArmageddonRankviewScript" }, new[] { "Official View", "OfficialViewScript" },
			new[] { "Castle", "CastleInfoScript" }, new[] { "Market View", "MarketViewScript" },
			new[] { "Market Detail", "MarketDetailScript" }, new[] { "Battle", "BattleViewScript" },
			new[] { "BattleResult", "BattleResultView" }, new[] { "ArmageddonState", "ArmageddonInfoScript" },
			new[] { "Raid State", "RaidStateScript" }, new[] { "Alliance View", "ConquerViewScript" },
			new[] { "Ranking View", "RankViewScript" }, new[] { "Colony List", "ConqueredListScript" },
			new[] { "Help View", "OptionViewScript" }, new[] { "Mail View", "MailViewScript" },
			new[] { "MailContents", "MailContentsScript" }, new[] { "MailWrite", null },
			new[] { "CrystalShop", "CrystalShopScript" } }) {
			l.Add(S(s[0], R, typeof(iGUIContainer), s[1] == null ? new Type[0] : new[] { Type.GetType(s[1] + ", Assembly-CSharp", true) }));
			l.Last().active = false;
			l.Last().enabled = false;
		}
		// CrystalShop starts inactive too: its Awake, run when first shown, picks the billing
		// events by TitleScript.clientOS, which TitleScript.Start sets after the scene's Awakes.
		l.Find(s => s.name == "Help View").active = true;
		l.Find(s => s.name == "UnitDetail").parent = "Monster List";	// sub-screens lie in the screen that shows them
		l.Find(s => s.name == "MailContents").parent = "Mail View";
		l.Find(s => s.name == "Alliance View").active = true;
		l.Find(s => s.name == "MonsterWarz").init = true;
		l.Find(s => s.name == "MonsterWarz").active = true;	// the home screen is shown by enabling it
		l.Add(S("ChangeNation", R, typeof(iGUIContainer), typeof(ChangeNationScript)));
		l.Last().enabled = false;
		foreach(string[] s in new string[][] {
			new[] { "MsgPopup", "MsgPopupScript", "iGUIWindow" }, new[] { "ArtifactPopup", "ArtifactPopupScript", "iGUIPanel" },
			new[] { "ResetPopup", "ResetPopupScript", "iGUIPanel" }, new[] { "RecommandAliencepopup", "RecommandPopupScript", "iGUIPanel" },
			new[] { "APChargePopup", "APChargePopupScript", "iGUIPanel" }, new[] { "BattleNotifyPopup", "BattleNotifyPopupScript", "iGUIPanel" },
			new[] { "ResourceBuyPopup", "ResourceBuyPopupScript", "iGUIPanel" }, new[] { "AttackStandby", "AttackStandbyScript", "iGUIContainer" },
			new[] { "Explore Notify", "ExploreResultScript", "iGUIPanel" }, new[] { "Tutorial_popup", "TutorialPopupScript", "iGUIPanel" },
			new[] { "BattleNotify", "BattleNotifyScript", "iGUIContainer" }, new[] { "ScheduleNotify", "ScheduleNotifyScript", "iGUIContainer" },
			new[] { "DeleteConfirm", "DeleteConfirm", "iGUIPanel" } }) {
			l.Add(S(s[0], R, Type.GetType("iGUI." + s[2] + ", Assembly-CSharp", true), Type.GetType(s[1] + ", Assembly-CSharp", true)));
			l.Last().enabled = false;
			l.Last().init = s[0] != "ArtifactPopup" && s[0] != "Explore Notify" && s[0] != "AttackStandby" && s[0] != "RecommandAliencepopup";
		}
		l.Find(s => s.name == "BattleNotify").complete = true;
		l.Find(s => s.name == "ScheduleNotify").complete = true;
		l.Find(s => s.name == "DeleteConfirm").enable = true;
		l.Find(s => s.name == "DeleteConfirm").init = false;
		l.Add(S("SummonPopup", R, typeof(iGUIPanel), typeof(SummonPopupScript)));
		l.Last().enabled = false;
		l.Add(S("SellPopup", R, typeof(iGUIPanel), typeof(SellPopupScript)));
		l.Last().enabled = false;
		l.Add(S("HeroSellPopup", R, typeof(iGUIPanel), typeof(SellPopupScript)));
		l.Last().enabled = false;
		// Popup buttons with no field: the handlers compare their names.
		foreach(string p in new[] { "SummonPopup", "SellPopup", "HeroSellPopup" }) {
			if(p != "SummonPopup")
				l.Add(S("Sell", p, typeof(iGUIButton)));
			l.Add(S("Cancel", p, typeof(iGUIButton)));
		}
		foreach(string p in new[] { "APChargePopup", "ResourceBuyPopup" }) {
			l.Add(S("OK", p, typeof(iGUIButton)));
			l.Add(S("Cancel", p, typeof(iGUIButton)));
		}
		l.Add(S("Cancel", "ResetPopup", typeof(iGUIButton)));
		l.Add(S("nfield", "ResourceBuyPopup", typeof(iGUINumberField)));
		// BattleNotifyPopup's panel only marks it open (UserInfoScript's Escape); its script shows
		// and hides a window of its own, which the scene kept beside the panel.
		l.Add(S("BattleNotifyWindow", R, typeof(iGUIWindow)));
		l.Last().enabled = false; l.Last().owner = "BattleNotifyPopup";
		l.Add(S("notifyList", "BattleNotifyWindow", typeof(iGUIScrollView)));
		l.Add(S("OK", "BattleNotifyWindow", typeof(iGUIButton)));
		l.Add(S("availView", "Monster List", typeof(iGUIContainer)));
		l.Add(S("OK", "Explore Notify", typeof(iGUIButton)));	// closes the explore result
		l.Add(S("OK", "ArtifactPopup", typeof(iGUIButton)));	// closes the artifact popup
		l.Add(S("ArmyThumb", "MonsterWarz", typeof(iGUIButton)));	// the home's army picture opens the army (MainScript)
		l.Last().owner = R;
		// Castle buttons the tutorial highlights (TutorialScript.collect_btn, depend_more_btn).
		l.Add(S("collectBtn", "Castle", typeof(iGUIButton)));
		l.Add(S("conqlist_btn", "Castle", typeof(iGUIButton)));
		// The walls take their text field (and the castle wall its write button) with GetComponentInChildren.
		l.Add(S("ta", "Wall View", typeof(iGUITextarea)));
		l.Add(S("writebtn", "Wall View", typeof(iGUIButton)));
		l.Add(S("ta", "Nation Wall", typeof(iGUITextarea)));
		foreach(string b in new[] { "RankingBtn", "BatchCollectBtn" })	// ConquerViewScript looks for these words in the names
			l.Add(S(b, "Alliance View", typeof(iGUIButton)));
		foreach(string b in new[] { "btnPrevPage", "btnNextPage" })	// ConqueredListScript compares these names only
			l.Add(S(b, "Colony List", typeof(iGUIButton)));
		foreach(string b in new[] { "modifyIntroBtn", "commentBtn", "ArtifactBtn" })	// CastleInfoScript compares these names only
			l.Add(S(b, "Castle", typeof(iGUIButton)));
		// Children the scripts take with GetComponentInChildren rather than through a field.
		l.Add(S("version", "Title", typeof(iGUILabel)));
		l.Add(S("scrollv", "Prologue", typeof(iGUIScrollView)));
		l.Add(S("PrologueText", "scrollv", typeof(iGUITextarea)));
		l.Find(s => s.name == "Prologue").click = true;	// a tap anywhere moves on
		l.Find(s => s.name == "BattleResult").click = true;	// so does a tap on the battle result
		l.Add(S("revengeBtn", "MailContents", typeof(iGUIButton)));	// MailContentsScript compares its name only
		l.Add(S("MsgScroll", "MsgPopup", typeof(iGUIScrollView)));
		l.Add(S("MsgText", "MsgScroll", typeof(iGUITextarea)));
		// MsgPopup starts in the single OK layout (MsgPopupScript.set_button(0)).
		l.Find(s => s.name == "MsgPopup").text = "Message";
		l.Add(S("btn", "MsgPopup", typeof(iGUIButton)));
		l.Last().text = "OK";
		l.Add(S("move_jadeshop_btn", "MsgPopup", typeof(iGUIButton)));
		l.Last().enabled = false;
		l.Add(S("Result", "BattleNotify", typeof(iGUIButton)));
		l.Add(S("BattleNotifyText", "BattleNotify", typeof(iGUITextarea)));
		l.Add(S("ScheduleNotifyBtn", "ScheduleNotify", typeof(iGUIButton)));
		l.Add(S("ScheduleNotifyText", "ScheduleNotify", typeof(iGUITextarea)));
		l.Add(S("touchbox_draft", "Monster List", typeof(iGUIProgressBar)));
		l.Last().enabled = false;
		l.Add(S("touchbox_unit_detail", R, typeof(iGUIProgressBar)));
		l.Last().enabled = false;
		// The FPS counter and iTween's sample scripts, on an object of their own.
		l.Add(S("Samples", R, typeof(iGUIContainer), typeof(FPSScript), typeof(MoveSample), typeof(RotateSample), typeof(SampleInfo)));
		return l;
	}

	// Fields that point at a scene object rather than at a child of their own: "Class.field" or
	// "field" -> object name.
	static readonly Dictionary<string, string> Links = new Dictionary<string, string> {
		{ "root", R }, { "uiroot", R }, { "container2", "MonsterWarz" }, { "Prologue", "Prologue" }, { "prologue", "Prologue" },
		{ "HomeView", "MonsterWarz" }, { "ArmyView", "Monster List" }, { "ArmyDetail", "UnitDetail" },
		{ "ExploreView", "Explore View" }, { "ExploreDetail", "Explore Detail" }, { "BuildView", "Build View" },
		{ "ResearchView", "Research View" }, { "researchView", "Research View" }, { "ResearchDetail", "Research Detail" },
		{ "detailView", "Research Detail" }, { "HeroView", "Hero CardView" }, { "cardSelView", "Hero CardView" },
		{ "MissionView", "Mission View" }, { "WallView", "Wall View" }, { "Wall_nationView", "Nation Wall" },
		{ "Armageddon_Rankview", "Armageddon Rank" }, { "Official_view", "Official View" },
		{ "InfoView", "Castle" }, { "MarketView", "Market View" }, { "marketDetail", "Market Detail" },
		{ "BattleView", "Battle" }, { "battleListView", "Battle" }, { "BattleResultView", "BattleResult" },
		{ "ConquerView", "Alliance View" }, { "ConquerList", "Colony List" }, { "OptionView", "Help View" },
		{ "MailView", "Mail View" }, { "mailView", "Mail View" }, { "mailListView", "Mail View" },
		{ "MailContents", "MailContents" }, { "MailWriteView", "MailWrite" }, { "CrystalShop", "CrystalShop" },
		{ "crystalshop", "CrystalShop" }, { "TabContainer", "mainTab_Container" }, { "TopMenu", "MainTopMenu" },
		{ "topMenu", "MainTopMenu" }, { "main_top", "MainTopMenu" }, { "APChargePopup", "APChargePopup" },
		{ "ServerListView", "ServerSelect" }, { "serverlist", "ServerSelect" }, { "createCastle", "Create Castle" },
		{ "createcastle", "Create Castle" }, { "armaState", "ArmageddonState" }, { "raidState", "Raid State" },
		{ "rankView", "Ranking View" }, { "TutorialView", "Tutorial_popup" }, { "top_field", "Android_Top_field" },
		{ "change_nation", "ChangeNation" }, { "changenation_con", "ChangeNation" }, { "ChangeNation", "ChangeNation" },
		{ "UnitDetailScript.summonPopup", "SummonPopup" }, { "UnitDetailScript.sellPopup", "SellPopup" },
		{ "SummonPopupScript.parent", "" }, { "SellPopupScript.parent", "" }, { "ExploreResultScript.parent", "" },
		{ "ArtifactPopupScript.wnd", "" }, { "RecommandPopupScript.wnd", "" }, { "ArmyViewScript.availView", "availView" },
		{ "HeroCardViewScript.sellPopup", "HeroSellPopup" }, { "resetPopup", "ResetPopup" },
		{ "revokeConfirm", "ResetPopup" }, { "armaPopup", "ResetPopup" }, { "AttackStandbyScript.resultView", "BattleResult" }, { "AttackStandbyScript.mainTab", "mainTab_Container" }, { "CastleInfoScript.cardSel", "Hero CardView" }, { "CastleInfoScript.official_view", "Official View" }, { "touchBox", "touchbox_draft" }, { "MsgPopupScript.msg", "MsgText" }, { "MsgPopupScript.btn", "btn" }, { "MsgPopupScript.move_jadeshop_btn", "move_jadeshop_btn" }, { "scrollv", "scrollv" },
		{ "BattleNotifyScript.container", "BattleNotify" }, { "middleCon", "middleCon" }, { "bottomCon", "bottomCon" }, { "ScheduleNotifyScript.container", "ScheduleNotify" },
		{ "TutorialPopupScript.wnd", "Tutorial_popup" }, { "ResetPopupScript.wnd", "ResetPopup" }, { "ResetPopupScript.confirmPopup", "DeleteConfirm" },
		{ "DeleteConfirm.pnl", "DeleteConfirm" }, { "MsgPopupScript.wnd", "MsgPopup" }, { "APChargePopupScript.wnd", "" },
		{ "BattleNotifyPopupScript.wnd", "BattleNotifyWindow" }, { "BattleNotifyPopupScript.sv", "notifyList" },
		{ "CastleInfoScript.collectBtn", "collectBtn" }, { "TutorialScript.collect_btn", "collectBtn" },
		{ "CastleInfoScript.conqlist_btn", "conqlist_btn" }, { "TutorialScript.depend_more_btn", "conqlist_btn" },
		{ "TutorialScript.recommand_ally_con", "RecommandAliencepopup" },
	};

	// Fields that point at an element another script's field holds: "Class.field" ->
	// "Class.field" or "Class.field.index".
	static readonly Dictionary<string, string> Shared = new Dictionary<string, string> {
		{ "TutorialScript.explore_map8", "MapViewScript.childBtn.7" }, { "TutorialScript.explore_start", "MapViewScript.nextBtn" },
		{ "TutorialScript.explore_complete", "ExploreDetailScript.completeBtn" }, { "TutorialScript.Market_refresh_btn", "MarketViewScript.refreshBtn" },
		{ "TutorialScript.igui_charge_btn", "MainScript.CrystalBtn2" }, { "TutorialScript.research_start_btn", "ResearchDetailScript.reshBtn" },
		{ "TutorialScript.army_draft_btn", "ArmyViewScript.availBtn" }, { "TutorialScript.army_lv1_btn", "ArmyViewScript.availMons.0" },
		{ "TutorialScript.draft_btn", "UnitDetailScript.summonBtn" }, { "TutorialScript.item_use_btn", "HeroCardViewScript.btnOrder" },
		{ "TutorialScript.recommand_close_btn", "RecommandPopupScript.close_btn" },
	};

	// Where the scene put elements that a script's field points at, when not under the script's
	// own object: "Class.field" -> parent object name.
	static readonly Dictionary<string, string> Places = new Dictionary<string, string>();

	static Scenes()
	{
		foreach(string f in "BackBtn OptionBtn OptionImg MailBtn MailNewBtn MailNewLbl NewPost1 NewPost2 CrystalBtn2 CrystalImage APChargeBtn APChargeBtn2 goldPurchaseBtn nukePurchaseBtn Q2Image Q2Label".Split(' '))
			Places["MainScript." + f] = "MainTopMenu";
		foreach(string f in "ArmyBtn ExploreBtn BuildBtn ResBtn HeroBtn MissionBtn CrystalBtn Q1Image".Split(' '))
			Places["MainScript." + f] = "middleCon";
		foreach(string f in "HomeBtn InfoBtn MarketBtn BattleBtn ConquerBtn".Split(' '))
			Places["MainScript." + f] = "bottomCon";
		foreach(string f in "top_btnLogout top_CrystalBtn lbl_top_logout lbl_top_shop img_top_logo androidTopBanner".Split(' '))
			Places["MainScript." + f] = "Android_Top_field";
		foreach(string f in "gold nuke crystal APBar APVal APTimeRemain conqlist lbl_more".Split(' '))
			Places["UserInfoScript." + f] = "MainTopMenu";
		Places["ArmyViewScript.availMons"] = Places["ArmyViewScript.availNames"] = "availView";
	}

	// Sizes of the element arrays the scene filled: "Class.field" -> count.
	static readonly Dictionary<string, int> Sizes = new Dictionary<string, int> {
		{ "ArmageddonInfoScript.rankTribe", 4 }, { "ArmageddonInfoScript.user", 4 }, { "ArmageddonInfoScript.score", 4 },
		{ "ArmageddonInfoScript.img_nation", 4 }, { "ArmageddonInfoScript.user_text", 4 }, { "ArmageddonInfoScript.score_text", 4 },
		{ "ArmageddonInfoScript.btn_rank", 4 }, { "ArmageddonRankviewScript.btn_search_rank", 4 },
		{ "ArmageddonRankviewScript.uitable", 20 }, { "RankViewScript.uitable", 20 }, { "RecommandPopupScript.uitable", 10 },
		{ "ArmyViewScript.availMons", 20 }, { "ArmyViewScript.availNames", 20 },
		{ "ChangeNationScript.eleBtn", 3 }, { "ChangeNationScript.users", 3 },
		{ "CreateCastleScript.eleBtn", 3 }, { "CreateCastleScript.users", 3 }, { "MapViewScript.childBtn", 8 },
		{ "MissionViewScript.mission_btn", 0 }, { "MissionViewScript.mission_desc", 0 },	// the script makes its own
		{ "MissionViewScript.mission_reward", 0 }, { "MissionViewScript.mission_status", 0 },
	};

	// Names the scene gave elements that the handlers compare, where they differ from the field:
	// "Class.field" -> name ({0} the array index, {1} the index from 1).
	static readonly Dictionary<string, string> Names = new Dictionary<string, string> {
		{ "ArmyViewScript.availBtn", "AvailableBtn" }, { "ArmyViewScript.ownBtn", "OwnBtn" },
		{ "ArmyViewScript.availMons", "monThumb{1}" }, { "SummonPopupScript.summon_btn", "OK" },
		{ "HeroCardViewScript.btnOrder", "btnStart" }, { "ExploreDetailScript.completeBtn", "CompleteBtn" }, { "MarketDetailScript.buyGoldbtn", "BuyGold" },
		{ "RankViewScript.uitable.btn", "btn{0}" },	// RankViewScript reads the row after a three-letter prefix
	};

	// Textures the scene gave element arrays: "Class.field" -> the normal background.
	static readonly Dictionary<string, string> Backgrounds = new Dictionary<string, string> {
		{ "ArmyViewScript.availMons", "lock01" }, { "MapViewScript.childBtn", "btn_map02_off" },
	};

	static string Name(string cls, string field, int i = -1)
	{
		string n;
		if(!Names.TryGetValue(cls + "." + field, out n))
			return i < 0 ? field : field + i;
		return string.Format(n, i, i + 1);
	}

	/// <summary>Builds the scene of that name (EngineHost.SceneBuilder).</summary>
	public static void Build(string scene)
	{
		Roots = new List<GameObject>();
		List<Spec> specs;
		if(scene == "GradeMark")
			specs = new List<Spec> { S("GradeMark", null, null, typeof(GradeMark)) };
		else if(scene == "StartUp")
			specs = new List<Spec> { S("StartUp", null, null, typeof(StartUp)) };
		else if(scene == "DWt1")
			specs = Dwt1();
		else
			throw new ArgumentException("no scene " + scene);

		Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
		owners.Clear();
		foreach(Spec s in specs) {
			GameObject go = new GameObject(s.name);
			if(s.parent != null)
				go.SetParent(objects[s.parent]);
			else
				Roots.Add(go);
			objects[s.name] = go;
			if(s.owner != null)
				owners[go] = objects[s.owner];
			if(s.element != null)
				((iGUIElement)go.AddComponent(s.element)).enabled = s.enabled;
			foreach(Type t in s.scripts)
				go.AddComponent(t);
			iGUIElement el = go.GetComponent<iGUIElement>();
			if(s.text != null)
				el.label.text = s.text;
			if(s.init)
				el.initAction = go.AddComponent<OnInit>();
			if(s.complete)
				el.completeAction = go.AddComponent<OnComplete>();
			if(s.enable)
				el.enableAction = go.AddComponent<OnEnable>();
			if(s.click) {
				OnClickScript click = go.AddComponent<OnClickScript>();
				click.comp = el;
				el.onClick = click;
			}
		}
		foreach(Spec s in specs)
			foreach(MonoBehaviour mb in objects[s.name].GetComponents<MonoBehaviour>())
				if(IsScript(mb.GetType()))
					Fill(mb, mb.gameObject, objects);
		Func<string, object> script = n => objects.Values.Select(o => o.GetComponent(Type.GetType(n + ", Assembly-CSharp", true))).First(c => c != null);
		if(scene == "DWt1")
			foreach(KeyValuePair<string, string> s in Shared) {
				string[] to = s.Key.Split('.'), from = s.Value.Split('.');
				object src = script(from[0]), dst = script(to[0]), v = src.GetType().GetField(from[1]).GetValue(src);
				dst.GetType().GetField(to[1]).SetValue(dst, from.Length > 2 ? ((Array)v).GetValue(int.Parse(from[2])) : v);
			}
		GVNetwork gv = specs.Count > 1 ? objects["GVNetwork"].GetComponent<GVNetwork>() : null;
		if(gv != null)
			gv.COMMERCIAL_IP = PurchaseLogAddress;
		iGUIElement rootElement = objects.ContainsKey(R) ? objects[R].GetComponent<iGUIElement>() : null;
		foreach(GameObject root in Roots)
			Wire(root, null, rootElement);
		foreach(Spec s in specs)
			if(!s.active)
				objects[s.name].active = false;
	}

	static bool IsScript(Type t)
	{
		return t.Assembly == typeof(MainScript).Assembly && t.Namespace != "iGUI" && !typeof(iGUIAction).IsAssignableFrom(t);
	}

	// The generic pass: unassigned fields the scene filled.
	static void Fill(object target, GameObject owner, Dictionary<string, GameObject> objects)
	{
		string cls = target.GetType().Name;
		foreach(FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if(!IsScript(f.DeclaringType) && f.DeclaringType != target.GetType())
				continue;
			// iGUI's generated code holds every widget as a hidden field; the scripts use only container2.
			if(f.IsDefined(typeof(HideInInspector), false) && f.Name != "container2")
				continue;
			if(Shared.ContainsKey(cls + "." + f.Name))	// set once every script is filled
				continue;
			string place;
			GameObject under = Places.TryGetValue(cls + "." + f.Name, out place) ? objects[place] : owner;
			Type t = f.FieldType;
			object v = f.GetValue(target);
			string link;
			if(!Links.TryGetValue(cls + "." + f.Name, out link))
				Links.TryGetValue(f.Name, out link);
			if(link == "")
				link = owner.name;	// the script's own element
			if(t == typeof(GameObject)) {
				if(v == null && link != null)
					f.SetValue(target, objects[link]);
			} else if(typeof(Component).IsAssignableFrom(t)) {
				if(v != null)
					continue;
				if(link != null && objects[link].GetComponent(t) != null)
					f.SetValue(target, objects[link].GetComponent(t));
				else if(IsScript(t))
					f.SetValue(target, objects.Values.Select(o => o.GetComponent(t)).FirstOrDefault(c => c != null));
				else
					f.SetValue(target, Make(t, Name(cls, f.Name), under, owner));
			} else if(t.IsArray) {
				int n;
				Array a = (Array)v;
				if(a == null && Sizes.TryGetValue(cls + "." + f.Name, out n))
					a = Array.CreateInstance(t.GetElementType(), n);
				if(a == null)
					continue;
				Type et = t.GetElementType();
				for(int i = 0; i < a.Length; i++) {
					if(a.GetValue(i) != null)
						continue;
					if(typeof(iGUIElement).IsAssignableFrom(et)) {
						iGUIElement el = (iGUIElement)Make(et, Name(cls, f.Name, i), under, owner);
						string tex;
						if(Backgrounds.TryGetValue(cls + "." + f.Name, out tex))
							el.style.normal.background = (Texture2D)Resources.Load(tex);
						a.SetValue(el, i);
					} else if(et.IsClass && IsScript(et) && et.GetConstructor(Type.EmptyTypes) != null) {
						object row = Activator.CreateInstance(et);
						foreach(FieldInfo rf in et.GetFields())
							if(typeof(iGUIElement).IsAssignableFrom(rf.FieldType))
								rf.SetValue(row, Make(rf.FieldType, Names.ContainsKey(cls + "." + f.Name + "." + rf.Name) ? Name(cls, f.Name + "." + rf.Name, i) : f.Name + i + "_" + rf.Name, under, owner));
						a.SetValue(row, i);
					}
				}
				f.SetValue(target, a);
			}
		}
	}

	// The script object each made element belongs to: its clicks go there.
	static Dictionary<GameObject, GameObject> owners = new Dictionary<GameObject, GameObject>();

	// A child element (or other component) named after the field that points at it.
	static Component Make(Type t, string name, GameObject under, GameObject owner)
	{
		if(t == typeof(iGUIElement))
			t = name.Contains("Btn") || name.Contains("btn") ? typeof(iGUIButton) : typeof(iGUIContainer);
		GameObject go = new GameObject(name);
		go.SetParent(under);
		owners[go] = owner;
		Component c = go.AddComponent(t);
		iGUIElement el = c as iGUIElement;
		// Popups and row templates start hidden, as the scene held them, and so do the tutorial's
		// highlights and the menu's Back (the home has nothing to go back to).
		if(el != null && (el is iGUIWindow || el is iGUIPanel || name.StartsWith("temp") || name.StartsWith("Temp") || name == "mineBtn" || (name == "BackBtn" && owner.GetComponent<MainScript>() != null)
			|| (owner.GetComponent<TutorialScript>() != null && under == owner && name != "touch_box_con")))
			el.enabled = false;
		return c;
	}

	// Click actions: a button tells the screen it lies on (the nearest object carrying a game
	// script); number fields report value changes, and the ranking page field its Enter key.
	static void Wire(GameObject go, iGUIElement screen, iGUIElement root)
	{
		iGUIElement el = go.GetComponent<iGUIElement>();
		if(el != null && go.GetComponents<MonoBehaviour>().Any(m => IsScript(m.GetType())))
			screen = el;
		GameObject owner;
		if(owners.TryGetValue(go, out owner))
			screen = owner.GetComponent<iGUIElement>() ?? root;
		if(el is iGUIButton && el.onClick == null && screen != null) {
			OnClickScript click = go.AddComponent<OnClickScript>();
			click.comp = screen;
			el.onClick = click;
		}
		if(el is iGUINumberField && screen != null) {
			if(screen.GetComponent<RankViewScript>() != null) {
				OnEnterKey enter = go.AddComponent<OnEnterKey>();
				enter.t = screen;
				el.enterKeyAction = enter;
			} else {
				OnValueChangeScript change = go.AddComponent<OnValueChangeScript>();
				change.comp = screen;
				el.valueChangeAction = change;
			}
		}
		if(el is iGUIIntHorizontalSlider)
			el.valueChangeAction = go.AddComponent<SliderHorzScript>();
		foreach(GameObject c in go.children.ToArray())
			Wire(c, screen, root);
	}
}
