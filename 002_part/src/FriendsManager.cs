/*
 * Holds the player's friend list as FriendDataJSON entries and keeps their pictures and scores
 * current. Friends arrive through the OnGetFriend event or through AddFriend. Each friend added by
 * the event triggers a picture request on FacebookDirector, whose callback returns to
 * UpdateFriendImage. That method sets the image on the entry and on every UI texture bound to it.
 * UpdateFriendsScores merges server data, matching entries by user ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsManager : MonoBehaviour
{
  public List<JSONClasses.FriendDataJSON> Friends;

  private void Start()
  {
    GameManager.instance.friendsManager = this;
    // Subscribes in Start and unsubscribes in OnDestroy, so the static event does not keep calling
    // a destroyed manager.
    EventsManager.OnGetFriend += OnAddFacebookFriend;
  }

  private void OnDestroy()
  {
    EventsManager.OnGetFriend -= OnAddFacebookFriend;
  }

  /// <summary>
  /// res is not read. Every friend passed in is appended, even one that is already listed.
  /// </summary>
  private void OnAddFacebookFriend(JSONClasses.FriendDataJSON friend, bool res)
  {
    Friends.Add(friend);
    GameManager.instance.facebookDirector.GetImageFriend(friend.IDFacebook);
    EventsManager.CastChangeFriends();
  }

  public void AddFriend(int id, string idFacebook, string username)
  {
    JSONClasses.FriendDataJSON friendNew = new JSONClasses.FriendDataJSON();
    friendNew.IDUsers = id;
    friendNew.IDFacebook = idFacebook;
    friendNew.Name = username;
    Friends.Add(friendNew);
  }

  public void AddFacebookFriend(string idFacebook, string username)
  {
    bool findUser = false;
    // Linear search that stops at the first match. A Facebook friend not already in Friends is
    // ignored, so this method never adds entries.
    for (int i = 0; findUser == false && i < Friends.Count; i++)
    {
      if (Friends[i].IDFacebook == idFacebook)
      {
        findUser = true;
      }
    }
    if (findUser)
    {
      GameManager.instance.facebookDirector.GetImageFriend(idFacebook);
    }
  }

  public void UpdateFriendImage(Texture2D image, string id)
  {
    // Every entry with this Facebook ID gets the image. Null UI textures, which in Unity include
    // destroyed ones, are skipped.
    foreach (JSONClasses.FriendDataJSON friend in Friends)
    {
      if (friend.IDFacebook == id)
      {
        friend.Image = image;
        foreach (UITexture texture in friend.texturesImage)
        {
          if (texture != null)
          {
            texture.mainTexture = image;
          }
        }
      }
    }
  }

  public void UpdateFriendsScores(List<JSONClasses.FriendDataJSON> listFriends)
  {
    // Nested loop over both lists. Server entries with no local match are ignored, and the other
    // fields of a matched entry keep their values.
    foreach (JSONClasses.FriendDataJSON friendSvr in listFriends)
    {
      foreach (JSONClasses.FriendDataJSON friend in Friends)
      {
        if (friend.IDUsers == friendSvr.IDUsers)
        {
          friend.Score = friendSvr.Score;
          friend.Wins = friendSvr.Wins;
          friend.Loses = friendSvr.Loses;
        }
      }
    }
  }
}
