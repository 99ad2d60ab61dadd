// Stand-in for the engine: SystemLanguage (the engine's numbering).
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Spanish = 34
	}
}
