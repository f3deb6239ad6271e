/*
 * Drives a persistent loading screen. It fills a progress sprite, slides a cloud marker along it
 * and shows the percentage as the main label, along with version text, rotating tips and an
 * update-download view. Callers open it with ShowLoading and report progress through
 * SetLoadingTitle or LoadingPercent, or let Update advance it at autoSpeed; they end it with
 * CloseLoading, optionally after a delay. The first ShowLoading plays an opening animation, and
 * OnBeginAniEnd reveals the loading card and destroys the animation object. Tips and version text
 * come from delegates that other code assigns.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 主要入口的加载界面，程序最最开始时候执行到第二阶段
/// </summary>
public class UIMainLoading : SingletonMonoBehaviour<UIMainLoading> {
     /// <summary>
     /// The cloud sprite moves along x between these two local positions; Awake stores their gap,
     /// 873 - 3.5 = 869.5, in distance.
     /// </summary>
     private readonly Vector3 thumbStartPos = new Vector3(3.5f, 0, 0);//进度条起始位置
     private readonly Vector3 thumbEndPos = new Vector3(873, 0, 0);//进度条结束位置

	/// <summary>
	/// Hooks assigned by other code. getTip, getVersion and canRequestChangeMap are called here,
	/// and RequestChangeMap calls canRequestChangeMap without a null check, so it expects the hook
	/// to be set.
	/// </summary>
	public delegate string GetLoadingTip();
	public GetLoadingTip getTip;
	public delegate void GetLoadingBG(UITexture tex);
	public GetLoadingBG getBG;
	public delegate string GetVersion();
	public GetVersion getVersion;
	public delegate void PlaySound(string url);
	public delegate void CanRequestChangeMap();
	public CanRequestChangeMap canRequestChangeMap;

	/// <summary>
	/// Filled from the bundled version file in Start and ShowRemoteVersion; the resource version is
	/// replaced by the cached file's value when that file exists.
	/// </summary>
	public static string localProgramVer;
	public static string localResourceVer;
	UILabel mainLabel;
	UILabel subLabel;
	UILabel version;
	UISprite slider;
    UISprite s_cloud;
    UISprite blackSprite;
	GameObject bottom;
	float distance;
	/// <summary>
	/// Delayed-close state: CloseLoading sets lazyTime and lazyNeedBg, and Update counts lazyTick
	/// up to lazyTime before closing.
	/// </summary>
	float lazyTick = 0;
	float lazyTime = 0;
	float lazyBeforeAmount = 0;
	bool lazyNeedBg;
	string maintitle;
	/// <summary>
	/// A frame counter, not seconds: Update adds one per frame, and the black overlay starts fading
	/// once it passes alphaDelay.
	/// </summary>
	float delay = 0;

	private bool isShowing;
    /// <summary>
    /// Set by the deferred close in CloseLoading and cleared by RealCloseLoading.
    /// </summary>
    bool needClose;

    private string password = "<password>";

    public bool isBeginAniFinish = false;
    /// <summary>
    /// Only the first ShowLoading plays the opening animation; tip rotation in Update also waits
    /// until this turns false.
    /// </summary>
    bool isFirstLoading = true;
    GameObject afterGo;
    GameObject iconGo;
    GameObject progressBar;

    UILabel updateTips;
    UILabel updateProgress;
    Animator beginAni;
    GameObject loadingCard;

    float totalTime = 1f;

    //光效的
    Queue<TweenPosition> flashPool;
    List<TweenPosition> flashList;
    float flashdelay = 0;
    float tipsDelay;
    float flashdelaytime = 4f;
    int timeout;

    /// <summary>
    /// Once delay passes 15, the black overlay loses 0.02 alpha per frame, so a fully opaque
    /// overlay clears about 50 frames later.
    /// </summary>
    float alphaDelta = 0.02f;
    float alphaDelay = 15;

    /// <summary>
    /// Fill fraction per second that Update adds; 0 turns auto-advance off.
    /// </summary>
    float autoSpeed=0;
    /// <summary>
    /// Running value for auto-advance, kept apart from slider.fillAmount because LoadingPercent
    /// clamps the displayed value to at least 0.01.
    /// </summary>
    float total_fillAmount = 0;

    bool hasShowRemote = false;
    protected override void Awake() {
        base.Awake();

        // All widgets are looked up by name through PropsProxy, so renamed prefab children will
        // not be found.
        var proxy = GetComponent<PropsProxy>();
        mainLabel = proxy.Get<UILabel>("l_loadingHint");
        subLabel = proxy.Get<UILabel>("l_loadingrandomHint");
        version = proxy.Get<UILabel>("l_version");
        slider = proxy.Get<UISprite>("pb_prograssBar");
		beginAni = proxy.Get<Animator>("s_beginAni");
        blackSprite = proxy.Get<UISprite>("s_black");
        s_cloud = proxy.Get<UISprite>("s_cloud");
        bottom = proxy.GetGameObject("a_bottom");
        afterGo = proxy.GetGameObject("s_afterBG");
        iconGo = proxy.GetGameObject("tex_appIcon");
        loadingCard = proxy.GetGameObject("s_loading_card");
        progressBar = proxy.GetGameObject("progressBar");

        slider.fillAmount = 0;
        // The opening animation stays disabled until the first ShowLoading enables and plays it.
        beginAni.enabled = false;
        // Keeps the loading screen alive across scene loads.
        DontDestroyOnLoad(this);

        distance = thumbEndPos.x - thumbStartPos.x;

        flashPool = new Queue<TweenPosition>();
        flashList = new List<TweenPosition>();

        updateTips = proxy.Get<UILabel>("l_loadingUpdateTips");
        updateProgress = proxy.Get<UILabel>("l_updateProgress");
        NGUITools.SetActiveSelf(updateTips.gameObject, false);
        NGUITools.SetActiveSelf(loadingCard, false);
    }

    void Start() 
    {
        string verStr = string.Empty;
        // The bundled text is read as key=value lines: 1 is the program version, 2 the resource
        // version, 3 is ignored and 4 the channel. Split('=')[1] keeps only the text between the
        // first and second '=', so "res=1.0.5" yields "1.0.5".
        TextAsset txt = Resources.Load(GameConfig.LOCAL_VERSION_PATH) as TextAsset;
        StringReader r = new StringReader(txt.text);
        localProgramVer = r.ReadLine().Split('=')[1];
        localResourceVer = r.ReadLine().Split('=')[1];
        r.ReadLine();
        string channelString = r.ReadLine().Split('=')[1];
        // stable, dev and beta map to display labels; any other channel value is shown as it is.
        if (channelString.Equals("stable"))
        {
            channelString = "本地程序版本";
        }
        else if (channelString.Equals("dev"))
        {
            channelString = "dev程序版本";
        }
        else if (channelString.Equals("beta"))
        {
            channelString = "beta程序版本";
        }
        verStr += channelString + " : " + localProgramVer;
        // When a cached version file exists, the second line of that file supplies the resource
        // version in place of the bundled one.
        if (FileTools.IsExistFile(GameConfig.CACHE_VERSION_PATH))
        {
            string cacheContent = FileTools.FileToString(GameConfig.CACHE_VERSION_PATH);
            StringReader reader = new StringReader(cacheContent);
            reader.ReadLine();
            localResourceVer = reader.ReadLine().Split('=')[1];
        }
        verStr += "\n本地资源版本 : " + localResourceVer;
        version.text = verStr;
    }

    /// <summary>
    /// Builds the same text as Start, but adds each remote version to its line only when GameConfig
    /// holds a non-empty value.
    /// </summary>
    public void ShowRemoteVersion() {
        string verStr = string.Empty;
        TextAsset txt = Resources.Load(GameConfig.LOCAL_VERSION_PATH) as TextAsset;
        StringReader r = new StringReader(txt.text);
        localProgramVer = r.ReadLine().Split('=')[1];
        localResourceVer = r.ReadLine().Split('=')[1];
        r.ReadLine();
        string channelString = r.ReadLine().Split('=')[1];
        if (channelString.Equals("stable")) {
            channelString = "本地程序版本";
        }
        else if (channelString.Equals("dev")) {
            channelString = "dev程序版本";
        }
        else if (channelString.Equals("beta")) {
            channelString = "beta程序版本";
        }
        verStr += channelString + " : " + localProgramVer;
        if (!string.IsNullOrEmpty(GameConfig.remoteprogramVer)) {
            verStr += "   远程程序版本 : " + GameConfig.remoteprogramVer;
        }
        if (FileTools.IsExistFile(GameConfig.CACHE_VERSION_PATH))
        {
            string cacheContent = FileTools.FileToString(GameConfig.CACHE_VERSION_PATH);
            StringReader reader = new StringReader(cacheContent);
            reader.ReadLine();
            localResourceVer = reader.ReadLine().Split('=')[1];
        }
        verStr += "\n本地资源版本 : " + localResourceVer;
        if (!string.IsNullOrEmpty(GameConfig.remoteresourceVer)) {
            verStr += "   远程资源版本 : " + GameConfig.remoteresourceVer;
        }
        version.text = verStr;
    }

	public void SetLoadingTitle(string maintitle, float percent) {
		this.maintitle = maintitle;
		// total_fillAmount is set as well, so auto-advance in Update continues from percent
		// instead of from an older value.
		total_fillAmount = percent;
		LoadingPercent = percent;
	}

    public void SetLoadingUpdateTips(string str, float percent = 0)
    {
        // An empty str switches back to the normal view with the card and both labels; otherwise
        // the tips and the progress bar replace them.
        if (string.IsNullOrEmpty(str))
        {
            NGUITools.SetActiveSelf(updateTips.gameObject, false);
            NGUITools.SetActiveSelf(progressBar, false);
            NGUITools.SetActiveSelf(mainLabel.gameObject, true);
            NGUITools.SetActiveSelf(loadingCard, true);
            NGUITools.SetActiveSelf(subLabel.gameObject, true);
        }
        else 
        {
            updateTips.text = str;
            LoadingPercent = percent;
            // The bar is read after LoadingPercent has clamped it, so percent 0 shows "1.0%" and
            // 0.456 shows "45.6%".
            updateProgress.text = (slider.fillAmount * 100).ToString("f1") + "%";
            NGUITools.SetActiveSelf(updateTips.gameObject, true);
            NGUITools.SetActiveSelf(progressBar, true);
            NGUITools.SetActiveSelf(mainLabel.gameObject, false);
            NGUITools.SetActiveSelf(loadingCard, false);
            NGUITools.SetActiveSelf(subLabel.gameObject, false);
        }
        
    }

    void OnEnable() {
        // Restarts the overlay fade count each time the panel is shown, and returns active flash
        // tweens to the pool.
        delay = 0;
        if (flashList != null && flashList.Count > 0)
        {
            for (int i = 0; i < flashList.Count;i++ )
            {
                flashList[i].SetEndToCurrentValue();
                NGUITools.SetActiveSelf(flashList[i].gameObject, false);
                if (flashPool != null)
                {
                    flashPool.Enqueue(flashList[i]);
                }
                flashList.Remove(flashList[i]);
            }
        }
    }

    void OnDisable() {
        // Empties the bar so the next showing starts from zero.
        slider.fillAmount = 0;
        if (flashList != null && flashList.Count > 0)
        {
            for (int i = 0; i < flashList.Count; i++)
            {
                if (flashList[i] == null)
                {
                    continue;
                }
                flashList[i].SetEndToCurrentValue();
                NGUITools.SetActiveSelf(flashList[i].gameObject, false);
                if (flashPool != null)
                {
                    flashPool.Enqueue(flashList[i]);
                }
                flashList.Remove(flashList[i]);
            }
        }
    }

    public void GetVersionText() {
        if (getVersion != null)
            version.text = getVersion();
    }

    /// <summary>
    /// speed:0~1/s
    /// </summary>
    /// <param name="showbg"></param>
    /// <param name="speed"></param>
    public void ShowLoading(bool showbg = false, float speed = 0) {
        // Calls made while the screen is showing are ignored; isShowing is cleared only by the
        // deferred close in CloseLoading or by RealCloseLoading.
        if (isShowing == false) {
            isShowing = true;
            this.gameObject.SetActive(true);
            NGUITools.SetActive(bottom, true, false);
            autoSpeed = speed;
            LoadingPercent = 0;
            total_fillAmount = 0;
            // A tip is fetched only when no subtitle remains, and the non-background close paths
            // clear the subtitle.
            if (getTip != null && string.IsNullOrEmpty(SubTitle)) {
                tipsDelay = 0;
                SubTitle = getTip();
            }
            if (isFirstLoading) {
                isFirstLoading = false;
                NGUITools.SetActiveSelf(beginAni.gameObject, true);
                NGUITools.SetActiveSelf(afterGo, false);
                beginAni.enabled = true;
                beginAni.Play("null");
                Singleton<DelayUpdate>.Instance.CallLater((arg) =>
                {
                    beginAni.Play("loading_start");
                    return;
                },null);

            }
            NGUITools.SetActiveSelf(progressBar, false);
		}
    }

    /// <summary>
    /// Reveals the card and the after-background, then passes the destruction of the animation
    /// object and Resources.UnloadUnusedAssets to CallLater. isFirstLoading keeps later ShowLoading
    /// calls from touching the destroyed beginAni.
    /// </summary>
    public void OnBeginAniEnd() {
        isBeginAniFinish = true;
        NGUITools.SetActiveSelf(loadingCard, true);
        NGUITools.SetActiveSelf(afterGo, true);
        Singleton<DelayUpdate>.Instance.CallLater((args) => 
        {
            NGUITools.SetActiveSelf(beginAni.gameObject, false);
            Destroy(beginAni.gameObject);//动作做完要隐藏，而且要删掉
            Resources.UnloadUnusedAssets();
            return;
        }, null);
    }

    public void RequestChangeMap() {
        canRequestChangeMap();
    }

    public void HideLoadingBar()
    {
        NGUITools.SetActiveSelf(progressBar, false);
    }

	/// <summary>
	/// 准备收起。但还要一段时间继续展示
	/// </summary>
	/// <param name="lazy">延时消失的时长</param>
	public void CloseLoading(bool needBg = false,float lazy = 0) {
        // This stops auto-advance and snaps the bar to 100%. With lazy 0 and needBg, only the
        // bottom is hidden and the panel stays active. Without needBg, deactivation is deferred
        // through CallLater and needClose is set. A non-zero lazy keeps the panel up for that many
        // seconds, after which Update closes it the same way.
        autoSpeed = 0;
		LoadingPercent = 1;
		lazyTime = lazy;
		lazyNeedBg = needBg;
		lazyBeforeAmount = slider.fillAmount;
        if (lazy == 0)
        {
            if (needBg)
            {
                NGUITools.SetActive(bottom, false, false);
            }
            else
            {
                Singleton<DelayUpdate>.Instance.CallLater(x =>
                {
                    needClose = true;
                    gameObject.SetActive(false);
                    isShowing = false;
                    SubTitle = string.Empty;
                }, new object[0]); 
            }
        }
        else
        {
            lazyTick = 0;
        }
    }

    /// <summary>
    /// 最终不再显示
    /// </summary>
    public void RealCloseLoading()
    {
        // Acts only after CloseLoading's deferred close has set needClose, and then clears it, so
        // repeated calls do nothing.
        if (needClose)
        {
            needClose = false;
            gameObject.SetActive(false);
            isShowing = false;
            SubTitle = string.Empty;
        }
    }

    public string MainTitle {
        set {
            mainLabel.text = value;
        }
    }
    public string SubTitle {
         get
         {
             return subLabel.text;
         }
        set {
            subLabel.text = value;
        }
    }

    public void Update() {
        if (autoSpeed > 0)
        {
            // Above 95% the advance slows to 2% of autoSpeed. With autoSpeed 0.5, the bar reaches
            // 0.95 in about 1.9 s and then gains only 0.01 per second.
            if (total_fillAmount > 0.95)
            {
                total_fillAmount += Time.deltaTime * autoSpeed * 0.02f;
            }
            else
            {
                total_fillAmount += Time.deltaTime * autoSpeed;
            }
			LoadingPercent = total_fillAmount;
        }

        if (lazyTime > 0)
        {
            lazyTick += Time.deltaTime;
            if (lazyTick >= lazyTime)
            {
                // Calling with lazy 0 resets lazyTime to 0, so this fires once per delayed close.
                CloseLoading(lazyNeedBg);
            }
        }

        delay++;
        if (delay > alphaDelay && blackSprite.alpha > 0)
        {
            blackSprite.alpha -= alphaDelta;
        }

        // Counted in frames: ShowFlashLight runs whenever flashdelay exceeds 4, that is, every
        // fifth frame.
        flashdelay++;
        if (flashdelay > flashdelaytime)
        {
            ShowFlashLight(slider.fillAmount);
            flashdelay = 0f;
        }
        tipsDelay += Time.deltaTime;
        // Tips change every 4 s, but only after the first ShowLoading and only while getTip is
        // set; until then tipsDelay keeps growing.
        if (tipsDelay >= 4f && isFirstLoading == false)
        {
            if (getTip != null)
            {
                tipsDelay = 0;
                SubTitle = getTip();
            }
        }
    }
    /// <summary>
    /// 闪光
    /// </summary>
    void ShowFlashLight(float fillamount)
    {
    }
    void PostitionFinish()
    {
        // Hides the tween given by UITweener.current and moves it from flashList back into
        // flashPool.
        UITweener tween = UITweener.current;
        NGUITools.SetActiveSelf(tween.gameObject, false);
        if (flashPool != null)
        {
            flashPool.Enqueue(tween as TweenPosition);
        }
        flashList.Remove(tween as TweenPosition);
    
    }
    /// <summary>
    /// Write-only. It clamps the value to at least 0.01 so the bar is never empty, places the cloud
    /// at thumbStartPos.x + 869.5 × fill (0.5 gives 438.25) and overwrites the main label with the
    /// percentage, replacing any MainTitle text.
    /// </summary>
    public float LoadingPercent {
		set {
			slider.fillAmount = Mathf.Max(0.01f, value);
            s_cloud.transform.localPosition = thumbStartPos + new Vector3(distance * slider.fillAmount, 0, 0);
            MainTitle = (slider.fillAmount * 100).ToString("f1") + "%";
		}
        
	}
}
