// Stand-in for the UnityScript runtime's UnityRuntimeServices (UnityScript.Lang): a late-bound call made from a script.
using System;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// scriptBaseType is MonoBehaviour at every call site; src calls no coroutine this way, so it is not used.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			return RuntimeServices.Invoke(target, name, args);
		}
	}
}
