/*
 * Shows a chest's details and its unlock, open and buy actions. Setup reads a slot's state, type,
 * open time and arena from the player manager by reflection on fields named after the slot index;
 * SetupFromShop fills the same state for a chest on sale. SetDesign then derives labels from the
 * chest configuration and chooses which timer and buttons show. While a slot is opening, DoUpdate
 * refreshes the countdown and gem cost on each update event and redraws when time runs out; the
 * button handlers write slot state and gems back, save the changed fields and refresh the match
 * panel's slot.
 */
using System;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;

public class PanelInfoChest : PanelTransitions{

	public UILabel labArena;
	public UILabel labChest;
	public UILabel labCoins;
	public UILabel labCards;

	public UIWidget containerCards;

	public UIWidget containerRareContains;
	public UILabel labAmountRares;
	public UIWidget containerEpicContains;
	public UILabel labAmountEpics;

	public UILabel labTimer;
	public UILabel labGems;
	public UILabel labBuyGems;
	public UILabel labHourToUnlock;

	public UIWidget containerTimerButtonBuy;
	public UIWidget containerTimer;
	public UIWidget containerOtherChest;
	public UIWidget buttonUnlock;
	public UISprite buttonBuyShop;
	public UISprite clockTime;

	/// <summary>
	/// The ChestInfo instance currently shown; ShowChestInfo destroys it before creating the next
	/// one.
	/// </summary>
	private ChestInfo chestInfo;

	int idSlot;
	Structs.ChestState chestState;
	Structs.ChestType chestType;
	DateTime timeToOpen;
	int arena;

	/// <summary>
	/// True once the open time has passed. It is set by SetDesign and DoUpdate, and stops
	/// DoUpdate's countdown work.
	/// </summary>
	bool isToOpen;
	/// <summary>
	/// Gem price shown on the buy buttons and checked by OnButtonBuyGems and OnBuyShop.
	/// </summary>
	int gemsCost;

	Tweener tweenerClock;
	Sequence seqClock;

	void OnEnable(){
		EventsManager.OnUpdate += DoUpdate;
	}

	void OnDisable(){
		EventsManager.OnUpdate -= DoUpdate;
		// Killing the clock tween stops the rotation chain started by RotateClock when the panel
		// is disabled.
		if(tweenerClock != null)
			tweenerClock.Kill();
	}

	void UpdateGemsCost(){
		// The cost is derived from the time left until timeToOpen, measured against the game's
		// current time.
		gemsCost = FenvotiaUtils.CalculateGemCost(timeToOpen - GameManager.instance.gameVersionManager.currentTime);
		labGems.text = gemsCost.ToString();
	}




	void RotateClock(){
		if (gameObject.activeSelf) {
			// Each tick turns the hand 45 degrees in 0.2 s, then re-invokes this method after 0.8
			// s. This gives about one tick per second while the object is active at each call.
			tweenerClock = clockTime.transform.DOLocalRotate(new Vector3(0f, 0f, clockTime.transform.localEulerAngles.z - 45f), 0.2f, RotateMode.FastBeyond360).
                SetEase(Ease.OutBack).OnComplete(() => {
                    Invoke("RotateClock", 0.8f);
				});
        }

    }

	void DoUpdate(){

		if( chestState == Structs.ChestState.Opening && !isToOpen ){

			//TIMESTAMP DIFERENCIA ENTRE TIEMPOS
			TimeSpan diffTimeOpen = timeToOpen - GameManager.instance.gameVersionManager.currentTime;

			// A zero or negative remainder marks the chest ready: SetDesign swaps the timer for
			// the unlock button, and later updates skip this block.
			isToOpen = diffTimeOpen.Ticks <= 0;
			if( isToOpen ){
				SetDesign();
			}else{
				UpdateGemsCost();
				labTimer.text = FenvotiaUtils.FormatTime(diffTimeOpen);
			}
		}
	}

	void ShowChestInfo(){
		if(chestInfo!=null){
			chestInfo.DoDestroy();
		}
		// Instantiated under this panel with worldPositionStays false, from the prefab loaded for
		// the chest type's integer value.
		chestInfo = Instantiate<ChestInfo>(AssetBundleDirector.instance.LoadChestInfo((int)chestType), transform, false);
		chestInfo.Show();
	}






