/*
 * Sets the render queue of the renderer's shared material, and so of every object using it, to
 * renderQueue each frame; with runOnlyOnce, it disables itself after the first pass in play mode.
 */
using UnityEngine;

/// <summary>
/// UIBackGround RenderQueue needed by Widget
/// </summary>
public class SZUIRenderQueueToWidget : MonoBehaviour
{
    public bool runOnlyOnce = false;
    public int renderQueue = 4000;

    void Start()
    {
        Update();
    }

    void Update()
    {
        if (this.renderer != null && this.renderer.sharedMaterial != null)
            this.renderer.sharedMaterial.renderQueue = renderQueue;
        if (runOnlyOnce && Application.isPlaying)
            this.enabled = false;
    }
}
