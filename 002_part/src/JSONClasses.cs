/*
 * Serializable data classes whose public fields map one-to-one onto JSON keys. With Unity's
 * JsonUtility, each key must equal the field name, case included, or the field keeps its default
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public static class JSONClasses
{
    [System.Serializable]
    public class SaveUserJSON
    {
        public int result;
        public int idusers;
    }

    [System.Serializable]
    public class AddItemJSON
    {
        public int result;
        public int iduseritems;
    }

    [System.Serializable]
    public class ItemDataJSON
    {
        public int IDUserItem;
        public string TypeItem;
        public int IDItem;
        public int Stars;
        public int Amount;
    }

    [System.Serializable]
    public class ScoreDataJSON
    {
        public int IDUsers;
        public int Position;
        public string UserName;
        public int Score1;
        public int Score2;
        public bool IsBOT;
        public string NameBOT;
        public int LevelBOT;
    }

    [System.Serializable]
    public class RankingDataJSON
    {
        public int IDLeagues;
        public string FinishDateTime;
        public List<ScoreDataJSON> Scores;
    }

    [System.Serializable]
    public class FriendDataJSON
    {
        public int IDUsers;
        public string IDFacebook;
        public string Name;
        public Texture2D Image;
        public int Score;
        public int Wins;
        public int Loses;
        public int Nacionality;
        public List<UITexture> texturesImage;

        /// <summary>
        /// Starts texturesImage as an empty list, so code that builds an instance can add UI
        /// textures without a null check.
        /// </summary>
        public FriendDataJSON()
        {
            texturesImage = new List<UITexture>();
        }
    }

    [System.Serializable]
    public class GetFriendsDataJSON
    {
        /// <summary>
        /// The list is wrapped in an object because JsonUtility cannot read a top-level JSON array
        /// directly into a List.
        /// </summary>
        public List<FriendDataJSON> Friends;
    }

    [System.Serializable]
    public class ResultSendInvitationDataJSON
    {
        public int ResultType;
    }

    [System.Serializable]
    public class InvitationsDataJSON
    {
        public int IDInvitations;
        public int IDUserSender;
        public string UserName;
    }

    [System.Serializable]
    public class CheckUserAccountDataJSON
    {
        public int IDUsers;
        public int PlayerLevel;
    }
}
