/*
 * Implements a guide hint that is shown only while the step passed to CheckStep matches one of its
 * guideStep entries. Its static hooks are assigned from outside: Awake reports the item through
 * Add, and CheckStep sorts it into showing, waiting for a later step, or ended, calling Show, Wait
 * or Hidden. Show calls GetConfig before reading the text and voice that SetInfo stores, sizes the
 * tip background one deferred call later, and may pause the game. Wait and Hidden resume a pause
 * this item started. Update polls CheckEffect and, with autoClickNext, raises OnTimeOut.
 */
using UnityEngine;

public class UIGuideItem : MonoBehaviour
{
    /// <summary>
    /// Add and Click are called without null checks, so they must be assigned before Awake and
    /// before any click.
    /// </summary>
    static public System.Action<UIGuideItem> Add;
    static public System.Action<UIGuideItem> AddShowing;
    static public System.Action<UIGuideItem> RemoveShowing;
    static public System.Action<UIGuideItem> AddWaiting;
    static public System.Action<UIGuideItem> Click;
    static public System.Action<UIGuideItem> CheckEffect;
    static public System.Action<bool> PauseGame;
    static public System.Action<uint, UIGuideItem> GetConfig;
    static public System.Action<string> PlayVoice;
    static public System.Action<string> ShowTips;
    static public System.Action<UIGuideItem> OnTimeOut;
    /// <summary>
    /// CheckStep scans these in order, and the first entry equal to or greater than the step
    /// decides the state.
    /// </summary>
    public int[] guideStep;
    public bool autoClickNext = true;
    public string effectName;
    public bool pauseGame;

    public UIPanel panel;
    public object effect;
    public UILabel tipsLabel;
    string CurrStr;
    string CurrVoice;

    bool _enable = true;

    /// <summary>
    /// Seconds that Update counts before raising OnTimeOut.
    /// </summary>
    float timeOutDelay = 10f;

    /// <summary>
    /// Last step passed to CheckStep, replayed when isEnable is set.
    /// </summary>
    uint oldstep;

    public uint step
    {
        get
        {
            // With no entries, or an index past the end, the step reads as 0.
            if (_stepIndex < guideStep.Length)
            {
                return (uint)guideStep[_stepIndex];
            }
            return 0;
        }
    }
    
    public bool isEnable
    {
        // Re-evaluates against the last step; false hides the item and marks it ended.
        set{
            _enable = value;
            CheckStep(oldstep);
        }
    }

    int _stepIndex;

    bool _loadedEffect;
    bool isPauseByMe;

    public bool loadedEffect
    {
        get { return _loadedEffect; }
        set { _loadedEffect = value; }
    }

    UISprite bgSprite;

    bool _isWaiting;
    bool _isShowing;
    bool _isEnd;
    bool _checkEffect;
    int _checkDelay;

    void Awake()
    {
        if (tipsLabel != null)
        {
            bgSprite = tipsLabel.transform.parent.GetComponent<UISprite>();
        }

        Transform box = transform.FindChild("click/col");
        if (box != null)
        {
			// Clicks on the "click/col" child show a fixed message through ShowTips.
			box.gameObject.AddComponent<UIEventListener>().onClick = delegate(GameObject go)
			{
				if (ShowTips != null)
				{
					ShowTips("请按指引进行对应的操作");
				}
			};
		}
        _stepIndex = 0;
        // An item without steps is never reported through Add and deactivates itself.
        if (guideStep.Length > 0)
        {
            Add(this);
        }
        else
        {
            NGUITools.SetActiveSelf(this.gameObject, false);
        }
    }

    public void CheckStep(uint currStep)
    {
        // step still reflects the old _stepIndex here, so re-checking the step already indexed
        // keeps the timeout count running.
        if (step != currStep)
        {
            timeWaiting = 0;
        }
        oldstep = currStep;
        if (_enable)
        {
            int i;
            // Example with guideStep [3, 5, 8]: step 5 shows at index 1, step 4 waits at index 1,
            // and step 9 finishes the loop with no match and ends.
            for (i = 0; i < guideStep.Length; i++)
            {
                if (guideStep[i] == currStep)
                {
                    _stepIndex = i;
                    _isShowing = true;
                    _isWaiting = false;
                    _isEnd = false;
                    // Restarting the count means the first CheckEffect call comes 10 frames after
                    // showing.
                    _checkDelay = 0;
                    _checkEffect = true;
                    Show();
                    break;
                }
                else if (guideStep[i] > currStep)
                {
                    _stepIndex = i;
                    _isShowing = false;
                    _isWaiting = true;
                    _isEnd = false;
                    _checkEffect = false;
                    Wait();
                    break;
                }
            }
            // Reached only when every entry is smaller than currStep.
            if (i >= guideStep.Length)
            {
                _stepIndex = 0;
                _isShowing = false;
                _isWaiting = false;
                _isEnd = true;
                _checkEffect = false;
                Hidden();
            }
        }
        else
        {
            _isShowing = false;
            _isWaiting = false;
            _isEnd = true;
            _checkEffect = false;
            Hidden();
        }
    }

