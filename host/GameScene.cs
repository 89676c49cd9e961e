using UnityEngine;

namespace Host
{
    /// <summary>Scene 1, the game: what the scene file holds (the player rig, camera, Canvas).</summary>
    public static class GameScene
    {
        public static void Build()
        {
        }
    }
}
