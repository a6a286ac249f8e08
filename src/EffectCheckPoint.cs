using UnityEngine;

public class EffectCheckPoint : EffectBase {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnTriggerEnter(Collider other)
    {
        if (!working)
            return;
        if (other.gameObject.layer == effectLayer)
        {
            // Saves this object as the checkpoint. Clearing working makes repeat contacts do
            // nothing.
            CheckPointManager.Instance().SetCheckPoint(effectGameObject);
            working = false;
        }
    }
}
