// Stand-in for the engine: WWW, only its URL escaping (UTF-8, space as '+').
using System.Net;

namespace UnityEngine
{
	public class WWW
	{
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
