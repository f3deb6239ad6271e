/************************************************
desc:	package: 封装了panel界面的类
************************************************/

using UnityEngine;

public interface IPanel
{
    /// <summary>
    /// Returns a bool result; back defaults to true when omitted.
    /// </summary>
    bool Close(bool back = true);
    /// <summary>
    /// Both flags default to false when omitted.
    /// </summary>
    void Open(bool showOnly = false, bool dontClose = false);
    void Show();
    void Hidden();
    bool IsPopUp { get; }
    void NotPanel();
}
