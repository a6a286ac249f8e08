/*
 * Holds ambient and fog colors plus fog near, far and density values; Start and Update are empty.
 */
using UnityEngine;

public class SceneConfig : MonoBehaviour
{
    public Color ambColor;
    public Color fogColor;
    public float near;
    public float far;
    public float density;

    void Start()
    {
    }

    void Update()
    {
    }
}
