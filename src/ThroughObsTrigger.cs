/*
 * Bobs the object slightly up and down, and flags enemies inside the trigger by setting
 * EnemyBase.isTranslate, which is cleared again on exit.
 */
using UnityEngine;

public class ThroughObsTrigger : TriggerMoment
{
    private float t;
    private Vector3 offsetP = Vector3.zero;
    private float speed = 0.01f;

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime * speed;
        // t grows by 0.01 per second, and PingPong over 0.01 repeats every 0.02 of t, so y goes
        // from 0 to 0.01 and back every 2 seconds while x and z stay 0.
        offsetP.y = Mathf.PingPong(t, 0.01f);
    transform.localPosition = offsetP;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (IsEnemy(other.gameObject))
        {
            var enemy = other.gameObject.GetComponent<EnemyBase>();
            if (null != enemy)
            {
                enemy.isTranslate = true;
            }
        }
    }
    protected override void OnTriggerExit(Collider other)
    {
        if (IsEnemy(other.gameObject))
        {
            var enemy = other.gameObject.GetComponent<EnemyBase>();
            if (null != enemy)
            {
                enemy.isTranslate = false;
            }
        }
    }
}
