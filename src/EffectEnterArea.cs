/*
 * Trigger that passes the player a slot code on every entry, regardless of working.
 */
using UnityEngine;
using LitJson;

public class EffectEnterArea : EffectBase {
    int currSlotValue;

    public EffectEnterArea()
    {
        currSlotValue = 0;
    }
    public void SetSlotValue(bool first, bool second, bool third)
    {
        // Packs three flags into 0–7 with first worth 4: (true, false, true) gives 4 + 0 + 1 = 5.
        currSlotValue = (first ? 1 : 0) * 4 + (second ? 1 : 0) * 2 + (third ? 1 : 0);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == effectLayer)
        {
            PlayerController.Instance().SetSlot(currSlotValue);
        }
    }
}
