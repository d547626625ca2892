/*
 * Shows and hides named message panels. Start gathers the child panels once. Each pop method then
 * picks a panel by name, points UI camera slot 0 at the parent's camera, brings the panel in and
 * plays an alert sound. Alert and token pops do nothing while any panel is showing, but error pops
 * always show.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class MessageManager : MonoBehaviour
{
	
	private static MessageManager _instance;
	/// <summary>
	/// Set in Awake, so it is null until an instance wakes, and a later instance replaces an
	/// earlier one.
	/// </summary>
	public static MessageManager Instance {
		get {
			return _instance;
		}
	}
	
	private List<int> _timeList;
	
	private int _currentWinnerIndex;
			
	public UIBistateInteractivePanel[] _panels;
	
	private bool _looping = false;
	
	void Awake() {
		_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// Every lookup below uses First, which throws if no panel has the name, so Start must run
		// before any other call.
		_panels = GetComponentsInChildren<UIBistateInteractivePanel>();
		_panels.First(p => p.name == "ErrorPanel").transform.Find("Dismiss").GetComponent<UIButton>().AddInputDelegate(DismissDelegate);
	}
	
	
	public void PopErrorMessage(string message = "Undefined Error")
	{
		Debug.Log("Display Message: " + message);

		// DismissDelegate later returns slot 0 to Camera.main.
		UIManager.instance.ReplaceCamera(0, transform.parent.GetComponent<Camera>());
		
		_panels.First(p => p.name == "ErrorPanel").
				transform.Find("Message").GetComponent<SpriteText>().Text = message;
		
		_panels.First(p => p.name == "ErrorPanel").BringIn();
			
		
		AudioController.Play("MessageAlert");
	}
	
	public void PopAlertMessage(string message = "")
	{
		if(_panels.Any(p => p.State == UIBistateInteractivePanel.STATE.SHOWING))
			return;
		
		UIManager.instance.ReplaceCamera(0, transform.parent.GetComponent<Camera>());
		
		// The argument is a name prefix, so "Welcome" selects "WelcomePanel".
		_panels.First(p => p.name == message + "Panel").BringIn();
		
		AudioController.Play("MessageAlert");
	}
	
	void DismissDelegate(ref POINTER_INFO ptr)
	{
		// Only a press acts; other pointer events are ignored.
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.PRESS:
			
				_panels.First(p => p.name == "ErrorPanel").Dismiss();
			
				UIManager.instance.ReplaceCamera(0, Camera.main);
			
		        break;
		}
	}
	
	public void DismissMessage(string message = "")
	{
		if( message != string.Empty)
		{	
			_panels.First(p => p.name == message + "Panel").Dismiss();
		}
		else
		{
			// With no name given, only the first showing panel is closed.
			if(_panels.Any(p => p.State == UIBistateInteractivePanel.STATE.SHOWING))
			{
				_panels.First(p => p.State == UIBistateInteractivePanel.STATE.SHOWING).Dismiss();
			}
		}
	}
	
	public void Login()
	{		
		UIManager.instance.ReplaceCamera(0, transform.parent.GetComponent<Camera>());
		
		_panels.First(p => p.name == "WelcomePanel").BringIn();
		
	}
	
	public void PopTokensMessage()
	{
		if(_panels.Any(p => p.State == UIBistateInteractivePanel.STATE.SHOWING))
			return;
		
		UIManager.instance.ReplaceCamera(0, transform.parent.GetComponent<Camera>());
		
		
		// The plain tokens panel shows only while the reward delay has not elapsed and neither
		// bonus flag is set.
		if(Game.Instance.TimeToReward < Game.Instance.FreeTokenDelay && !Game.Instance.extraMoney && !Game.Instance.watchedVideoAd)
		{
			_panels.First(p => p.name == "TokensPanel").BringIn(); //Normal display
		}
		else //Add tokens
		{
			// "N0" formatting adds group separators and no decimals, e.g. 1500 becomes "1,500".
			_panels.First(p => p.name == "CollectPanel").GetComponent<CollectPanel>().SetText(Game.Instance.GetFreeCreditAmount().ToString("N0"));
			_panels.First(p => p.name == "CollectPanel").BringIn();
		}
		
		AudioController.Play("MessageAlert");
		Debug.Log(Game.Instance.TimeToReward);
	}
}
