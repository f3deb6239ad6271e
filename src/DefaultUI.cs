/*
 * Builds the alert box and the loading screen from Resources prefabs on first use and reuses them
 * afterwards. The alert is kept across scene loads, and both its buttons go through OnAlertClick,
 * which clears the stored callback, hides the alert and then calls that callback with the clicked
 * button. Loading calls go through the Loading property, which instantiates the prefab when
 * UIMainLoading.Instance is null and then returns UIMainLoading.Instance.
 */
using UnityEngine;

/// <summary>
/// 默认界面：提示框（Resources/Alert）和加载界面（Resources/UIMainLoading）
/// </summary>
public static class DefaultUI
{
    /// <summary>
    /// The alert is built only when this is null; the other fields are found by child name at that
    /// point.
    /// </summary>
    private static GameObject alert;
    private static UILabel message;
    private static MyButton okButton;
    private static MyButton cancelButton;
    private static MyButton.ClickHandler alertCallback;

    /// <summary>
    /// 显示提示框，点击按钮后关闭并以所点按钮回调；flag 未使用
    /// </summary>
    public static void ShowAlert(string msg, MyButton.ButtonType type, MyButton.ClickHandler callback, string okText, string cancelText, bool flag = false)
    {
        if (alert == null)
        {
            alert = Object.Instantiate(Resources.Load("Alert")) as GameObject;
            alert.name = "Alert";
            Object.DontDestroyOnLoad(alert);
            message = alert.transform.Find("Message").GetComponent<UILabel>();
            okButton = alert.transform.Find("OkButton").GetComponent<MyButton>();
            cancelButton = alert.transform.Find("CancelButton").GetComponent<MyButton>();
            okButton.handler = OnAlertClick;
            cancelButton.handler = OnAlertClick;
        }
        // Each call replaces the previous callback, so if the alert is already open, only the
        // latest caller is notified.
        alertCallback = callback;
        message.text = msg;
        okButton.text = okText;
        cancelButton.text = cancelText;

        // 单个按钮时居中，两个时左右对称
        bool two = type == MyButton.ButtonType.OK_CANCEL;
        Vector3 pos = cancelButton.transform.localPosition;
        // The OK button mirrors the cancel button's x. With cancel at x = 120, OK goes to -120
        // when both show, or to 0 when cancel is hidden. Any type but OK_CANCEL shows only OK.
        okButton.transform.localPosition = new Vector3(two ? -pos.x : 0, pos.y, pos.z);
        NGUITools.SetActive(cancelButton.gameObject, two);
        NGUITools.SetActive(alert, true);
    }

    public static void CloseAlert()
    {
        if (alert != null)
        {
            NGUITools.SetActive(alert, false);
        }
    }

    private static void OnAlertClick(MyButton btn)
    {
        // The callback is cleared before it runs, so a callback that opens a new alert keeps its
        // own new callback.
        MyButton.ClickHandler callback = alertCallback;
        alertCallback = null;
        CloseAlert();
        if (callback != null)
        {
            callback(btn);
        }
    }

    /// <summary>
    /// 可每帧调用
    /// </summary>
    public static void ShowLoading(string mainTitle, string subTitle, float percent)
    {
        UIMainLoading loading = Loading;
        loading.ShowLoading();
        loading.SubTitle = subTitle;
        loading.SetLoadingTitle(mainTitle, percent);
    }

    /// <summary>
    /// tip 为空时回到普通加载显示
    /// </summary>
    public static void SetLoadingUpdateTips(string tip, float percent)
    {
        Loading.SetLoadingUpdateTips(tip, percent);
    }

    public static void ShowRemovteVersion()
    {
        Loading.ShowRemoteVersion();
    }

    private static UIMainLoading Loading
    {
        get
        {
            if (UIMainLoading.Instance == null)
            {
                GameObject go = Object.Instantiate(Resources.Load("UIMainLoading")) as GameObject;
                go.name = "UIMainLoading";
            }
            return UIMainLoading.Instance;
        }
    }
}
