// Replacement for the NGUI library, written from its callers: a text widget measured and wrapped with fixed metrics.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 20;
    [SerializeField] bool mApplyGradient;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

    public string text { get { return mText; } set { mText = value ?? ""; Resize(); } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; Resize(); } }
    public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Resize(); } }

    /// <summary>The text wrapped to the label's width (unwrapped when the label resizes freely).</summary>
    public string processedText
    {
        get
        {
            if (mOverflow == Overflow.ResizeFreely) return mText;
            string final;
            Wrap(mText, out final);
            return final;
        }
    }

    /// <summary>Loads this label's metrics into the NGUIText statics.</summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.finalLineHeight = mFontSize;
        NGUIText.rectWidth = mWidth;
    }

    /// <summary>final is the text with '\n' inserted where lines would exceed the width.</summary>
    public bool Wrap(string text, out string final)
    {
        UpdateNGUIText();
        final = NGUIText.WrapText(text);
        return true;
    }

    /// <summary>ResizeFreely fits the size to the text, ResizeHeight the height to the wrapped text.</summary>
    void Resize()
    {
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight)
        {
            UpdateNGUIText();
            Vector2 size = NGUIText.CalculatePrintedSize(mOverflow == Overflow.ResizeFreely ? mText : NGUIText.WrapText(mText));
            if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.CeilToInt(size.x);
            mHeight = Mathf.CeilToInt(size.y);
        }
    }
}

/// <summary>Metrics of the current label: half the font size per ASCII-range character, the full size for wide ones.</summary>
public static class NGUIText
{
    public static float finalLineHeight = 20f;
    internal static int fontSize = 20;
    internal static int rectWidth = 100;

    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
        string[] lines = text.Split('\n');
        float max = 0f;
        foreach (string line in lines)
        {
            float w = 0f;
            for (int i = 0; i < line.Length; i++)
            {
                int tag = TagLength(line, i);
                if (tag > 0) i += tag - 1;
                else w += CharWidth(line[i]);
            }
            max = Mathf.Max(max, w);
        }
        return new Vector2(max, lines.Length * finalLineHeight);
    }

    /// <summary>Breaks lines so none exceeds rectWidth: at the last space, which the '\n' replaces, else inside the word.</summary>
    internal static string WrapText(string text)
    {
        if (string.IsNullOrEmpty(text)) return text ?? "";
        StringBuilder sb = new StringBuilder();
        float w = 0f;
        int lastSpace = -1;
        float widthToSpace = 0f;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            int tag = TagLength(text, i);
            if (tag > 0)
            {
                sb.Append(text, i, tag);
                i += tag - 1;
                continue;
            }
            if (c == '\n')
            {
                sb.Append(c);
                w = 0f;
                lastSpace = -1;
                continue;
            }
            float cw = CharWidth(c);
            if (c == ' ' && w + cw > rectWidth)
            {
                // A space that does not fit ends the line: the '\n' takes its place.
                sb.Append(i + 1 < text.Length && text[i + 1] != '\n' ? '\n' : ' ');
                w = 0f;
                lastSpace = -1;
                continue;
            }
            if (w > 0f && w + cw > rectWidth && lastSpace >= 0)
            {
                sb[lastSpace] = '\n';
                w -= widthToSpace;
                lastSpace = -1;
            }
            if (w > 0f && w + cw > rectWidth)
            {
                sb.Append('\n');
                w = 0f;
            }
            sb.Append(c);
            w += cw;
            if (c == ' ')
            {
                lastSpace = sb.Length - 1;
                widthToSpace = w;
            }
        }
        return sb.ToString();
    }

    internal static float CharWidth(char c)
    {
        return c < 0x1100 ? fontSize * 0.5f : fontSize;
    }

    /// <summary>Length of a colour tag ([RRGGBB] or [-]) starting at i, else 0.</summary>
    static int TagLength(string s, int i)
    {
        if (s[i] != '[') return 0;
        if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') return 3;
        if (i + 7 >= s.Length || s[i + 7] != ']') return 0;
        for (int j = i + 1; j < i + 7; j++)
        {
            if (!System.Uri.IsHexDigit(s[j])) return 0;
        }
        return 8;
    }
}
