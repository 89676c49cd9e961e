/*
 * Sets a draw order in Start. As UI, it gives the object its own Canvas with overrideSorting so
 * that sortingOrder takes effect; otherwise it sets sortingOrder on every Renderer found in its
 * children.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public int order;
    public bool isUI = true;
    // Use this for initialization
    void Start()
    {
        if (isUI)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            var render = GetComponentsInChildren<Renderer>();
            foreach (var item in render)
            {
                item.sortingOrder = order;
            }
        }
    }
}
