/*
 * Keeps track of UI windows shown under the "UIMain" root. PopUpWindow wraps each window
 * GameObject in a cached DisplayObject, adds it to a shared pop-up layer and records it in the
 * showing list, and CloseWindow reverses this and can bring back the last hidden window.
 * HiddenWindow pushes a window on a stack before closing it, and ShowWindow pops it again, so
 * hiding and showing work as a back history. Several sets mark windows that the group operations
 * skip or treat specially. Multi-touch on the UI camera is turned off when a window pops up or a
 * panel is created, and back on once the showing list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Engine;

public class PopUpManager : Singleton<PopUpManager>
{

    /// <summary>
    /// Container that every popped window is added to; its colliderZ and ParentIndex are set once
    /// in the constructor.
    /// </summary>
    private DisplayObjectContainer popUpLayer;
	
    /// <summary>
    /// DisplayObjects currently popped up; IsPopUp tests membership, and the value is only ever set
    /// to true.
    /// </summary>
    private Dictionary<DisplayObject, bool> windows;

    public PopUpManager()
    {
        popUpLayer = new DisplayObjectContainer();
        popUpLayer.colliderZ = -10;
        popUpLayer.ParentIndex = 30;
        windows = new Dictionary<DisplayObject, bool>();
    }

    /// <summary>
    /// The "UIMain" object, looked up lazily; it receives the PopUpWindow, CloseWindow and
    /// ShowMainForMessage messages and is the parent of created panels.
    /// </summary>
    private GameObject root;

    private UICamera camera;

    /// <summary>
    /// 弹出队列
    /// </summary>
    private Stack<GameObject> stack = new Stack<GameObject>();

    /// <summary>
    /// 当前显示的界面
    /// </summary>
    private List<GameObject> showing = new List<GameObject>();

    private List<int> depthList = new List<int>();

    /// <summary>
    /// Windows that CloseAll and CloseShowingPanelOrTip skip; filled by PopUpWindow when dontClose
    /// is set.
    /// </summary>
    private HashSet<GameObject> notCloseList = new HashSet<GameObject>();

    /// <summary>
    /// Windows that HiddenAllWindows leaves in place; filled by AddDontHidden.
    /// </summary>
    private HashSet<GameObject> notHiddenList = new HashSet<GameObject>();

    /// <summary>
    /// Windows whose pop-up does not send the "PopUpWindow" message to the root; filled by
    /// AddDontHiddenEffect.
    /// </summary>
    private HashSet<GameObject> notHiddenEffectList = new HashSet<GameObject>();

    /// <summary>
    /// Windows that still count as "only the main view showing" in IsOnlyUIMainShowing.
    /// </summary>
    private HashSet<GameObject> onlyMainShowing = new HashSet<GameObject>();

    /// <summary>
    /// Static cache from window object to its DisplayObject; CloseWindow leaves entries in place,
    /// so a reopened window reuses its wrapper.
    /// </summary>
    private static Dictionary<GameObject, DisplayObject> displayObjects = new Dictionary<GameObject, DisplayObject>();

    protected void InitRoot()
    {
        // GameObject.Find returns null when no active object has this name, and callers check for
        // that.
        root = GameObject.Find("UIMain");
    }

    /// <summary>
    /// Returns null when "UIMain" is missing, and the instantiated panel object is destroyed in that
    /// case.
    /// </summary>
    public T CreatePanel<T>(Object panelAsset, string panelName) where T : UnityEngine.Component
    {
        GameObject panel = Object.Instantiate(panelAsset) as GameObject;
        panel.name = panelName;
        // Looks the root up again on every call rather than reusing the cached one.
        InitRoot();
        if (root == null)
        {
            Logger.LogWarn("can not find root");
            Object.Destroy(panel);
            return null;
        }
        Engine.GameTools.SetParent(root.transform, panel);
        SetMultiTouch(false);
        return panel.AddComponent<T>();
    }

	/// <summary>
	/// With showOnly, every other tracked window is hidden through HiddenWindow, which pushes it on
	/// the stack so that a later CloseWindow with back can restore it. Only objects carrying an
	/// IPanel component enter the showing list; other objects still get a DisplayObject and are
	/// shown, but they are not tracked there. dontClose takes effect only when the window is newly
	/// added to showing.
	/// </summary>
	public void PopUpWindow(GameObject prefabUI, bool showOnly = false, bool dontClose = false)
	{
        if (showOnly)
        {
            // Iterates a copy because HiddenWindow removes entries from showing through
            // CloseWindow.
            List<GameObject> showing_copy = new List<GameObject>(showing);
            for (int i = 0; i < showing_copy.Count; i++)
            {
                if (prefabUI != showing_copy[i])
                    HiddenWindow(showing_copy[i]);
            }

        }
        if (prefabUI.GetComponent(typeof(IPanel)) != null && !showing.Contains(prefabUI))
        {
            showing.Add(prefabUI);
            if (dontClose)
            {
                if (!notCloseList.Contains(prefabUI))
                    notCloseList.Add(prefabUI);
            }
        }
		DisplayObject displayObject = GetDisplayObject(prefabUI);
       

        if (displayObject == null)
		{
            displayObject = new DisplayObject(prefabUI);
            // Caches the new wrapper so that later calls find it through GetDisplayObject.
            displayObjects[prefabUI] = displayObject;
        }
        if (displayObject != null)
		{
            displayObject.Visiable = true;
            windows[displayObject] = true;
            // Keeps the object AddChild returns, so the depth sent below is read from it.
            displayObject = popUpLayer.AddChild(displayObject);
            if (root == null)
            {
                InitRoot();
            }
            if (root != null && !notHiddenEffectList.Contains(prefabUI))
            {
                root.SendMessage("PopUpWindow", displayObject.MinDepth, SendMessageOptions.DontRequireReceiver);
            }
        }
        SetMultiTouch(false);
    }
	
	/// <summary>
	/// 关闭窗口
	/// </summary>
	/// <param name="prefabUI">Prefab user interface.</param>
	/// <param name="back">是否退回上一个窗口</param>
    public bool CloseWindow(GameObject prefabUI, bool back = true)
    {
        // Returns true only when back is set, the stack is empty, the root is known and no tracked
        // window remains, after the root has been asked to show the main view; every other path
        // returns false.
        DisplayObject displayObject = GetDisplayObject(prefabUI);
        if (displayObject != null) 
        {
			displayObject.Visiable = false;
			windows.Remove(displayObject);
            popUpLayer.RemoveChild(displayObject, false);
            if (root == null)
            {
                InitRoot();
            }
            if (root != null)
            {
                // Reports the highest panel depth still in the layer after the removal.
                root.SendMessage("CloseWindow", popUpLayer.GetMaxPanelDepth(), SendMessageOptions.DontRequireReceiver);
            }
        }
        if (showing.Contains(prefabUI))
            showing.Remove(prefabUI);
        if (showing.Count == 0)
        {
            SetMultiTouch(true);
        }

        if (back)
        {
            if (stack.Count > 0)
            {
                // Restores the most recently hidden window unless it is the one being closed.
                // Example: popping B with showOnly hides A; closing B then pops A from the stack
                // and shows it again.
                if (!prefabUI.Equals(stack.Peek()))
                    this.ShowWindow();
            }
            else if (root != null)
            {
                if (showing.Count == 0)
                {
                    root.SendMessage("ShowMainForMessage", SendMessageOptions.DontRequireReceiver);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The UICamera is fetched once from GameTools.uiCamera and cached; while none exists the call
    /// does nothing.
    /// </summary>
    private void SetMultiTouch(bool allow)
    {
        if (camera == null && Engine.GameTools.uiCamera != null)
        {
            camera = Engine.GameTools.uiCamera.GetComponent<UICamera>();
        }
        if (camera != null)
        {
            camera.allowMultiTouch = allow;
        }
    }

    public void ShowWindow()
    {
        // Throws InvalidOperationException on an empty stack, so callers check Count first, as
        // CloseWindow does.
        GameObject panel = stack.Pop();
        // A "UIPanelRoot" entry directly below is popped and shown first, so it sits under the
        // restored window.
        if (stack.Count > 0 && "UIPanelRoot".Equals(stack.Peek().name))
        {
            PopUpWindow(stack.Pop());
        }
        // Panels with an IPanel component reopen through their own Show; other objects go straight
        // to PopUpWindow.
        IPanel p = panel.GetComponent(typeof(IPanel)) as IPanel;
        if (p != null)
            p.Show();
        else
            PopUpWindow(panel);
    }

    public void AddDontHiddenEffect(GameObject prefabUI)
    {
        if (!notHiddenEffectList.Contains(prefabUI))
        {
            notHiddenEffectList.Add(prefabUI);
        }
    }

    public void HiddenWindow(GameObject prefabUI)
    {
        // Pushing first makes this window the next one ShowWindow restores; back is false so the
        // close restores nothing itself.
        stack.Push(prefabUI);
        CloseWindow(prefabUI, false);
    }
	
	/// <summary>
	/// Walks up from child to the ancestor that sits directly under the root and refreshes that
	/// ancestor's DisplayObject depths; the walk stops there even without a DisplayObject, and
	/// nothing happens when no ancestor is under the root.
	/// </summary>
	public void UpdateDepths(GameObject child)
	{
        Transform transform = child.transform;
        while (transform != null)
        {
            Transform parent = transform.parent;
            if (
            parent != null && 
            parent.gameObject == root)
            {
                DisplayObject displayObject = GetDisplayObject(transform.gameObject);

                if (displayObject != null)
                {
                    displayObject.UpdateDepths();
                }
                break;
            }
            transform = parent;
        }
    }

    public void CloseAll()
    {
        // Each close uses back, so a window restored from the stack during the loop is not in this
        // copy and stays shown.
        List<GameObject> showing_copy = new List<GameObject>(showing);
        for (int i = 0; i < showing_copy.Count; i++)
        {
            if (showing_copy[i] != null)
            {
                if (notCloseList.Contains(showing_copy[i]))
                    continue;
                CloseWindow(showing_copy[i]);
            }
        }
    }

    /// <summary>
    /// 判断窗口是否显示
    /// </summary>
    /// <param name="prefabUI"></param>
    /// <returns></returns>
    public bool IsPopUp(GameObject prefabUI)
    {
        // True only when the window has a cached DisplayObject that is still in windows.
        DisplayObject displayObject = GetDisplayObject(prefabUI);
        if (displayObject != null)
            return windows.ContainsKey(displayObject);
        return false;
    }

    public DisplayObject GetDisplayObject(GameObject prefabUI)
    {
        DisplayObject displayObject = null;
        displayObjects.TryGetValue(prefabUI, out displayObject);
        return displayObject;
    }

    /// <summary>
    /// 检测目标界面是否已打开
    /// </summary>
    /// <param name="panelname">Panelname.</param>
    public bool CheckIsShowing(string panelname)
    {
        // Matches by substring, so "Bag" matches both "BagPanel" and "MyBagTip".
        List<GameObject> showing_copy = new List<GameObject>(showing);
        for (int i = 0; i < showing_copy.Count; i++)
        {
            if (showing_copy[i] != null && showing_copy[i].name.Contains(panelname))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 关闭处于显示状态的特定界面
    /// </summary>
    /// <param name="panelname">Panelname.</param>
    public void CloseCertainWindow(string panelname)
    {
        List<GameObject> showing_copy = new List<GameObject>(showing);
        for (int i = 0; i < showing_copy.Count; i++)
        {
            if (showing_copy[i] != null && showing_copy[i].name.Contains(panelname))
            {
                // Only the first matching window is closed, with back enabled.
                CloseWindow(showing_copy[i]);
                break;
            }
        }
    }

    /// <summary>
    /// 关闭所有处于显示状态的Panel和Tips界面
    /// </summary>
    public void CloseShowingPanelOrTip()
    {
        List<GameObject> showing_copy = new List<GameObject>(showing);
        for (int i = 0; i < showing_copy.Count; i++)
        {
            if (showing_copy[i] != null)
            {
                // Example: "ShopPanel" and "ItemTips" match, while "PanelShop" does not.
                if (showing_copy[i].name.EndsWith("Panel") || showing_copy[i].name.Contains("Tip"))
                {
                    if (notCloseList.Contains(showing_copy[i]))
                        continue;
                    CloseWindow(showing_copy[i]);
                }
            }
        }
    }

    /// <summary>
    /// 检测是否只有UIMain界面显示着
    /// </summary>
    /// <returns></returns>
    public bool IsOnlyUIMainShowing()
    {
        // An empty list counts as only the main view showing.
        if (showing.Count == 0)
        {
            return true;
        }

        for (int i = 0; i < showing.Count; i++)
        {
            // Null entries are ignored; any other entry outside onlyMainShowing makes the answer
            // false.
            if (showing[i] != null)
            {
                if (!onlyMainShowing.Contains(showing[i]))
                    return false;
            }
        }
        return true;
    }
    public void PrintShowing()
    {
        if (showing.Count > 0)
        {
            string tempstring = string.Empty;
            for (int i = 0; i < showing.Count; i++)
            {
                tempstring += showing[i].gameObject.name + "  ";
            }
            Logger.Log("当前需要检测是否只显示着主界面，当前显示着的界面有：" + tempstring);
        }
    }

    /// <summary>
    /// 添加不可多次打开的界面
    /// </summary>
    /// <param name="prefabUI"></param>
    public void AddDontHidden(GameObject prefabUI)
    {
        if (!notHiddenList.Contains(prefabUI))
        {
            notHiddenList.Add(prefabUI);
        }
    }

    /// <summary>
    /// 隐藏当前打开的所有可关闭界面
    /// </summary>
    public void HiddenAllWindows()
    {
        for (int i = 0; i < showing.Count; i++)
        {
            if (notHiddenList.Contains(showing[i]))
                continue;
            // Moves windows to z 1000 instead of deactivating them, so showing, windows and the
            // stack stay unchanged.
            Vector3 pos = showing[i].transform.localPosition;
            pos.z = 1000f;
            showing[i].transform.localPosition = pos;
        }
    }

    /// <summary>
    /// 重新显示当前处于显示的可关闭界面
    /// </summary>
    public void ReshowAllWindows()
    {
        for (int i = 0; i < showing.Count; i++)
        {
            // Sets z to 0 on every showing window, including those HiddenAllWindows skipped, so
            // any other z they had is replaced.
            Vector3 pos = showing[i].transform.localPosition;
            pos.z = 0;
            showing[i].transform.localPosition = pos;
        }
    }


    public void AddToOnlyMainShowing(GameObject go)
    {
        if (go == null)
            return;
        if (!onlyMainShowing.Contains(go))
            onlyMainShowing.Add(go);
    }
}
