using UnityEngine;

/// <summary>
/// Moves the object toward a target along a curve with a random sideways push, then runs a callback
/// and destroys itself.
/// </summary>
public class MoveTargertCure : MonoBehaviour
{
    Vector3 startPos;
    Vector3 endPos;
    Vector3 sideDir;
    float speed;
    bool isMove;
    float time;
    float timeLimit = 20;
    System.Action acn;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!isMove)
        {
            return;
        }
        transform.Translate(sideDir*Time.smoothDeltaTime*speed);
        // Ends once time reaches 2.3 or catches up with timeLimit, which shrinks from 20, so the
        // callback always fires.
        time += Time.smoothDeltaTime*1.8f;
        timeLimit -= Time.smoothDeltaTime*3;
        transform.position = Vector3.Slerp(transform.position, endPos, time / timeLimit);
        if (time>=2.3f ||  time>= timeLimit)
        {
            isMove = false;
            if (acn!=null)
            {
                acn();
            }
            Destroy(gameObject);
        }
    }

    public void Move(Vector3 start,Vector3 end,System.Action ac,int sign=0)
    {
        startPos = start;
        endPos = end;
        acn = ac;
        Vector3 normalDir = Vector3.Normalize(end - start);
        sideDir = Vector3.zero;
        // Produces a unit vector at right angles to the travel direction.
        Vector3.OrthoNormalize(ref normalDir, ref sideDir);
        // A non-zero sign fixes the side of the curve; zero picks a side at random.
        sideDir = sideDir * (sign!=0?sign:(Random.Range(0, 2) == 0 ? 1 : -1));
        speed = Random.Range(1f, 4f);
        transform.position = start;
        isMove = true;
    }
}
