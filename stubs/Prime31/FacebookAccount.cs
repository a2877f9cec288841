// Stand-in for Facebook itself, behind the Prime31 sign-in stand-in: the one account this device signs in with
// (its settings: id, first name, access token) and its friends; the back end stand-in checks tokens here,
// as the real back end asks the Graph API.
using System.Collections.Generic;

namespace Prime31
{
	public static class FacebookAccount
	{
		public static string Id = "100001234567890";
		public static string FirstName = "Alex";
		public static string AccessToken = "EAAGm0PX4ZCpsBAPokerMafiaAlex2014";
		public static readonly Dictionary<string, string> Friends = new Dictionary<string, string> {
			{ "100001000000001", "Vito" },
			{ "100001000000002", "Carmela" },
			{ "100001000000003", "Luca" },
			{ "100001000000004", "Sonny" },
			{ "100001000000009", "Marco" }
		};

		// whether the token is the one Facebook issued to that user
		public static bool VerifyToken(string uid, string token)
		{
			return uid == Id && token == AccessToken;
		}
	}
}
