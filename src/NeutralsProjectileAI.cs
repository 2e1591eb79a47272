/*
 * Handles a projectile that explodes on contact. It spawns an effect, pushes any struck rigidbody,
 * sends that object ApplyDamage with a list holding the firing turret and the damage, and destroys
 * itself on the next physics step. TurretInfo records which turret goes into that list, and Main
 * starts Wait, which removes the projectile lifeSpan seconds later.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class NeutralsProjectileAI : MonoBehaviour
{
	public Transform explosionEnemyPrefab;
	public Transform explosionLandSeaPrefab;
	public float radius;
	public int power;
	public int damage;
	private UnityScript.Lang.Array infoPack;
	public Transform turret;
	private bool destroyMe;
	public float lifeSpan;

	public NeutralsProjectileAI()
	{
		radius = 40f;
		power = 500000;
		damage = 50;
		infoPack = new UnityScript.Lang.Array();
		destroyMe = false;
		lifeSpan = 5f;
	}

	public void FixedUpdate()
	{
		if (destroyMe)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	public void OnCollisionEnter(Collision collision)
	{
		Quaternion rotation = default(Quaternion);
		Vector3 position = default(Vector3);
		ContactPoint contact = collision.contacts[0];
		rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
		position = contact.point;
		Vector3 direction = transform.TransformDirection(Vector3.forward);
		if (explosionEnemyPrefab)
		{
			UnityEngine.Object.Instantiate(explosionEnemyPrefab, position, rotation);
		}
		if (collision.rigidbody)
		{
			// Receivers read the list by position, turret first and then damage. Because infoPack
			// is a field, each further collision before removal appends another pair.
			infoPack.Add(turret);
			infoPack.Add(damage);
			// Power is applied twice: first a push along the projectile's forward axis at the
			// contact point, then a radial burst over radius with an upwards modifier of 3.
			collision.rigidbody.AddForceAtPosition(power * direction, contact.point);
			collision.rigidbody.AddExplosionForce(power, contact.point, radius, 3.0f);
			// DontRequireReceiver lets objects without an ApplyDamage handler be hit without
			// error.
			UnityScript.Lang.UnityRuntimeServices.Invoke(collision.gameObject, "SendMessage", new object[] { "ApplyDamage", infoPack, SendMessageOptions.DontRequireReceiver }, typeof(MonoBehaviour));
		}
		destroyMe = true;
	}

	public void LoadInBonus(object which)
	{
	}

	public void TurretInfo(Transform t)
	{
		turret = t;
	}

	public IEnumerator Wait()
	{
		yield return new WaitForSeconds(lifeSpan);
		UnityEngine.Object.Destroy(gameObject);
	}

	public void Main()
	{
		StartCoroutine("Wait");
	}
}
