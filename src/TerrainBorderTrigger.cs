/*
 * When the player enters this trigger, it finds and caches the owning TerrainBase once, then
 * reports the entry to GameManager.EnterTerrian.
 */
using UnityEngine;

public class TerrainBorderTrigger : TriggerMoment
{
    TerrainBase mTerrain;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (IsPlayer(other.gameObject))                //非玩家不触发
        {
            if (null == mTerrain)
            {
                mTerrain = this.GetParentObj<TerrainBase>();
            }
            GameManager.Instance.EnterTerrian(mTerrain);
        }
    }
}
