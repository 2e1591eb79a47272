/*
 * Pitches this object about its local x axis from the PitchMouse input axis. currentAngle tracks
 * the total pitch applied and limits it to roughly -80 to 0.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class GUITurretAimGunBarrel : MonoBehaviour
{
	private float pSpeed = 40;
	private float currentAngle = 0f;

	public void Update()
	{
		if (Input.GetAxis("PitchMouse") > 0)
		{
			PitchMe("down");
		}
		else
		{
			if (Input.GetAxis("PitchMouse") < 0)
			{
				PitchMe("up");
			}
		}
	}

	/// <summary>
	/// Takes "up" or "down". At the default speed of 40 and a frame time of 0.02 seconds, each call
	/// turns the object by 0.4 degrees.
	/// </summary>
	public void PitchMe(object pitchDir)
	{
		var direction = pitchDir;
		var pitch = 0.0f;

		if (RuntimeServices.EqualityOperator(direction, "up"))
		{
			pitch = pSpeed * Time.deltaTime;
            pitch /= 2f;
            // Up moves only while the new total stays below zero, so the angle never passes 0.
            if (currentAngle < 0 && (currentAngle + pitch) < 0)
            {
                currentAngle += pitch;
                transform.Rotate(Vector3.right * pitch);
            }
        }
		else
        {
            if (RuntimeServices.EqualityOperator(direction, "down"))
            {
                pitch = pSpeed * (1.0f * -1f) * Time.deltaTime;
                pitch /= 2f;
                // The limit is checked before the step is added, so the last step can end slightly
                // below -80.
                if (currentAngle > -80)
                {
                    currentAngle += pitch;
                    transform.Rotate(Vector3.right * pitch);
                }
            }
        }
	}

	public void Main()
	{
	}
}
