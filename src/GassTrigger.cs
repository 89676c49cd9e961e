/*
 * Trigger that sets isEnter the first time a collider passing IsPlayer enters it, so later entries
 * change nothing.
 */
using UnityEngine;

public class GassTrigger : TriggerMoment
{
    public Transform parent;

    public string pathResource;
    public string resourceName;
    private bool isEnter;

    protected override void OnTriggerEnter(Collider other)
    {
        if (!isEnter && IsPlayer(other.gameObject))
        {
            isEnter = true;
        }
    }

}
