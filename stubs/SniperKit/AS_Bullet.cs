// Stand-in for the sniper kit's AS_Bullet: a fired bullet. It finds what its path hits (passing through the
// CharacterControllers that humans move with, to the hit boxes inside), flies there at its speed in game time and
// hands its damage to the hit box it reaches. The action preset is told of the shot; a shot the action camera films
// (AS_ActionCamera.Films) is followed from FirstDetected to TargetHited.
using UnityEngine;

public class AS_Bullet : MonoBehaviour
{
	const float Speed = 800f;
	const float Range = 2000f;

	AS_ActionPreset preset;
	AS_BulletHiter target;
	Vector3 point;
	float distanceLeft;
	int damage;
	bool filmed;

	internal void Launch(Vector3 origin, Vector3 direction, int damage)
	{
		this.damage = damage;
		transform.position = origin;
		transform.rotation = Quaternion.LookRotation(direction);
		RaycastHit hit;
		Vector3 from = origin;
		bool hitSomething;
		while ((hitSomething = Physics.Raycast(from, direction, out hit)) && hit.collider is CharacterController)
			from = hit.point + direction * 0.01f;
		point = hitSomething ? hit.point : origin + direction * Range;
		target = hitSomething ? hit.collider.GetComponent<AS_BulletHiter>() : null;
		distanceLeft = Vector3.Distance(origin, point);

		preset = (AS_ActionPreset)FindObjectOfType(typeof(AS_ActionPreset));
		if (!preset)
			return;
		preset.Shoot(gameObject);
		filmed = target && preset.ActionCam && preset.ActionCam.Films(target, damage);
		if (filmed)
			preset.FirstDetected(this, target, point);
	}

	void Update()
	{
		float step = Speed * Time.deltaTime;
		distanceLeft -= step;
		if (distanceLeft > 0f)
		{
			transform.position += transform.forward * step;
			return;
		}
		transform.position = point;
		if (filmed && preset)
			preset.TargetHited(this, target, point);
		if (target)
			target.OnBulletHit(damage);
		Destroy(gameObject);
	}
}
