/*
 * Each frame sets the object's x scale to size times a zoom fixed in Start and moves its local x
 * to match; SetColor tints its material.
 */
using UnityEngine;

public class BarSize : MonoBehaviour
{
    public float size;
    float zoom;

    // Use this for initialization
    void Start()
    {
        zoom = 6.1f;
    }

    public void SetColor(Color c)
    {
        renderer.material.SetColor("_Color", c);
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 v = transform.localPosition;
        // For example, size 1 gives a scale of 6.1 and x = 5 * 6.1 - 4 = 26.5.
        v.x = 5 * size * zoom - 4;
        transform.localPosition = v;

        v = transform.localScale;
        v.x = size * zoom;
        transform.localScale = v;
    }
}
