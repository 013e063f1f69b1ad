// Stand-in for the Facebook SDK (Facebook.Unity): the answers a call hands to its callback.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IAppInviteResult : IResult
	{
	}

	/// <summary>
	/// This stub's token holds only the user id, whereas the SDK's AccessToken also carries the
	/// token string, its expiry and its permissions.
	/// </summary>
	public class AccessToken
	{
		public string UserId { get; internal set; }
	}

	/// <summary>One answer type for every call: the dictionary and its JSON text.</summary>
	internal class FacebookResult : ILoginResult, IGraphResult, IAppInviteResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public Texture2D Texture { get; set; }

		public FacebookResult(Dictionary<string, object> answer)
		{
			ResultDictionary = answer;
			RawResult = JsonConvert.SerializeObject(answer);
		}

		public static FacebookResult Failed(string error)
		{
			FacebookResult result = new FacebookResult(new Dictionary<string, object> { { "error", error } });
			result.Error = error;
			return result;
		}
	}
}