    void Show()
    {
        // Any exception, including an unassigned hook, stops Show partway and is logged.
        try
        {
            NGUITools.SetActiveSelf(this.gameObject, true);
            AddShowing(this);
            if (tipsLabel != null)
            {
                // The background is looked up again in case Awake ran before the label's parent
                // had its sprite.
                if(bgSprite == null)
                {
                    bgSprite = tipsLabel.transform.parent.GetComponent<UISprite>();
                }
                if (bgSprite == null)
                {
                    Logger.Log("引导步骤" + step + "找不到背景图片");
                }
                if (GetConfig != null)
                {
                    GetConfig(step, this);
                }
                if (!string.IsNullOrEmpty(CurrStr))
                {
                    // The background object is toggled when there is one, otherwise the label
                    // itself.
                    NGUITools.SetActiveSelf(bgSprite != null ? bgSprite.gameObject : tipsLabel.gameObject, true);
                    tipsLabel.text = CurrStr;
                    if (bgSprite != null)
                    {
                        //DelayUpdate.CallLater is aysn call, 
                        //the text need to refresh and the drawingDimensions.width returm actual width
                        Singleton<DelayUpdate>.Instance.CallLater((x) =>
                        {
							// Top or bottom pivots use the label width plus 70, so 200 gives 270.
							// Other pivots use the drawn right edge: with a drawn edge of 150, the
							// width becomes 220. A label turned 180 degrees about y is then placed
							// at 208, and any other label at 56.
							if (tipsLabel.pivot == UIWidget.Pivot.Bottom || tipsLabel.pivot == UIWidget.Pivot.Top)
							{
								bgSprite.width = tipsLabel.width + 70;
							}
							else
							{
								bgSprite.width = Mathf.RoundToInt(tipsLabel.drawingDimensions.z + 70f);
								int angle = Mathf.RoundToInt(tipsLabel.transform.localEulerAngles.y);
								if (angle == 180 || angle == -180)
								{
									tipsLabel.transform.localPosition = new Vector3(tipsLabel.drawingDimensions.z + 58f, 0f, 0f);
								}
								else
								{
									tipsLabel.transform.localPosition = new Vector3(56f, 0f, 0f);
								}
							}
                        });
                    }
                }
                else
                {
                    NGUITools.SetActiveSelf(bgSprite != null ? bgSprite.gameObject : tipsLabel.gameObject, false);
                }
            }

            if (!string.IsNullOrEmpty(CurrVoice))
            {
                PlayVoice(CurrVoice);
            }
            // isPauseByMe keeps a second Show from scheduling another pause while this item
            // already holds one.
            if (pauseGame && !isPauseByMe)
            {
                Singleton<DelayUpdate>.Instance.CallLater((x) =>
                {
                    //luacall 需要一定时间去控制内部状态，不能一次性做完
                    Singleton<DelayUpdate>.Instance.CallLater((y) =>
                    {
                        // isPauseByMe ensures only the hint that paused the game unpauses it in
                        // Hidden or Wait; note it is passed false to pause and true to resume. A hint
                        // hidden or waiting before now does not pause, as nothing would resume.
                        if (!_isShowing)
                        {
                            return;
                        }
                        isPauseByMe = true;
                        PauseGame(false);
                    });
                });
            }
        }
        catch (System.Exception e)
        {
            Logger.LogError("引导步骤" + step + "显示出错：", e);
        }
    }

    void Hidden()
    {
        // Deactivates the item, reports it through RemoveShowing and resumes the game if this item
        // paused it.
        try
        {
            NGUITools.SetActiveSelf(this.gameObject, false);
            RemoveShowing(this);
            if (isPauseByMe)
            {
                isPauseByMe = false;
                PauseGame(true);
            }
        }
        catch (System.Exception e)
        {
            Logger.LogError("引导步骤" + step + "隐藏出错：", e);
        }
    }

    void Wait()
    {
        // Same as Hidden, except the item is reported through AddWaiting.
        try
        {
            NGUITools.SetActiveSelf(this.gameObject, false);
            AddWaiting(this);
            if (isPauseByMe)
            {
                isPauseByMe = false;
                PauseGame(true);
            }
        }
        catch (System.Exception e)
        {
            Logger.LogError("引导步骤" + step + "等待出错：", e);
        }
    }

    void OnClick()
    {
        Click(this);
    }

    public void SetInfo(string desc, string voice)
    {
        CurrStr = desc;
        CurrVoice = voice;
    }

    void Update()
    {
        // Asks for the effect every 10 frames while showing, until it is loaded.
        if (_checkEffect && !loadedEffect)
        {
            _checkDelay++;
            if (_checkDelay >= 10)
            {
                _checkDelay = 0;
                if (CheckEffect != null)
                {
                    CheckEffect(this);
                }
            }
        }
        if (autoClickNext)
        {
            timeWaiting += Time.deltaTime;
            if(timeWaiting >= timeOutDelay)
            {
                timeWaiting = 0f;
                if(OnTimeOut != null)
                {
                    OnTimeOut(this);
                }
            }
        }
    }

    float timeWaiting = 0;

    TweenPosition tp;
    public void Move()
    {
        // The tween is added on the first call and reused afterwards.
        if (tp == null)
        {
            tp = gameObject.AddComponent<TweenPosition>();
            tp.duration = 0.4f;
        }
        // Keeps the current local position as the target, moves the object to the world origin,
        // then tweens back over 0.4 seconds.
        Vector3 newpos = transform.localPosition;
        transform.position = Vector3.zero;
        tp.from = transform.localPosition;
        tp.to = newpos;
        tp.ResetToBeginning();
        tp.PlayForward();
    }


    /// <summary>
    /// Logs the current step and state from the inspector's context menu.
    /// </summary>
    [ContextMenu("Debug")]
    void DebugOut()
    {
        Debug.LogError(step + (_isShowing ? " 显示中" : _isWaiting ? " 等待中" : "结束"));
    }
}
