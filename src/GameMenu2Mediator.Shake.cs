using DG.Tweening;
using UnityEngine;

public partial class GameMenu2Mediator
{
    /// <summary>
    /// One punch of the score label when the house is near.
    /// </summary>
    void ToShakeScore()
    {
        score.transform.DOPunchScale(new Vector3(0.4f, 0.4f, 0f), 0.6f);
    }
}
