/*
 * Before each cull of the attached camera, publishes Camera.main's camera-to-world matrix as the
 * global shader matrix _Camera2World.
 */
using UnityEngine;

/// <summary>
/// 当执行PreRender时需要使用相应的camera的Matrix，而Unity的GetMatrix返回的是上一帧的结果造成抖动，
/// 因此特别注册PreCull事件，以达到先执行PreRender的目的，其中Camera2World矩阵可以在Shader中计算Reflect UV
/// </summary>
public class CameraMatrix : MonoBehaviour
{
	public CameraMatrix()
	{
	}

	void OnPreCull()
	{
		Shader.SetGlobalMatrix("_Camera2World", Camera.main.cameraToWorldMatrix);
	}
}
