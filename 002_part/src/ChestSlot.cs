using System;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// One of the four chest slots of the main screen, drawn from the player's chest_slot# fields:
/// empty, locked (tap to see it, unlockable when no other slot is opening), opening with its
/// countdown, or ready to open. A click on a ready chest opens it and frees the slot; on any
/// other chest it shows PanelInfoChest.
/// </summary>
public class ChestSlot : MonoBehaviour
{
	public GameObject chest;
	public UITexture chestTexture;
	public UISprite background;
	public UILabel labTime;
	public UILabel labHours;
	public UILabel labOpen;
	public UILabel labTapToUnlock;
	public UILabel labArena;

	int idSlot;
	Structs.ChestState chestState;
	Structs.ChestType chestType;
	DateTime timeToOpen;
	int arena;
	bool isToOpen;

	void OnEnable(){
		EventsManager.OnUpdate += DoUpdate;
	}

	void OnDisable(){
		EventsManager.OnUpdate -= DoUpdate;
	}

	void DoUpdate(){
		// A locked chest follows the other slots: its invitation shows while none is counting down.
		if (chestState == Structs.ChestState.Locked){
			CheckTapToUnlock();
		}else if (chestState == Structs.ChestState.Opening && !isToOpen){
			TimeSpan diffTimeOpen = timeToOpen - GameManager.instance.gameVersionManager.currentTime;
			if (diffTimeOpen.Ticks <= 0){
				SetDesign();
			}else{
				labTime.text = FenvotiaUtils.FormatTime(diffTimeOpen);
			}
		}
	}

	object GetField(string field){
		return GameManager.instance.playerManager.GetType().GetField(field).GetValue(GameManager.instance.playerManager);
	}

	/// <summary>
	/// Reads the slot and shows only its chest, for the chest that is about to fly in.
	/// </summary>
	public void SetupOnlyGeo(int idSlot){
		this.idSlot = idSlot;
		chestState = (Structs.ChestState)(int)GetField("chest_slot" + idSlot + "_state");
		chestType = (Structs.ChestType)(int)GetField("chest_slot" + idSlot + "_type");
		timeToOpen = (DateTime)GetField("chestSlot" + idSlot + "Time");
		arena = (int)GetField("chest_slot" + idSlot + "_arena");

		chest.SetActive(chestState != Structs.ChestState.Empty);
		if (chestState != Structs.ChestState.Empty){
			chestTexture.mainTexture = AssetBundleDirector.instance.LoadChestTexture((int)chestType);
		}
		labTime.gameObject.SetActive(false);
		labHours.gameObject.SetActive(false);
		labOpen.gameObject.SetActive(false);
		labTapToUnlock.gameObject.SetActive(false);
		labArena.gameObject.SetActive(false);
	}

	public void Setup(int idSlot){
		SetupOnlyGeo(idSlot);
		SetDesign();
	}

	void SetDesign(){
		isToOpen = chestState == Structs.ChestState.Opening && GameManager.instance.gameVersionManager.currentTime >= timeToOpen;

		labArena.gameObject.SetActive(chestState != Structs.ChestState.Empty);
		labArena.text = LanguageManager.Instance.GetTextValue("EstadioNumber") + " " + arena;
		labHours.gameObject.SetActive(chestState == Structs.ChestState.Locked);
		if (chestState == Structs.ChestState.Locked){
			labHours.text = GameManager.instance.chestsManager.chests[(int)chestType].hours + "H";
		}
		labTime.gameObject.SetActive(chestState == Structs.ChestState.Opening && !isToOpen);
		labOpen.gameObject.SetActive(isToOpen);
		background.spriteName = isToOpen ? "Spr_BaseOpenChest" : "Spr_BaseChestGrey";
		CheckTapToUnlock();
	}

	/// <summary>
	/// A locked chest invites a tap while no slot is counting down.
	/// </summary>
	public void CheckTapToUnlock(){
		labTapToUnlock.gameObject.SetActive(chestState == Structs.ChestState.Locked && !GameManager.instance.playerManager.HasChestSlotOpening());
	}

	public void OnClick(){
		if (chestState == Structs.ChestState.Empty){
			return;
		}

		if (chestState == Structs.ChestState.Opening && GameManager.instance.gameVersionManager.currentTime >= timeToOpen){
			chestState = Structs.ChestState.Empty;
			GameManager.instance.playerManager.GetType().GetField("chest_slot" + idSlot + "_state").SetValue(GameManager.instance.playerManager, (int)chestState);
			PlayerManager.UserFields fieldState = (PlayerManager.UserFields)Enum.Parse(typeof(PlayerManager.UserFields), "chest_slot" + idSlot + "_state");
			GameManager.instance.playerManager.SaveUser(fieldState);

			GameManager.instance.menuDirector.panelMenu.panelOpenChest.ShowChest(chestType, arena);
			Setup(idSlot);
			foreach (ChestSlot slot in GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.listChestSlots){
				slot.CheckTapToUnlock();
			}
		}else{
			GameManager.instance.menuDirector.panelMenu.panelInfoChest.Setup(idSlot);
		}
	}
}
