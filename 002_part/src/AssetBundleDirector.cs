using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's asset bundles once, at the splash, and hands out their prefabs and textures by
/// id. Each bundle's file carries the version the server gave in GameVersionManager. A prefab is
/// given the game's own component it is asked for, with the parts that component needs, when it
/// comes without them; prepared prefabs are kept, so later calls return the same one.
/// </summary>
public class AssetBundleDirector : MonoBehaviour
{
	public bool isBundlesLoaded;

	/// <summary>
	/// Part of the bundles loaded, from 0 to 1.
	/// </summary>
	public float currentProgress;

	Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
	Dictionary<string, Object> assets = new Dictionary<string, Object>();

	public static AssetBundleDirector instance;

	/// <summary>
	/// Reuses an object named "AssetBundleDirector" when there is one, like the other managers.
	/// </summary>
	static AssetBundleDirector()
	{
		GameObject go = GameObject.Find("AssetBundleDirector");
		if (go == null)
		{
			go = new GameObject("AssetBundleDirector", typeof(AssetBundleDirector));
		}
		instance = go.GetComponent<AssetBundleDirector>();
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Loads one bundle a frame, so the splash bar moves; a bundle already loaded is kept.
	/// </summary>
	public IEnumerator Initialize()
	{
		GameVersionManager version = GameManager.instance.gameVersionManager;
		string[] names = { "characters", "stadiums", "chestopen", "chestinfo", "chesttexture", "othertextures", "spellui" };
		int[] versions = { version.versionBundleCharacters, version.versionBundleStadiums, version.versionBundleChestOpen, version.versionBundleChestInfo,
			version.versionBundleChestTexture, version.versionBundleOtherTextures, version.versionBundleSpellUI };

		isBundlesLoaded = false;
		currentProgress = 0f;
		for (int i = 0; i < names.Length; i++)
		{
			if (!bundles.ContainsKey(names[i]))
			{
				bundles[names[i]] = AssetBundle.LoadFromFile(Application.persistentDataPath + "/bundles/" + names[i] + "_" + versions[i]);
			}
			currentProgress = (i + 1f) / names.Length;
			yield return null;
		}
		isBundlesLoaded = true;
	}

	/// <summary>
	/// Character prefab, e.g. id 3 is "Character03" in the characters bundle.
	/// </summary>
	public CharacterBase LoadCharacter(int idCharacter)
	{
		string assetName = "Character" + idCharacter.ToString("D2");
		CharacterBase character = (CharacterBase)GetAsset(assetName);
		if (character == null)
		{
			GameObject prefab = bundles["characters"].LoadAsset<GameObject>(assetName);
			character = Need<CharacterBase>(prefab);
			if (character.renderElement == null)
			{
				// The outfit is the material whose name starts with '0'.
				character.renderElement = Need<Renderer>(prefab);
				Material dress = new Material();
				dress.name = "0_dress";
				character.renderElement.materials = new Material[] { dress };
			}
			if (character.characterAlteredState == null) character.characterAlteredState = Need<CharacterAlteredStates>(prefab);
			if (character.abilityController == null) character.abilityController = Need<AbilityController>(prefab);
			if (character.characterAnimator == null) character.characterAnimator = Need<CharacterAnimator>(prefab);
			assets[assetName] = character;
		}
		return character;
	}

	public BackgroundController LoadStadium(int idStadium)
	{
		return LoadPrefab<BackgroundController>("stadiums", "Stadium" + idStadium.ToString("D2"));
	}

	public ChestController LoadChestOpen(int idChest)
	{
		return LoadPrefab<ChestController>("chestopen", "ChestOpen" + idChest.ToString("D2"));
	}

	public ChestInfo LoadChestInfo(int idChest)
	{
		return LoadPrefab<ChestInfo>("chestinfo", "ChestInfo" + idChest.ToString("D2"));
	}

	public SpellUIStats LoadSpellUI(int idSpell)
	{
		return LoadPrefab<SpellUIStats>("spellui", "SpellUI" + idSpell.ToString("D2"));
	}

	public Texture2D LoadChestTexture(int idChest)
	{
		return LoadTexture("chesttexture", "Chest" + idChest.ToString("D2"));
	}

	public Texture2D LoadOtherTexture(string textureName)
	{
		return LoadTexture("othertextures", textureName);
	}

	Object GetAsset(string assetName)
	{
		Object asset;
		assets.TryGetValue(assetName, out asset);
		return asset;
	}

	T LoadPrefab<T>(string bundleName, string assetName) where T : Component
	{
		T component = (T)GetAsset(assetName);
		if (component == null)
		{
			component = Need<T>(bundles[bundleName].LoadAsset<GameObject>(assetName));
			assets[assetName] = component;
		}
		return component;
	}

	Texture2D LoadTexture(string bundleName, string textureName)
	{
		Texture2D texture = (Texture2D)GetAsset(textureName);
		if (texture == null)
		{
			texture = bundles[bundleName].LoadAsset<Texture2D>(textureName);
			assets[textureName] = texture;
		}
		return texture;
	}

	static T Need<T>(GameObject prefab) where T : Component
	{
		T component = prefab.GetComponent<T>();
		if (component == null)
		{
			component = prefab.AddComponent<T>();
		}
		return component;
	}
}