	//CALLED BY CHEST SLOTS FROM MAIN PANEL
	public void Setup(int idSlot){
		Show(0f);
		// The slot index selects player-manager fields by name, so slot 2 reads chest_slot2_state,
		// chest_slot2_type, chestSlot2Time and chest_slot2_arena. If no such field exists,
		// GetField returns null and the read fails.
		this.idSlot = idSlot;



		//STATE - chest_slot#_state
		chestState = (Structs.ChestState)(int)GameManager.instance.playerManager.GetType().GetField("chest_slot"+idSlot+"_state").GetValue(GameManager.instance.playerManager);

		//TYPE - chest_slot#_type
		chestType = (Structs.ChestType)(int)GameManager.instance.playerManager.GetType().GetField("chest_slot"+idSlot+"_type").GetValue(GameManager.instance.playerManager);

		//TIME - chestSlot#Time
		timeToOpen = (DateTime)GameManager.instance.playerManager.GetType().GetField("chestSlot"+idSlot+"Time").GetValue(GameManager.instance.playerManager);

		//ARENA - chest_slot#_arena
		arena = (int)GameManager.instance.playerManager.GetType().GetField("chest_slot"+idSlot+"_arena").GetValue(GameManager.instance.playerManager);




		SetDesign();

		ShowChestInfo();

		// A locked chest is priced on its full duration (3 hours passes 180); any other state is
		// priced on the time still left.
		if( chestState == Structs.ChestState.Locked ){
			//CALCULATE GEMS TO UNLOCK - HOURS * 60 MINUTES
			gemsCost = FenvotiaUtils.CalculateGemCost( GameManager.instance.chestsManager.chests[(int)chestType].hours * 60 );
			labGems.text = gemsCost.ToString();
		}else{
			UpdateGemsCost();
		}

		// The Android back action now closes this panel.
		AndroidBack.instance.currentAction = OnClose;
	}

	public void SetupFromShop( Structs.ChestType type, int gemsCost ){
		Show(0f);
		
		chestState = Structs.ChestState.ToBuy;
		chestType = type;
		// A shop chest has no countdown: its open time is set to now and its arena to the player's
		// current stadium.
		timeToOpen = DateTime.Now;
		arena = GameManager.instance.playerManager.pStadium;
		this.gemsCost = gemsCost;

		SetDesign();

		ShowChestInfo();

		// Only the button sprite reflects affordability; OnBuyShop checks the gems again.
		if( GameManager.instance.playerManager.pGems >= gemsCost ){
			buttonBuyShop.spriteName = "Spr_ButtonGreen";
		}else{
			buttonBuyShop.spriteName = "Spr_ButtonGreySmall";
		}
	}

	public void SetDesign(){
		// Recomputed here so a fresh Setup or a just-started unlock reflects the current time.
		isToOpen = GameManager.instance.gameVersionManager.currentTime >= timeToOpen;

		ChestsManager.Chest c = GameManager.instance.chestsManager.chests[(int)chestType];

		labArena.text = LanguageManager.Instance.GetTextValue("EstadioNumber") + " " + arena;
		labChest.text = LanguageManager.Instance.GetTextValue("TiendaCaja" + ((int)chestType).ToString("D2") );

		// Coins show a range when min and max differ (20-40), otherwise a single value.
		if( c.arenas[arena].gold.min != c.arenas[arena].gold.max ){
			labCoins.text = c.arenas[arena].gold.min + "-" + c.arenas[arena].gold.max;
		}else{
			labCoins.text = c.arenas[arena].gold.min.ToString();
		}
		
		// The card total sums commons, rares and epics, so 10+2+1 gives x13.
		labCards.text = "x" + (c.arenas[arena].cards.commons.amount + c.arenas[arena].cards.rares.amount + c.arenas[arena].cards.epics.amount);

		containerCards.gameObject.SetActive(c.arenas[arena].cards.rares.amount > 0 || c.arenas[arena].cards.epics.amount > 0);

		containerRareContains.gameObject.SetActive( c.arenas[arena].cards.rares.amount > 0 );
		labAmountRares.text = "x" + c.arenas[arena].cards.rares.amount;
		containerEpicContains.gameObject.SetActive( c.arenas[arena].cards.epics.amount > 0 );
		labAmountEpics.text = "x" + c.arenas[arena].cards.epics.amount;

		labHourToUnlock.text = c.hours + "H";
		labBuyGems.text = gemsCost.ToString();




		//SLOT LOCKED BUTTONS
		bool isOpening = GameManager.instance.playerManager.HasChestSlotOpening();
		// The timer/buy container shows for a locked chest while another slot is opening, or for
		// this chest while it is still opening. The unlock button shows for a locked chest when no
		// slot is opening, or once this chest is ready.
		containerTimerButtonBuy.gameObject.SetActive( (chestState == Structs.ChestState.Locked && isOpening) || (chestState == Structs.ChestState.Opening && !isToOpen) );
		containerTimer.gameObject.SetActive(chestState == Structs.ChestState.Opening && !isToOpen);
		if (chestState == Structs.ChestState.Opening && !isToOpen)
		{
			RotateClock();
        }

		// The other-chest note appears only when this chest is locked and a slot is already
		// opening.
		containerOtherChest.gameObject.SetActive( chestState == Structs.ChestState.Locked && isOpening );

		buttonUnlock.gameObject.SetActive( (chestState == Structs.ChestState.Locked && !isOpening) || (chestState == Structs.ChestState.Opening && isToOpen) );

		//SHOP BUTTONS
		buttonBuyShop.gameObject.SetActive( chestState == Structs.ChestState.ToBuy );
	}



