/*
 * Receives input-method messages as strings and copies their text, selection and input state into
 * the UIInput currently taking IME input.
 */
using UnityEngine;

public class Cocos2dxEditBoxListener : MonoBehaviour  {
    //IOS默认字符
    //message_CN_text1,start=1,end=18,message_CN_text1,start=2,end=18,
    void message(string str)
    {
        // LastIndexOf is used so that commas earlier in the typed text do not break parsing.
        int numStart = str.LastIndexOf(",start=");
        int numEnd = str.LastIndexOf(",end=");
        // The +7 and +5 skip the lengths of ",start=" and ",end=". For example,
        // "abc,start=1,end=18" gives the text "abc" and a selection from 1 to 18.
        int startIME = int.Parse(str.Substring(numStart + 7, numEnd - numStart - 7));
        int endIME = int.Parse(str.Substring(numEnd + 5, str.Length - numEnd - 5));
        UIInput.imeText = str.Substring(0, numStart);
        UIInput.curIMEInput.value = UIInput.imeText;
        UIInput.curIMEInput.selectionStart = startIME;
        UIInput.curIMEInput.selectionEnd = endIME;
    }
    void CommitInput(string str)
    {
        UIInput.curIMEInput.CommitInput();
        UIInput.imeText = string.Empty;
        UIInput.isIuputing = false;
    }
    private void OnInputClick(string xy)
    {
        // xy holds two integers joined by an underscore, so "10_20" passes 10 and 20 to
        // OnImeClick.
        string[] a = xy.Split('_');
        UIInput.isIuputing = false;
        UIInput.curIMEInput.OnImeClick(int.Parse(a[0]), int.Parse(a[1]));
    }
    private void CanelInput()
    {
        UIInput.isIuputing = false;
    }
}
