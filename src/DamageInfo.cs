using UnityEngine;

/// <summary>
/// What a Hit message carries. forcePoint is where the blow comes from, when it is set.
/// </summary>
public class DamageInfo
{
	public enum ATTACK_TYPE { SKILL }

	public int damage;
	public ATTACK_TYPE type;
	public bool pushesBack;
	public Vector2 killRagForce;
	public Vector3 forcePoint;

	public DamageInfo(int damage, ATTACK_TYPE type, bool pushesBack, Vector2 killRagForce)
	{
		this.damage = damage;
		this.type = type;
		this.pushesBack = pushesBack;
		this.killRagForce = killRagForce;
	}
}