	public void OnButtonUnlock(){
		if(chestState == Structs.ChestState.Locked){
			// Locked to Opening: the open time is the current game time plus the chest's hours, so
			// a 3-hour chest started at 10:00:00 opens at 13:00:00.
			chestState = Structs.ChestState.Opening;

			//START CHEST COUNTER - ADD HOURS TO CURRENT TIME
			timeToOpen = GameManager.instance.gameVersionManager.currentTime.AddHours( GameManager.instance.chestsManager.chests[(int)chestType].hours );



			// The open time is stored both as a DateTime and as a yyyy-MM-dd HH:mm:ss string. Only
			// the state, the string time and the arena are saved.
			GameManager.instance.playerManager.GetType().GetField("chest_slot"+idSlot+"_state").SetValue(GameManager.instance.playerManager, (int)chestState);
			GameManager.instance.playerManager.GetType().GetField("chestSlot"+idSlot+"Time").SetValue(GameManager.instance.playerManager, timeToOpen);
			GameManager.instance.playerManager.GetType().GetField("chest_slot"+idSlot+"_time").SetValue(GameManager.instance.playerManager, timeToOpen.ToString("yyyy-MM-dd HH:mm:ss"));
			GameManager.instance.playerManager.GetType().GetField("chest_slot"+idSlot+"_arena").SetValue(GameManager.instance.playerManager, arena);

			// UserFields members are looked up by the same slot-based names, so each slot field
			// needs a matching enum member.
			PlayerManager.UserFields fieldState = (PlayerManager.UserFields) Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot"+idSlot+"_state");
			PlayerManager.UserFields fieldTime = (PlayerManager.UserFields) Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot"+idSlot+"_time");
			PlayerManager.UserFields fieldArena = (PlayerManager.UserFields) Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot"+idSlot+"_arena");

			GameManager.instance.playerManager.SaveUser( new PlayerManager.UserFields[]{fieldState, fieldTime, fieldArena} );
			// SetDesign redraws with the new state before the panel closes at the end.
			SetDesign();

			GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.SetupChest(idSlot);

		}else if(chestState == Structs.ChestState.Opening && isToOpen){
			//OPEN CHEST - the slot empties, as when the chest is opened from its slot or with gems
			GameManager.instance.playerManager.GetType().GetField("chest_slot"+idSlot+"_state").SetValue(GameManager.instance.playerManager, (int)Structs.ChestState.Empty);
			// Opening a ready chest empties the slot and saves only its state, before
			// panelOpenChest shows the chest for its type and arena.
			GameManager.instance.playerManager.SaveUser((PlayerManager.UserFields) Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot"+idSlot+"_state"));
			GameManager.instance.menuDirector.panelMenu.panelOpenChest.ShowChest(chestType, arena);

			GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.SetupChest(idSlot);
		}

		// Reached in every case, so a press in any other state also closes the panel.
		OnClose();
	}

	public void OnButtonBuyGems(){
		// Buying with gems skips any remaining wait: gems are deducted, the slot is emptied, and
		// both the gems and the slot state are saved.
		if( GameManager.instance.playerManager.pGems >= gemsCost ){
			chestState = Structs.ChestState.Empty;

			GameManager.instance.playerManager.pGems -= gemsCost;

			GameManager.instance.playerManager.GetType().GetField("chest_slot"+idSlot+"_state").SetValue(GameManager.instance.playerManager, (int)chestState);

			PlayerManager.UserFields fieldState = (PlayerManager.UserFields) Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot"+idSlot+"_state");
			GameManager.instance.playerManager.SaveUser( new PlayerManager.UserFields[]{PlayerManager.UserFields.gems, fieldState} );

			//OPEN CHEST
			GameManager.instance.menuDirector.panelMenu.panelOpenChest.ShowChest(chestType, arena);

			GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.SetupChest(idSlot);

			// After a slot frees up, every chest slot re-checks its tap-to-unlock state.
			foreach (var item in GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.listChestSlots)
			{
				item.CheckTapToUnlock();
			}
			OnClose();
		}else{
			// Too few gems shows a message and leaves the panel open.
			GameManager.instance.menuDirector.panelInfoText.ShowText( LanguageManager.Instance.GetTextValue("ShopNoGems") );
		}
	}

	public void OnBuyShop(){
		if( GameManager.instance.playerManager.pGems >= gemsCost ){
			// A shop purchase touches no slot field; only the gem total is saved before the chest
			// opens.
			chestState = Structs.ChestState.Empty;

			GameManager.instance.playerManager.pGems -= gemsCost;
			
			GameManager.instance.playerManager.SaveUser( new PlayerManager.UserFields[]{PlayerManager.UserFields.gems} );

			//OPEN CHEST
			GameManager.instance.menuDirector.panelMenu.panelOpenChest.ShowChest(chestType, arena);

			OnClose();
		}else{
			GameManager.instance.menuDirector.panelInfoText.ShowText( LanguageManager.Instance.GetTextValue("ShopNoGems") );
		}
	}

	public void OnClose(){
		// Also registered as the Android back action in Setup.
		Hide();
	}

}
