/*
 * Controller that hides its GameObject when it wakes, shows or hides it on request, and reports
 * activeSelf.
 */
using UnityEngine;

public class GameObjectActiveCtrl : GameObjectBaseCtrl
{
    public override void OnInit()
    {
        gameObject.SetActive(false);
    }

    public override void OnActivate(bool active)
    {
        gameObject.SetActive(active);
    }

    public override bool IsActivate()
    {
        return gameObject.activeSelf;
    }

}
