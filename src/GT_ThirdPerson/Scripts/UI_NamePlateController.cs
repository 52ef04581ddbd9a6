/*
 * Shows every child nameplate while the play waits for the snap, and hides them at the snap and
 * during play selection, reacting through the messenger coroutine overrides. Start hides them
 * first so none show before the first message arrives.
 */
using System.Collections;
using UnityEngine;

public class UI_NamePlateController : MessengerEnabledBehavior
{
    private void Start()
    {
        //This little bit is essential for initialization. Basically trying to turn all buttons off on start:
        SetActiveChildren(false);
    }

    protected override IEnumerator PreSnapStart()
    {
        SetActiveChildren(true);
        yield return null;
    }

    protected override IEnumerator Snapped(Football football)
    {
        SetActiveChildren(false);
        yield return null;
    }

    protected override IEnumerator PlaySelection()
    {
        SetActiveChildren(false);
        yield return null;
    }

    private void SetActiveChildren(bool isActive)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(isActive);
        }
    }

    public void RefreshMeters()
    {
        // Only active children are messaged, and each must have a RefreshMeter method because
        // SendMessage requires a receiver by default.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                transform.GetChild(i).gameObject.SendMessage("RefreshMeter");
            }
        }
    }
}
