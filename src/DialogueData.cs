/*
 * GetPlaySpeed returns 3 for English and 1.5 for any other language. GetIndexEndDialog picks one
 * EndDialogs id at random; integer Random.Range excludes count.
 */
using UnityEngine;

public class DialogueData : MonoBehaviour
{
    public static int[] EndDialogs = new int[5]{ 633, 634, 635, 636, 637 };
    public static float GetPlaySpeed(LanguageType lt)
    {
        switch (lt)
        {
            case LanguageType.english:
                return 3f;
        }
        return 1.5f;
    }
    public static int GetIndexEndDialog()
    {
        int count = EndDialogs.Length;
        int i = Random.Range(0, count);
        return EndDialogs[i];
    }

}
