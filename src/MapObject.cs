/*
 * Base trigger for map objects: the first player contact reports the object to the game manager
 * and, by default, destroys it.
 */
using UnityEngine;

public class MapObject : TriggerMoment
{
	public bool isStatic;
	public bool isRun_H;
	protected bool isEnter = false;
	public UnityEngine.Vector3[] GetPath()
	{
		if(!isRun_H)
		{
			return null;
		}
		// Returns child positions flattened to y = 0, so (3, 5, 7) becomes (3, 0, 7). Returns null
		// when isRun_H is off or there are no children.
		int count = this.transform.childCount;
		UnityEngine.Vector3[] path = null;
		if(count > 0)
		{
			path = new UnityEngine.Vector3[count];
			for (int i = 0; i < count; i++) {
				Transform child = this.transform.GetChild(i);
				Vector3 p = child.transform.position;
				path[i] = new Vector3(p.x,0,p.z);
			}
		}
		return path;
	}
	public bool isDestroyOnEnter = true;
	protected override void OnTriggerEnter (Collider other)
	{
		base.OnTriggerEnter (other);
		if (!isEnter && IsPlayer (other.gameObject))
        {
            isEnter = true;
			SingletonClass<GameManager>.Instance.EnterMapTrigger(this);
			if (isDestroyOnEnter)
            	Destroy (this.gameObject);
        } 

	}
}
