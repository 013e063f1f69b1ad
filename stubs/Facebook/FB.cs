// Stand-in for the Facebook SDK (Facebook.Unity): FB. A sign-in service answering from settings:
// FB_USER_ID and FB_USER_NAME name who signs in, FB_FRIENDS lists the friends ("id:name,id:name").
// With FB_USER_ID unset a login answers cancelled and nobody is logged in. Answers come in the
// next frame, on the game's thread; pictures are blank textures.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		static string UserId
		{
			get { return Environment.GetEnvironmentVariable("FB_USER_ID"); }
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			ServiceCallbacks.Post(delegate
			{
				IsInitialized = true;
				onInitComplete();
			});
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			ServiceCallbacks.Post(delegate
			{
				FacebookResult result;
				if (string.IsNullOrEmpty(UserId))
				{
					result = new FacebookResult(new Dictionary<string, object> { { "cancelled", true } });
					result.Cancelled = true;
				}
				else
				{
					IsLoggedIn = true;
					result = new FacebookResult(new Dictionary<string, object> { { "user_id", UserId } });
					result.AccessToken = new AccessToken { UserId = UserId };
				}
				Console.WriteLine("FB login: " + result.RawResult);
				callback(result);
			});
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		/// <summary>Answers "/me", "/me/friends" and "/ID/picture" queries (a picture is public, so also while logged out); anything else, or any other query while logged out, is an error.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			ServiceCallbacks.Post(delegate
			{
				string path = query.Split('?')[0];
				FacebookResult result;
				if (!IsLoggedIn && !path.EndsWith("/picture"))
					result = FacebookResult.Failed("not logged in");
				else if (path == "/me")
					result = new FacebookResult(new Dictionary<string, object> { { "id", UserId }, { "name", Environment.GetEnvironmentVariable("FB_USER_NAME") ?? UserId } });
				else if (path == "/me/friends")
					result = new FacebookResult(new Dictionary<string, object> { { "data", Friends() } });
				else if (path.EndsWith("/picture"))
				{
					result = new FacebookResult(new Dictionary<string, object>());
					result.Texture = new Texture2D(1, 1);
				}
				else
					result = FacebookResult.Failed("unsupported query " + query);
				callback(result);
			});
		}

		static List<object> Friends()
		{
			List<object> friends = new List<object>();
			string setting = Environment.GetEnvironmentVariable("FB_FRIENDS");
			if (string.IsNullOrEmpty(setting))
				return friends;
			foreach (string entry in setting.Split(','))
			{
				string[] parts = entry.Split(new[] { ':' }, 2);
				friends.Add(new Dictionary<string, object> { { "id", parts[0].Trim() }, { "name", parts.Length > 1 ? parts[1].Trim() : parts[0].Trim() } });
			}
			return friends;
		}

		public static class Mobile
		{
			/// <summary>No invitation is sent; the answer says so as cancelled.</summary>
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				ServiceCallbacks.Post(delegate
				{
					FacebookResult result = new FacebookResult(new Dictionary<string, object> { { "cancelled", true } });
					result.Cancelled = true;
					callback(result);
				});
			}
		}
	}
}
