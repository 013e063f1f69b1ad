/*
 * Asks the web service whether a platform or Facebook account id is already tied to a stored
 * player, and lets the user adopt that player. CheckID keeps the type and the no-match callback in
 * fields, because RecoverYes and RecoverNo, also passed as dialog buttons, read them later with
 * the parsed player. For Facebook a yes flags this player as main and disables the found one; for
 * other types the local player id is replaced and the network reconnects.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using System;

public class RecoverPlayerDirector : MonoBehaviour {
	public enum RecoverType { Android = 0, IOS, Facebook };

	private PlayerResponse player;
    private RecoverType type;
    private Action actionNoUser;

    void Start () {
        GameManager.instance.recoverPlayerDirector = this;
    }

    public void CheckID(RecoverType type, string id, Action actionNoUser)
    {
        this.type = type;
        this.actionNoUser = actionNoUser;
        StartCoroutine(_CheckID(type, id));
	}

    protected IEnumerator _CheckID(RecoverType type,string id)
    {
        WWWForm form = new WWWForm();
        form.AddField("idPlayer", GameManager.instance.playerManager.idplayers);
        // The enum's integer value is sent (Android 0, IOS 1, Facebook 2), so member order must
        // match what the service expects.
        form.AddField("idType", (int)type);
        form.AddField("id", id);
        WWW post = new WWW(GameManager.instance.gameVersionManager.urlWS + "checkID.php", form);
        float timePost = 0f;
        bool isTimeout = false;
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
        // On timeout or error only a log line is written; neither recovery nor actionNoUser runs.
        if (isTimeout || post.error != null)
        {
            FenvotiaUtils.Log(post.error);
        }
        else
        {
		    FenvotiaUtils.Log(post.text);
		    string resp = CryptManager.DecryptString(post.text);
		    FenvotiaUtils.Log("RESP CHECKID: "+resp);
		    ResponseData responseData = new ResponseData();
		    JsonUtility.FromJsonOverwrite(resp, responseData); 

		    // With code 1 the message field is parsed again as nested player JSON; any other code
		    // calls actionNoUser if one was given.
		    if (responseData.code == 1) {
			    player = new PlayerResponse ();
			    JsonUtility.FromJsonOverwrite (responseData.message, player); 
			    if (type == RecoverType.Facebook) {
                    GameManager.instance.panelMessagesDirector.ShowMessage2Button("USUARIO","Se ha encontrado una cuenta enlazada a tu Facebook. ¿Deseas enlazar esta?","Si","No",RecoverYes,RecoverNo);
			    } else {
				    RecoverYes ();
			    }
            
            }else if(actionNoUser != null)
            {
                actionNoUser();
            }
        }
	}





    IEnumerator DisableID(int id)
    {
        WWWForm form = new WWWForm();
        form.AddField("idPlayer", id);
		WWW post = new WWW(GameManager.instance.gameVersionManager.urlWS + "disableID.php", form);
        yield return post;
        FenvotiaUtils.Log("DISABLE " + id + ": " + post.text);
    }

	IEnumerator DisableFBMain(int id)
	{
		WWWForm form = new WWWForm();
		form.AddField("idPlayer", id);
		WWW post = new WWW(GameManager.instance.gameVersionManager.urlWS + "disableFBMain.php", form);
		yield return post;
		FenvotiaUtils.Log("DISABLE FB MAIN" + id + ": " + post.text);
	}

    void RecoverYes()
    {
		if (type == RecoverType.Facebook) {
			// The found player's id, not the local one, is sent to disableFBMain before the local
			// player is flagged as Facebook main.
			StartCoroutine (DisableFBMain (player.idPlayer));
			GameManager.instance.playerManager.ismainfacebook = 1;
			GameManager.instance.playerManager.SaveUser (PlayerManager.UserFields.ismainfacebook);
		} else {
			// The current local id is disabled before being overwritten, and the new id is saved
			// under IDPLAYER so it is kept after a restart.
			StartCoroutine (DisableID (GameManager.instance.playerManager.idplayers));
			GameManager.instance.playerManager.idplayers = player.idPlayer;
			PlayerPrefs.SetInt ("IDPLAYER", player.idPlayer);
			GameManager.instance.networkDirector.Reconnect ();
		}
    }
    void RecoverNo()
    {
		// Declining clears the stored link for the chosen type; the Android and IOS types also
		// disconnect the game service.
		if (type == RecoverType.Android) {
			GameManager.instance.playerManager.googleaccount = string.Empty;
			GameManager.instance.playerManager.SaveUser (PlayerManager.UserFields.googleaccount);
			UM_GameServiceManager.Instance.Disconnect ();
		} else if (type == RecoverType.IOS)
		{
			GameManager.instance.playerManager.iosaccount = string.Empty;
			GameManager.instance.playerManager.SaveUser (PlayerManager.UserFields.iosaccount);
			UM_GameServiceManager.Instance.Disconnect ();
		}
		else if(type == RecoverType.Facebook)
		{
			GameManager.instance.playerManager.ismainfacebook = 0;
			GameManager.instance.playerManager.SaveUser (PlayerManager.UserFields.ismainfacebook);
		}
    }


	private class ResponseData 
	{
		public int code;
		public string message;
	}
	private class PlayerResponse 
	{
		public int idPlayer;
		public int level;
		public int cups;
	}
}
