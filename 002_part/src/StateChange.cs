/*
 * Keeps the game's screen navigation in one lazily created instance, using two stacks of screen
 * GameObjects. stateStack holds main screens and subStack holds sub-screens layered on the current
 * one. Only the top of each stack is meant to be active. Pushing a main screen updates the
 * localized menu title and background music. initializedObject records screen names so that OnInit
 * is sent at most once per name, and names that are popped are added to it as well.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using iGUI;

public class StateChange
{
	public static iGUILabel menuName;
	public static GameObject nextWaiting;
	public static BGMSoundScript bgm;
	iGUIContainer topMenu;
	iGUIContainer tabMenu;

	List<string> initializedObject = new List<string>();
	Stack stateStack = new Stack();
	Stack subStack = new Stack();
	Stack changeOption = new Stack();
	
	/// <summary>
	/// Looks up the menu label, music player, top menu and tab container by scene name, so the
	/// instance must first be created after those objects exist.
	/// </summary>
	public StateChange()
	{
		menuName = GameObject.Find("MenuName").GetComponent<iGUILabel>();

		bgm = GameObject.Find("BGMSound").GetComponent<BGMSoundScript>();
		
		topMenu = GameObject.Find("MainTopMenu").GetComponent<iGUIContainer>();
		tabMenu = GameObject.Find("mainTab_Container").GetComponent<iGUIContainer>();
	}
	
	static StateChange instance = null;
	public static StateChange getInst()
	{
		if(instance == null)
		{
			instance = new StateChange();
		}
		return instance;
	}
	
	/// <summary>
	/// Returns the top sub-screen if there is one, otherwise the top main screen. Stack.Peek throws
	/// when stateStack is also empty.
	/// </summary>
	public GameObject getCur()
	{
		if(subStack.Count > 0)
		{
			return (GameObject)subStack.Peek();
		}
		return (GameObject)stateStack.Peek();
	}
	
	/// <summary>
	/// Makes the current screens, the top menu and the tab container all passive, or all
	/// interactive again. Popups call this with false to block input behind them.
	/// </summary>
	public void setEnable(bool enable)
	{
		if(subStack.Count > 0)
		{
			GameObject cur = (GameObject)subStack.Peek();
			cur.GetComponent<iGUIElement>().passive = !enable;
		}
		if(stateStack.Count > 0)
		{
			GameObject cur = (GameObject)stateStack.Peek();
			cur.GetComponent<iGUIElement>().passive = !enable;
		}
		topMenu.passive = !enable;
		tabMenu.passive = !enable;
	}
	
	public bool isEnabled()
	{
		GameObject cur = getCur();
		return !cur.GetComponent<iGUIElement>().passive;
	}
	
	public void refreshRect()
	{
		GameObject cur = getCur();
		cur.GetComponent<iGUIElement>().refreshRect();
	}
	
	public void setNextWaiting(GameObject obj)
	{
		nextWaiting = obj;
	}
	
	/// <summary>
	/// Consumes the screen queued by setNextWaiting: it forces that screen in with setNext, returns
	/// its name, and returns an empty string when nothing was queued.
	/// </summary>
	public string getNext()
	{
		string str = string.Empty;
		if(nextWaiting != null)
		{
			setNext(nextWaiting, true);
			str = nextWaiting.name;
		}
		nextWaiting = null;
		return str;
	}
	
	/// <summary>
	/// If obj has the same name as the top main screen, it is only re-enabled: nothing is pushed
	/// and the title and music stay as they are. Otherwise the old top is deactivated, obj is
	/// activated, OnInit is sent if its name is not yet recorded, and obj is pushed.
	/// </summary>
	public void setNext(GameObject obj, bool bForced = false)
	{
		if(stateStack.Count > 0)
		{
			GameObject cur = (GameObject)stateStack.Peek();
			
			if(cur.name.Equals(obj.name))
			{
				cur.GetComponent<iGUIElement>().setEnabled(true);
				return;
			}
			
			cur.SetActiveRecursively(false);
			cur.GetComponent<iGUIElement>().setEnabled(false);
			System.GC.Collect();
		}
		
		if(!obj.active)
		{
			obj.SetActiveRecursively(true);
			
			if(!initializedObject.Contains(obj.name))
			{
				obj.SendMessage("OnInit");
				initializedObject.Add(obj.name);
			}
		}
		
		obj.GetComponent<iGUIElement>().setEnabled(true);
		pushCur(obj);
		
		// After "BattleResult" is pushed, input stays as passive or active as it already was.
		if(!obj.name.Equals("BattleResult"))
		{
			setEnable(true);
		}
	}
	
	/// <summary>
	/// Works like setNext for sub-screens, but never sends OnInit and does not change the title or
	/// music.
	/// </summary>
	public void setNextSub(GameObject obj)
	{
		if(subStack.Count > 0)
		{
			GameObject cur = (GameObject)subStack.Peek();
			if(cur.name.Equals(obj.name))
			{
				cur.GetComponent<iGUIElement>().setEnabled(true);
				return;
			}
			cur.SetActiveRecursively(false);
			cur.GetComponent<iGUIElement>().setEnabled(false);
			if(!initializedObject.Contains(cur.name))
			{
				initializedObject.Add(cur.name);
			}
		}
		
		obj.SetActiveRecursively(true);
		obj.GetComponent<iGUIElement>().setEnabled(true);
		pushSub(obj);
	}
	
	/// <summary>
	/// A "MailContents" sub-screen on top of a "Castle" main screen is a special case: Castle is
	/// popped and the screen below it is shown, while the sub-stack and the music are left alone.
	/// Otherwise a sub-screen is popped first, and a main screen is popped only when at least two
	/// remain. Returns false when there is nothing to go back to.
	/// </summary>
	public bool setBack()
	{
		GameObject obj;
		int idx;
		
		if(subStack.Count > 0)
		{
			GameObject cur = (GameObject)subStack.Peek();
			if(cur.name.Equals("MailContents"))
			{
				GameObject state = (GameObject)stateStack.Peek();
				if(state.name.Equals("Castle"))
				{
					obj = (GameObject)stateStack.Pop();
					
					obj.SetActiveRecursively(false);
					obj.GetComponent<iGUIElement>().setEnabled(false);
					
					if(!initializedObject.Contains(obj.name))
					{
						initializedObject.Add(obj.name);
					}
					
					obj = (GameObject)stateStack.Peek();
					
					obj.SetActiveRecursively(true);
					obj.GetComponent<iGUIElement>().setEnabled(true);
					menuName.label.text = obj.name;
					// The title uses the name up to its first space, so "Castle 2" shows the
					// localized "Castle". A name that starts with a space is kept whole.
					idx = obj.name.IndexOf(' ');
					if(idx>0)
					{
						menuName.label.text = obj.name.Remove(idx);
					}
					menuName.label.text = Language.Get(menuName.label.text);
					return true;
				}
			}
		}
		
		if(setBackSub())
		{
			return true;
		}
		
		if(stateStack.Count < 2)
		{
			return false;
		}
		
		obj = (GameObject)stateStack.Pop();
		
		obj.SetActiveRecursively(false);
		obj.GetComponent<iGUIElement>().setEnabled(false);
		if(!initializedObject.Contains(obj.name))
		{
			initializedObject.Add(obj.name);
		}
		
		obj = (GameObject)stateStack.Peek();
		
		obj.SetActiveRecursively(true);
		obj.GetComponent<iGUIElement>().setEnabled(true);
		menuName.label.text = obj.name;
		idx = obj.name.IndexOf(' ');
		if(idx>0)
		{
			menuName.label.text = obj.name.Remove(idx);
		}
		menuName.label.text = Language.Get(menuName.label.text);
		bgm.Play(obj);
		// Returning to an earlier main screen drops the whole sub-screen history.
		subStack.Clear();
		return true;
	}
	
	public bool setBackSub()
	{	
		// The bottom sub-screen is never popped by going back; at least two entries are needed.
		if(subStack.Count < 2)
		{
			return false;
		}
		
		GameObject obj = (GameObject)subStack.Pop();
		
		obj.SetActiveRecursively(false);
		obj.GetComponent<iGUIElement>().setEnabled(false);
		if(!initializedObject.Contains(obj.name))
		{
			initializedObject.Add(obj.name);
		}
		
		obj = (GameObject)subStack.Peek();
		
		obj.SetActiveRecursively(true);
		obj.GetComponent<iGUIElement>().setEnabled(true);
		return true;
	}
	
	public void pushCur(GameObject obj)
	{
		stateStack.Push(obj);
		
		menuName.label.text = obj.name;
		int idx = obj.name.IndexOf(' ');
		if(idx>0)
		{
			menuName.label.text = obj.name.Remove(idx);
		}
		menuName.label.text = Language.Get(menuName.label.text);
		bgm.Play(obj);
		Debug.Log("bgm.Play(cur) : " + obj.name);
	}
	
	public void pushSub(GameObject obj)
	{
		subStack.Push(obj);
	}

	public void resetHome() //로비까지만 보이고 스택 비우기
	{
		// Each pop re-activates the newly exposed sub-screen before the next pop, and then the
		// stack is emptied.
		while(subStack.Count > 1)
		{
			GameObject obj = (GameObject)subStack.Pop();
			
			obj.SetActiveRecursively(false);
			obj.GetComponent<iGUIElement>().setEnabled(false);
			if(!initializedObject.Contains(obj.name))
			{
				initializedObject.Add(obj.name);
			}
			
			obj = (GameObject)subStack.Peek();
			
			obj.SetActiveRecursively(true);
			obj.GetComponent<iGUIElement>().setEnabled(true);
		}
		
		subStack.Clear();
		
		// Intermediate main screens are deactivated without being shown, leaving only the bottom
		// one, which is then shown.
		while(stateStack.Count > 1)
		{
			GameObject obj = (GameObject)stateStack.Pop();
			
			obj.SetActiveRecursively(false);
			obj.GetComponent<iGUIElement>().setEnabled(false);
			if(!initializedObject.Contains(obj.name))
			{
				initializedObject.Add(obj.name);
			}
		}
		
		GameObject home = (GameObject)stateStack.Peek();
		
		home.SetActiveRecursively(true);
		home.GetComponent<iGUIElement>().setEnabled(true);
		menuName.label.text = ((GameObject)stateStack.Peek()).name;
		int idx = menuName.label.text.IndexOf(' ');
		if(idx>0)
		{
			menuName.label.text = menuName.label.text.Remove(idx);
		}
		menuName.label.text = Language.Get(menuName.label.text);

		changeOption.Clear();
		bgm.Play(home);
	}
	
	/// <summary>
	/// Matches the two-entry minimums of setBack and setBackSub.
	/// </summary>
	public bool hasBack()
	{
		return stateStack.Count > 1 || subStack.Count > 1;
	}

	public void checkMissionExclamationByBack(string objname)
	{	
		if(objname.Equals("MonsterWarz"))
		{
			MainScript.instance.checkMissionExclamation();
		}
	}
}
