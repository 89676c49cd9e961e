/*
 * When the player leaves this trigger, it finds and caches the owning TerrainBase, then passes it
 * to GameManager.InsTerrain with this trigger's side and the player's exit position.
 */
using UnityEngine;

public class TerrainInsTrigger : TriggerMoment {
    
    TerrainBase mTerrain;
    public TerrainBase.TerrainSide side;

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if(IsPlayer(other.gameObject))                //非玩家不触发
        {
            if(null == mTerrain)
            {
                mTerrain = this.GetParentObj<TerrainBase>();
            }
            GameManager.Instance.InsTerrain(mTerrain,side,other.transform.position);
        }
    }
}
