/*
 * On Awake, finds the objects named "__BGMusic" and "__MenuMusic" and sets the camTransform of
 * each one's NullFollowCamera to this object's transform.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class TellNullsToFollow : MonoBehaviour
{
	public TellNullsToFollow()
	{
	}
	
	public  virtual void Awake()
	{
		GameObject BGMusic = GameObject.Find("__BGMusic");
		GameObject MenuMusic = GameObject.Find("__MenuMusic");
		// camTransform is set by name at runtime, so renaming that member is not caught at compile
		// time.
		RuntimeServices.SetProperty(BGMusic.GetComponent(typeof(NullFollowCamera)), "camTransform", transform);
		RuntimeServices.SetProperty(MenuMusic.GetComponent(typeof(NullFollowCamera)), "camTransform", transform);
	}
	
	public virtual void Main()
	{
	}
}
