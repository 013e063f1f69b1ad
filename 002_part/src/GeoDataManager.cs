/*
 * Fetches a JSON record from a public web service and copies its keys onto the public fields with
 * matching names, then sets IsGeoDataLoaded. A request error goes to reconnect handling, and a
 * parse error goes to disconnect handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeoDataManager : MonoBehaviour
{
    public string city;
    public string country;
    public string countryCode;
    public string isp;
    public float lat;
    public float lon;
    public string org;
    public string query;
    public string region;
    public string regionName;
    public string status;
    public string timezone;
    public string zip;

    public bool IsGeoDataLoaded;

	void Start ()
    {
        GameManager.instance.geoDataManager = this;
        IsGeoDataLoaded = false;
    }
    
    private void LoadGeoData(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
    }

    //INFO GAME
    public IEnumerator LoadGeoDataInfo()
    {
        WWW post = new WWW("http://ip-api.com/json");

        // Waits with no timeout until the request finishes, unlike the version and game-info
        // loaders.
        yield return post;
        if (post.error != null)
        {
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else
        {
            try
            {
                FenvotiaUtils.Log(post.text);
                LoadGeoData(post.text);
                IsGeoDataLoaded = true;
            }
            catch
            {
                GameManager.instance.networkDirector.OnDisconnectedFromPhoton();
            }
        }
    }
}
