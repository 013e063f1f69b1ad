/*
 * Connects the player to Facebook through the Facebook Unity SDK and keeps their profile picture
 * and friend list. Login either calls the login dialog directly or first starts the SDK through
 * Init, whose completion callback logs in when a connection is wanted. A successful login stores
 * that wish in PlayerPrefsX, so after a restart Start reads it and OnInitComplete logs in again
 * once Init is called. After a login or a resumed session, the class fetches the player's picture
 * and friends and, on the first link, binds the account to the player record. Pictures are cached
 * as PNG files named by Facebook ID and handed to FriendsManager, which updates the UI textures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using UnityEngine;

public class FacebookDirector : MonoBehaviour
{
  /// <summary>
  /// Per-friend record kept in friends by Facebook ID. Within this class only userID and userName
  /// are filled, so texture, score and isOk keep their defaults here.
  /// </summary>
  public struct Friend
  {
    public string userID;
    public string userName;
    public Texture2D texture;
    public int score;
    public bool isOk;
  }

  public bool isLoggedIn
  {
    get
    {
      return FB.IsLoggedIn;
    }
  }
  public bool isInitialized
  {
    get
    {
      return FB.IsInitialized;
    }
  }

  public Texture2D imageFB;
  /// <summary>
  /// Keyed by Facebook user ID. When the friend list is fetched again, existing entries are
  /// overwritten rather than duplicated.
  /// </summary>
  public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
  /// <summary>
  /// isWantConnection mirrors the FACEBOOK_WANT_CONNECTION preference: it is read in Start, set on
  /// a successful login and cleared on Logout. In this class isGetFriends is only ever cleared, on
  /// a failed friends request.
  /// </summary>
  public bool isWantConnection, isGetFriends;
  public Texture2D imageFBOpp;

  private void Start()
  {
    // Registers with GameManager so that FriendsManager and other code can reach this instance
    // through it.
    GameManager.Instance.facebookDirector = this;
    isWantConnection = PlayerPrefsX.GetBool("FACEBOOK_WANT_CONNECTION", false);
  }

  public void Init()
  {
    // OnInitComplete runs when the SDK is ready and decides whether to log in or resume the
    // existing session.
    FB.Init(OnInitComplete, OnHideUnity);
  }

  void OnHideUnity(bool isGameShown)
  {

  }

  private void CallFBLogin()
  {
    // Asks only for the public profile and the friends list. HandleResultConnection receives the
    // outcome whether access was granted, cancelled or failed.
    FB.LogInWithReadPermissions(
        new List<string>()
        {
          "public_profile",
          "user_friends"
        },
        HandleResultConnection);
  }

  private void CallFBLogout()
  {
    FB.LogOut();
  }

  private void OnInitComplete()
  {
    // First branch: the SDK is up and a connection is wanted but there is no session, so Login
    // opens the dialog, because isInitialized is now true. Second branch: an existing session is
    // reused without any dialog.
    if (isInitialized && isWantConnection && !isLoggedIn)
    {
      Login();
    }
    else if (isInitialized && isLoggedIn)
    {
      FenvotiaUtils.Log("ESTAMOS LOGADOS");
      GetFriends();
      // Shows the cached picture of the stored account at once. GetImageMe then replaces it if its
      // download succeeds.
      LoadTextureFromFile(GameManager.instance.playerManager.facebookaccount);
      GetImageMe();
      EventsManager.CastFacebookConnected();
    }
  }

  protected void HandleResult(IResult result)
  {
    FenvotiaUtils.Log(result.ToString());

  }

  protected void GetImageMe()
  {
    // Requests a 150 by 150 picture of the logged-in user, which the SDK returns as a texture in
    // the graph result.
    var url = "/me/picture?height=150&width=150";
    FB.API(url, HttpMethod.GET, delegate (IGraphResult friendPicture)
    {
      // A failed request is dropped without notice, leaving imageFB as it was, which may be the
      // cached file.
      if (friendPicture.Error == null && friendPicture.Texture != null)
      {
        imageFB = friendPicture.Texture;
        GameManager.instance.friendsManager.UpdateFriendImage(friendPicture.Texture, GameManager.instance.playerManager.facebookaccount);
        EventsManager.CastChangeImageFB();
        // The picture is saved under the stored facebookaccount, the same name that OnInitComplete
        // loads on the next start.
        SaveTextureToFile(imageFB, GameManager.instance.playerManager.facebookaccount);
      }
    });
  }

  public void GetImageFriend(string id)
  {
    // Friend pictures are 100 by 100 and cached under the friend's ID. Unlike GetImageMe, this
    // method leaves imageFB untouched.
    var url = "/" + id + "/picture?height=100&width=100";
    FB.API(url, HttpMethod.GET, delegate (IGraphResult friendPicture)
    {
      if (friendPicture.Error == null && friendPicture.Texture != null)
      {
        GameManager.instance.friendsManager.UpdateFriendImage(friendPicture.Texture, id);
        SaveTextureToFile(friendPicture.Texture, id);
      }
    });
  }

  public void GetOppImage(string id)
  {
    var url = "/" + id + "/picture?height=150&width=150";
    // The opponent's picture stays only in memory: it is not cached and not passed to
    // FriendsManager, and Logout clears it.
    FB.API(url, HttpMethod.GET, delegate (IGraphResult oppPicture)
    {
      if (oppPicture.Error == null && oppPicture.Texture != null)
      {
        imageFBOpp = oppPicture.Texture;
      }
    });
  }

  protected void HandleResultConnection(IResult res)
  {
    FenvotiaUtils.Log("CONNECTION " + res.RawResult);
    var result = (ILoginResult)res;
    // The SDK state is checked instead of the result, so a cancelled or failed login does nothing.
    if (FB.IsLoggedIn)
    {
      isWantConnection = true;
      PlayerPrefsX.SetBool("FACEBOOK_WANT_CONNECTION", true);
      GetImageMe();
      // Loads a cached picture named by the user_id in the raw result while GetImageMe's request
      // is still pending, or in case it fails.
      LoadTextureFromFile((res.ResultDictionary["user_id"]).ToString());
      FB.API("/me?fields=name,gender", HttpMethod.GET, delegate (IGraphResult userInfo)
      {
        FenvotiaUtils.Log("USER INFO " + userInfo.RawResult);
        if (userInfo.Error == null)
        {
          var mydata = MiniJSON.Json.Deserialize(userInfo.RawResult) as Dictionary<string, object>;
          FenvotiaUtils.Log("USER NAME: " + mydata["name"].ToString() + " ID: " + result.AccessToken.UserId);
          // Only a player without a linked account is bound: facebookaccount takes this Facebook
          // ID and is marked as main. CheckID then runs with NoOtherFacebookUser as its callback.
          if (GameManager.instance.playerManager.facebookaccount.Equals(string.Empty))
          {
            GameManager.instance.playerManager.facebookaccount = result.AccessToken.UserId;
            GameManager.instance.playerManager.ismainfacebook = 1;
            GameManager.instance.playerManager.SaveUser(
              PlayerManager.UserFields.facebookaccount,
              PlayerManager.UserFields.ismainfacebook
            );
            GameManager.instance.recoverPlayerDirector.CheckID(RecoverPlayerDirector.RecoverType.Facebook, GameManager.instance.playerManager.facebookaccount, NoOtherFacebookUser);
          }
          EventsManager.CastFacebookConnected();
          GetFriends();
        }
        else
        {
          FenvotiaUtils.Log(userInfo.RawResult);
        }
      });
    }
  }

  private void NoOtherFacebookUser()
  {
    // Sets ismainfacebook to 1 again and saves only that field.
    GameManager.instance.playerManager.ismainfacebook = 1;
    GameManager.instance.playerManager.SaveUser(
      PlayerManager.UserFields.ismainfacebook
    );
  }

  protected void HandleResultInvite(IResult res)
  {
    var result = (IAppInviteResult)res;
    FenvotiaUtils.Log("INVITE" + result.RawResult);
    FenvotiaUtils.Log(result.ResultDictionary.ToString());
  }

  /// <summary>
  /// Returns the list under the JSON "data" key, or an empty list when that key is absent. Here it
  /// parses the friends response.
  /// </summary>
  static List<object> DeserializeScores(string response)
  {
    var dict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
    object scoresh = null;
    var scoresList = new List<object>();
    if (dict.TryGetValue("data", out scoresh))
    {
      scoresList = (List<object>)scoresh;
    }
    return scoresList;
  }

  void FriendsCallback(IResult result)
  {
    FenvotiaUtils.Log("FRIENDS CALL: " + result.RawResult);
    // On error the friends dictionary is left as it was.
    if (result.Error != null)
    {
      isGetFriends = false;
      return;
    }
    var friendEntries = DeserializeScores(result.RawResult);

    foreach (object fbFriend in friendEntries)
    {
      var entry = (Dictionary<string, object>)fbFriend;
      string userID = (string)entry["id"];
      FenvotiaUtils.Log(userID);
      string userName = ((string)entry["name"]);
      FenvotiaUtils.Log(userName);

      // Friend is a struct, so the copy read from the dictionary is edited and then written back.
      // Assigning fields on friends[userID] directly would not compile.
      Friend f;
      if (friends.ContainsKey(userID))
      {
        f = friends[userID];
      }
      else
      {
        f = new Friend();
      }
      f.userID = userID;
      f.userName = userName;
      friends[userID] = f;

      // FriendsManager only acts on IDs it already lists, requesting their pictures.
      GameManager.instance.friendsManager.AddFacebookFriend(f.userID, f.userName);
    }
    EventsManager.CastChangeFriends();
    FenvotiaUtils.Log("NUMERO AMIGOS " + friends.Count);
  }

  private void SaveTextureToFile(Texture2D texture, string filename)
  {
    // All pictures share one FB folder with one PNG per Facebook ID, so a later save for the same
    // ID overwrites the earlier file.
    var dirPath = Application.persistentDataPath + "/FB";
    FenvotiaUtils.Log(dirPath);
    if (!Directory.Exists(dirPath))
    {
      Directory.CreateDirectory(dirPath);
    }
    File.WriteAllBytes(dirPath + "/" + filename + ".png", texture.EncodeToPNG());
  }

  private void LoadTextureFromFile(string filename)
  {
    string url = Application.persistentDataPath + "/FB/" + filename + ".png";
    // A missing file leaves imageFB unchanged.
    if (File.Exists(url))
    {
      byte[] data = File.ReadAllBytes(url);
      imageFB = new Texture2D(1, 1);
      imageFB.LoadImage(data); //..this will auto-resize the texture dimensions.
    }
  }

  //FUNCIONES PRINCIPALES

  public void Login()
  {
    // Before initialization, Init is called instead and OnInitComplete performs the login, as
    // isWantConnection is now true.
    if (isInitialized)
    {
      CallFBLogin();
    }
    else
    {
      isWantConnection = true;
      Init();
    }
    // Analytics records every call, including those that only start Init.
    AnalyticsManager.instance.SocialLogin();
  }

  public void Logout()
  {
    // Clearing the preference stops OnInitComplete from logging in on the next start.
    isWantConnection = false;
    PlayerPrefsX.SetBool("FACEBOOK_WANT_CONNECTION", false);
    AnalyticsManager.instance.SocialLogout();
    CallFBLogout();
    // Only the two pictures are dropped; the friends dictionary is kept. CastChangeImageFB tells
    // listeners to refresh.
    imageFB = null;
    imageFBOpp = null;
    EventsManager.CastChangeImageFB();
  }

  public void SendInvitations()
  {
    FB.Mobile.AppInvite(
        new Uri("https://fb.me/YOUR_APP_LINK_ID"),
        new Uri("http://images.example/invite.jpg"),
        HandleResultInvite
    );
  }

  public void GetFriends()
  {
    FB.API("/me/friends", HttpMethod.GET, FriendsCallback);
  }

}
