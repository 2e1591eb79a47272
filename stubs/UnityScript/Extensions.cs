// Stand-in for the UnityScript runtime's Extensions (UnityScript.Lang): the `length` of a built-in array.
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(System.Array a)
		{
			return a.Length;
		}
	}
}
