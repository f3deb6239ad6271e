/*
 * Sends native edit-box messages to the listener once a click has made a UIInput current, and
 * checks the text, selection and static IME state they change.
 */
using UnityEngine;
using Xunit;

public class Cocos2dxEditBoxListenerTests : SceneTest
{
    [Fact]
    public void NativeMessagesDriveTheSelectedInput()
    {
        UIInput input = Make<UIInput>();
        Cocos2dxEditBoxListener l = Make<Cocos2dxEditBoxListener>();
        input.SendMessage("OnClick");
        // Commas inside the text survive: the value before the start= and end= fields is 'a,b'.
        l.SendMessage("message", "a,b,start=1,end=2");
        Assert.Equal("a,b", UIInput.imeText);
        Assert.Equal("a,b", input.value);
        Assert.Equal(1, input.selectionStart);
        Assert.Equal(2, input.selectionEnd);

        UIInput.isIuputing = true;
        // The first OnInputClick also clears the static inputting flag.
        l.SendMessage("OnInputClick", "26_0");
        Assert.False(UIInput.isIuputing);
        Assert.Equal(3, input.selectionStart);
        l.SendMessage("OnInputClick", "4_0");
        Assert.Equal(0, input.selectionEnd);

        UIInput.isIuputing = true;
        l.SendMessage("CanelInput");
        Assert.False(UIInput.isIuputing);

        // An empty commit clears the IME text and the current input but keeps the value and the
        // selection set earlier.
        l.SendMessage("CommitInput", "");
        Assert.Equal("", UIInput.imeText);
        Assert.Equal(3, input.selectionStart);
        Assert.Equal("a,b", input.value);
        Assert.Null(UIInput.curIMEInput);
    }
}
