/*
 * Shows one world card in a scrolling menu. Update scales the card by its distance from the center
 * and runs queued actions. SetItem fills the card's labels and lock state, and Select either
 * centers the card or opens or unlocks its world. TryForFree shows an ad whose callback queues
 * loading the world in try-free mode.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class WorldItem : MonoBehaviour
{
	public int id;
	
	int price;
	
	public UILabel lbName, lbStar, lbprice;
	
	MenuUI mUI;
	
	public static Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action> ();

	public UISprite sprWorld;

	public GameObject locker;

	public UIDragScrollView dragger;

	public UILabel lbfreetryworld;

	float scaleDistance = 500, scaleUp = 360;
	void Update ()
	{
		float oldscale = transform.localScale.x;
		// For example, x 0.5 gives shrink 180, size 320 and scale 0.64; the clamp keeps scale
		// between 0.5 and 1.
		float shrink = Mathf.Abs (transform.position.x) * scaleUp;
		float size = Mathf.Clamp (scaleDistance - shrink, 250, 500);
		float scale = size / scaleDistance;
		transform.localScale = Vector3.one * scale;

		//active world drag sound
		if (scale > 0.75f && oldscale <= 0.75f) {
			GameMusicPlayer.instance.PlayDragSound ();
		}

		// The static queue is shared by all cards and drained by whichever card updates first, so
		// queued work runs inside the main loop.
		while (ExecuteOnMainThread.Count > 0) {
			ExecuteOnMainThread.Dequeue ().Invoke ();
		}
	}
	
	public void SetItem (int id, int earnedStar, int totalStar, int price, MenuUI mUI)
	{
		this.id = id;
		this.price = price;		
		lbName.text = "[b]" + GameData.instance.usingLanguage ["world" + (id + 1)].Value;
		lbStar.text = "[b]" + earnedStar + "/" + totalStar;
		lbfreetryworld.text = GameData.instance.usingLanguage ["tryfree"].Value;
		this.mUI = mUI;
		sprWorld.spriteName = "m" + id;
		sprWorld.MakePixelPerfect ();

		lbprice.text = "[b]" + this.price + string.Empty;
		locker.SetActive (!GameData.instance.CheckHasWorld (this.id));

		if (GameData.instance.Tutorial >= 0) {
			dragger.enabled = false;
		}
	}

	public void Select ()
	{
		// A first tap centers the card; a tap on the already centered card opens its levels if
		// unlocked, or otherwise asks MenuUI to unlock it at this price.
		if (mUI.centerer.centeredObject != this.gameObject) {			
			mUI.centerer.CenterOn (this.transform);
		} else {			
			if (!locker.activeSelf) {
				mUI.ShowLevels (id);
			} else {
				
				mUI.UnlockLevel (this.id, this.price, this);
			}
		}
	}
	
	public void UnlockThis ()
	{
		locker.SetActive (false);
	}

	public void TryForFree ()
	{		
		UnityEvent ue = new UnityEvent();
		ue.AddListener (callsuccesstryfree);
		ShowAdmob.Instance.ShowAd (ue);
	}

	public void callsuccesstryfree ()
	{		
		// The load is queued rather than run here, so it happens during a later Update.
		ExecuteOnMainThread.Enqueue (() => {			
			GameConfig.instance.TryFreeHero = -1;			
			GameConfig.instance.TryFreeMap = this.id;
			MenuUI menu = GameObject.FindObjectOfType<MenuUI> ();			
			if (menu != null) {				
				menu.LoadGame (GAME_MODE.TRYFREE, id, 0);			
			}
		});		
	}
}
