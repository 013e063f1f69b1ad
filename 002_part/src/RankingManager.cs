/*
 * Fetches the global and local rankings from the game's web service as encrypted text, decrypts it
 * and overwrites this component's public fields from JSON. The JSON keys must therefore match
 * rankGlobal, rankLocale and the Rank fields. Callers run LoadRankingInfo as a coroutine and poll
 * IsRankingLoaded, which stays false after a timeout, a network error or a failed decrypt or
 * parse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RankingManager : MonoBehaviour
{
	[Serializable]
	public class Rank{
		public int idPlayer;
		public int position;
		public string playerName;
		public string idFacebook;
		public int cups;
		public int idColor;
		public int idPattern;
		public int idDetail;
		public int idFlag;
	}
	public List<Rank> rankGlobal;
	public List<Rank> rankLocale;

    public bool IsRankingLoaded;

    public int lastPosGlobal, lastPosLocal;

	void Start () {
		GameManager.instance.rankingManager = this;
		IsRankingLoaded = false;
	}

	void LoadRanking(string json)
	{
		// FromJsonOverwrite replaces only the fields present in the JSON; other fields on this
		// component keep their values.
		JsonUtility.FromJsonOverwrite(json, this); 
	}

	public IEnumerator LoadRankingInfo()
	{
        IsRankingLoaded = false;
        WWWForm form = new WWWForm();
        form.AddField("idplayer", GameManager.instance.playerManager.idplayers);
        form.AddField("locale", GameManager.instance.geoDataManager.countryCode);
        WWW post = new WWW(GameManager.instance.gameVersionManager.urlWS + "getRanking.php", form);
        float timePost = 0f;
        bool isTimeout = false;
        // Waits at most about 5 seconds of summed frame time. A timeout or error asks the network
        // director to reconnect instead of setting the loaded flag.
        while (!post.isDone && post.error == null)
        {
            timePost += Time.deltaTime;
            if (timePost >= 5f)
            {
                isTimeout = true;
                break;
            }
            yield return null;
        }
        if (isTimeout || post.error != null)
        {
            FenvotiaUtils.Log(post.error);
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else
        {
            try
            {
		        FenvotiaUtils.Log(post.text);
		        string resp = CryptManager.DecryptString(post.text);
		        FenvotiaUtils.Log(resp);
		        LoadRanking(resp);
                // Both last positions go back to 0 after every successful load.
                lastPosGlobal = 0;
                lastPosLocal = 0;
                IsRankingLoaded = true;
            }
            catch
            {
                GameManager.instance.networkDirector.OnDisconnectedFromPhoton();
            }
        }
	}
}
