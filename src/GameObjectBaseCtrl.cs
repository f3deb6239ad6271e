/*
 * Base controller whose Awake calls the virtual OnInit; the other hooks do nothing, and IsActivate
 * answers false unless a subclass overrides it.
 */
using UnityEngine;

public class GameObjectBaseCtrl : MonoBehaviour , IGameObjectCtrl
{
    private void Awake()
    {
        OnInit();
    }

    public virtual void OnInit()
    {

    }

    public virtual void OnActivate(bool active)
    {
        
    }

    public virtual bool IsActivate()
    {
        return false;
    }

    public virtual void Destory()
    {
        GameObject.Destroy(this);
    }

}
