/*
 * Renders NGUI label text that holds inline link tags of the form [a event="key:value"]text[/a]
 * and three-digit face codes such as @001. ProcessHyper strips the link tags, replaces each face
 * code with a two-character placeholder, and records link spans and face offsets. The next
 * LateUpdate sizes the collider and, through GenerateClickRect, measures each link into rectangles
 * and lays the face codes out with spaces in a second child label drawn over the placeholders.
 * Clicks are converted into label coordinates and matched against those rectangles, calling
 * linkHandler on a hit and clickHandler otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

public class RichTextField : MonoBehaviour {

	public delegate void ClickRichTextHandler ();

	public delegate void LinkHandler (string key, string value);

	/// <summary>
	/// GenerateClickRect may insert extra entries here when a link spans a newline.
	/// </summary>
	public List<ClickRect> clickRectList = new List<ClickRect> ();

	/// <summary>
	/// Face codes with their offsets in the stripped text, plus the line and column that
	/// GenerateClickRect computes for the face label.
	/// </summary>
	public List<FaceIndex> faceList = new List<FaceIndex> ();

	/// <summary>
	/// Called with the part of the event string before the first ':' and the rest after it.
	/// </summary>
	public LinkHandler linkHandler;

	protected UILabel myLabel;

	/// <summary>
	/// Second label that shows only the face codes, positioned with spaces and line breaks.
	/// </summary>
	protected UILabel face;

	protected string mText;

	protected string m_temp_text;

	protected BoxCollider myCollider;

	/// <summary>
	/// Set by ProcessHyper so that the next LateUpdate rebuilds the collider and the click
	/// rectangles.
	/// </summary>
	protected bool resizeCollider;

	protected int delay;

	protected Vector3 myWorldPos;

	protected Camera myCamera;

	/// <summary>
	/// Converts screen pixels to UI units: 720 divided by the screen height.
	/// </summary>
	protected float scale;

	protected int cacheScreenHeight;

	protected bool isChange;

    private StringBuilder tempSB = new StringBuilder();

	void Awake ()
	{
		myLabel = GetComponent < UILabel> ();
		myCollider = GetComponent <BoxCollider> ();
		ProcessHyper ();
		myCamera = getCameraOnSameLayer();
		// Takes the second UILabel found on this object and its children as the face label, so at
		// least two must exist.
		face = GetComponentsInChildren<UILabel> ()[1];
	}
	
	/// <summary>
	/// Prefers a camera on this object's layer, then Camera.main, then any camera; it logs an error
	/// and returns null when there is none.
	/// </summary>
	private Camera getCameraOnSameLayer () {
		Camera[] cams = Camera.allCameras;
		for (int i=0; i<cams.Length; i++) {
			if (cams [i].gameObject.layer == gameObject.layer) {
				return cams [i];
			}
		}
		if(Camera.main) {
			return Camera.main;	
		}
		if (cams.Length > 0) {
			return cams [0];
		} 
		Logger.LogError("没有找到任何相机！");
		return null;
	}

	protected virtual void ProcessHyper ()
	{
		
		// Clears the previous links and faces so that reprocessing does not accumulate entries.
		Clear ();
		int start = 0;
		// Face offsets are measured in text whose link tags are already removed, matching the
		// final text.
		mText = Regex.Replace (myLabel.text, "\\[a event=\"[^\"]{0,}\"]", string.Empty).Replace ("[/a]", string.Empty);
		MatchCollection matches = Regex.Matches (mText, "@[0-9]{3}");
		for (int i=0; i<matches.Count; i++) {
			Match match = matches [i];
			FaceIndex faceindex = new FaceIndex ();
			// Each earlier face code shrinks from four characters to the two-character
			// placeholder, so the offset drops by two per face. Example: in "ab@001cd@002" the
			// second code at 8 maps to 6, where its placeholder starts.
			faceindex.index = match.Index - start;
			faceindex.faceString = match.Value;
			start += 2;
			faceList.Add (faceindex);
		}
		// Replaces the codes in the original text, with its link tags still present, by a space
		// and a full-width space.
		mText = Regex.Replace (myLabel.text, "@[0-9]{3}", " 　");
		start = 0;
		
		matches = Regex.Matches (mText, "\\[a event=\"[^\"]{0,}\"]");
		int clickEndIndex;
		for (int i=0; i<matches.Count; i++) {
			Match match = matches [i];
			// start holds how many characters earlier tags removed, so match.Index - start is this
			// tag's position in the shrinking mText.
			clickEndIndex = mText.IndexOf ("[/a]", match.Index - start);
			// Example: "x[a event=\"k:v\"]go[/a]" has a 15-character tag at 1 and "[/a]" at 18,
			// leaving "xgo" with a link at 1 of length 2.
			mText = mText.Substring (0, match.Index - start) + mText.Substring (match.Index + match.Value.Length - start, clickEndIndex - match.Index + start - match.Value.Length) + mText.Substring (clickEndIndex + 4);
			
			ClickRect cr = new ClickRect ();
			cr.message = match.Value.Replace ("[a event=\"", string.Empty);
			cr.message = cr.message.Replace ("\"]", string.Empty);
			cr.startIndex = match.Index - start;
			cr.length = clickEndIndex - match.Index + start - match.Value.Length;
			GetTextColor(cr, mText);
			clickRectList.Add (cr);
			// Later matches shift left by the tag length plus the four characters of "[/a]".
			start += match.Value.Length + 4;
		}
		myLabel.text = mText;
		resizeCollider = true;
	}

	/// <summary>
	/// Uses the last hex color tag before the link if no "[-]" follows it. Otherwise it takes the
	/// first hex tag after the link start, but only when the first "[-]" comes after that tag.
	/// Failing both it uses "[0000FF]".
	/// </summary>
	protected void GetTextColor(ClickRect cr, string text){
		string str = text.Substring(0, cr.startIndex);
		Match match = Regex.Match (str, "\\[[0-9a-fA-F]{6}\\]", RegexOptions.RightToLeft);
		int colorIndex = match.Index;
		int colorEnd = str.LastIndexOf ("[-]");
		// A failed Regex.Match has an empty Value, which is how a missing tag is detected.
		if (match.Value.Length == 0 || colorEnd > colorIndex) {
			str = text.Substring (cr.startIndex);
			match = Regex.Match (str, "\\[[0-9a-fA-F]{6}\\]");
			colorIndex = match.Index;
			colorEnd = str.IndexOf ("[-]");
			if (match.Value.Length == 0 || colorEnd < colorIndex) {
				cr.ColorLabel = "[0000FF]";
			} else {
				cr.ColorLabel = match.Value;
			}
		} else {
			cr.ColorLabel = match.Value;
		}
	}

	void Update ()
	{
		
	}

	void LateUpdate ()
	{
		// The collider matches the label size and is centred half a width right and half a height
		// down from the transform.
		if (resizeCollider) {
			myCollider.size = new Vector3 (myLabel.width, myLabel.height, 1.0f);
			myCollider.center = new Vector3 (myLabel.width * 0.5f, -myLabel.height * 0.5f, myCollider.center.z);
			resizeCollider = false;
			delay = 0;
			cacheScreenHeight = Screen.height;
			// Example: on a 1080-pixel-high screen the scale is 720/1080 ≈ 0.667, so a 30-pixel
			// offset becomes 20 UI units.
			scale = 720.0f / Screen.height;
			GenerateClickRect ();
		}
		if (isChange) {
			isChange = false;
			myLabel.text = m_temp_text;
			ProcessHyper ();
		}                
	}
    
	/// <summary>
	/// The setter reprocesses at once, which queues new rectangles for the next LateUpdate; the
	/// getter returns the stripped label text, not the value assigned.
	/// </summary>
	public string text {
		get { return myLabel.text; }
		set { 
			m_temp_text = value;
			myLabel.text = m_temp_text;
			ProcessHyper ();
		}
	}

	public int height {
		get {
			return myLabel.height;
		}

	}

	public int width {
		get {
			return myLabel.width;
		}
	}

	public UILabel MyLabel {
		get {	return this.myLabel;	}
	}

	public UILabel MyFace {
		get {
			return face;	
		}
	}

	public void UpdateNGUIText () {
		myLabel.UpdateNGUIText ();
	}

	public ClickRichTextHandler clickHandler;

	private void OnPress (bool isPressed)
	{
		// With pressDownCallBack, links fire on press; otherwise OnClick handles them.
		if (isPressed && pressDownCallBack) {
			ProcessClick ();
		}
	}

	private void OnClick ()
	{
		if (!pressDownCallBack) {
			ProcessClick ();						
		}
	}

	public bool pressDownCallBack = false;
    
	protected virtual void ProcessClick ()
	{		    
		Vector3 pos = Input.mousePosition;
		myWorldPos = myCamera.WorldToScreenPoint (myLabel.transform.position);
		// Rescales if the screen height has changed since LateUpdate last cached it.
		if (cacheScreenHeight != Screen.height) {
			scale = 720.0f / Screen.height;                    
		}
		// Converts to label-local UI units with y growing downward, the frame the rectangles use.
		// Example: label at screen (100, 500), mouse at (160, 470) and scale 0.667 give (40, 20).
		pos.x = (pos.x - myWorldPos.x) * scale;
		pos.y = (myWorldPos.y - pos.y) * scale;
		int index = GetLinkIndexAt (pos);
		if (index != -1) {
			if (linkHandler != null) {
				string message = clickRectList [index].message;								
				// Splits the event string at its first ':' into key and value, so each event is
				// expected to contain one.
				linkHandler (message.Substring (0, message.IndexOf (':')), message.Substring (message.IndexOf (':') + 1));
			}
		}
        else if (clickHandler != null)
        {
            clickHandler();
        }
	}

	/// <summary>
	/// Must run after ProcessHyper, whose offsets it uses. NGUIText is switched between the two
	/// labels because each CalculatePrintedSize call measures with the label last passed to
	/// UpdateNGUIText.
	/// </summary>
	protected virtual void GenerateClickRect ()
	{
		//获取文字信息
		string str = myLabel.processedText;
		//创建换行列表
		List<int> lines = new List<int> ();
		//获取文字的换行点
		int line = str.IndexOf ('\n');
		bool modifyLength = false;
		int lineStart = 0;
		while (line != -1) {
			lines.Add (line);
			line = str.IndexOf ('\n', line + 1);
		}
		//处理UILabel对象的链接点信息和面部信息
        try
        {
		    myLabel.UpdateNGUIText ();
        }
        catch (Exception)
        {
            Logger.LogError("UpdateNGUIText报错 ");
        }
		
		//进行链接点的包围矩形计算		
		string strBeWrap = null;
		myLabel.Wrap(str, out strBeWrap);
		List<int> wrapLine = new List<int> ();
		for(int i=0;i<strBeWrap.Length;i++){
			if(strBeWrap[i] == '\n'){
				wrapLine.Add(i);
			}
		}
		//计算每个链接点的矩形
		for (int i=0; i<clickRectList.Count; i++) {
			lineStart = 0;
			if (!modifyLength) {
				for (int j=0; j<lines.Count; j++) {
					if (lines [j] < clickRectList [i].startIndex) {
						lineStart = lines [j] + 1;
					} else if (lines [j] < clickRectList [i].startIndex + clickRectList [i].length && lines [j] > clickRectList [i].startIndex) {
						// Each newline inside a link's span lengthens it by one, so the span still
						// ends on the same visible character.
						clickRectList [i].length += 1;
					}
				}
			} else {
				// The inserted tail piece starts its own line.
				lineStart = clickRectList [i].startIndex;
				modifyLength = false;
			}
			if (clickRectList [i].startIndex + clickRectList [i].length > str.Length) {
				// Clamps the span so that it ends at the last character of str.
				clickRectList [i].startIndex = str.Length - clickRectList [i].length;
			}
			int lineIndex = str.IndexOf ('\n', clickRectList [i].startIndex, clickRectList [i].length);
			if (lineIndex != -1) {
				// Splits a link that contains a newline. Example: start 5, length 6 and a newline
				// at 8 give a head of 5–7 (length 3) and a tail of 9–10 (length 2).
				ClickRect cr2 = new ClickRect ();
				cr2.message = clickRectList [i].message;
				cr2.ColorLabel = clickRectList [i].ColorLabel;
				cr2.startIndex = lineIndex + 1;
				cr2.length = clickRectList [i].length - lineIndex + clickRectList [i].startIndex - 1;
				clickRectList.Insert (i + 1, cr2);
				clickRectList [i].length = lineIndex - clickRectList [i].startIndex;
				// Tells the next iteration, which handles the tail, to start its line at the
				// tail's own start.
				modifyLength = true;
			
			} 
			
			//获取包围矩形始终点前的所有换行点，并获取最后一个换行点lineStart
			//每个换行点的处理，寻找换行点的下一个换行点保存矩形
			if (wrapLine.Count > 0) {
				// Index of the last wrap break before the link, or -1 when there is none.
				int linep = -1;
				for (int j=0; j<wrapLine.Count; j++) {
					if(wrapLine[j] < clickRectList [i].startIndex){
						linep = j;
					}else{
						break;
					}
				}
				int start = clickRectList [i].startIndex;
				// Adds one rectangle for each wrapped line the link crosses, restarting the
				// measured line at each break.
				while(linep+1 < wrapLine.Count && clickRectList [i].startIndex+clickRectList[i].length > wrapLine[linep+1]){
					clickRectList [i].rects.Add (CalculateClickRect (str, lineStart, start, wrapLine[linep+1]-start));
					linep++;
					if(linep < wrapLine.Count){
						start = wrapLine[linep];
						lineStart = start;
					}
				}
				clickRectList [i].rects.Add (CalculateClickRect (str, lineStart, start, clickRectList [i].startIndex + clickRectList [i].length-start));
			} else {
				clickRectList [i].rects.Add (CalculateClickRect (str, lineStart, clickRectList [i].startIndex, clickRectList [i].length));					
			}
		}
		//计算“@”表情转文字的列偏移
        try
        {
		    face.UpdateNGUIText ();
        }
        catch (Exception)
        {
            Logger.LogError("UpdateNGUIText报错 ");
        }
		// Measured with the face label's font: the width of one face code and of one space there.
		float widthFor001 = NGUIText.CalculatePrintedSize("[@001]").x;
		float widthForSpace = NGUIText.CalculatePrintedSize(" ").x;
        try
        {
		    myLabel.UpdateNGUIText();
        }
        catch (Exception)
        {
            Logger.LogError("UpdateNGUIText报错");
        }
		// Measured with the main label: the width of the placeholder's full-width space and the
		// line height.
		float fullWidthSpaceWidth = NGUIText.CalculatePrintedSize("　").x;
		float lineHeight = NGUIText.finalLineHeight;

		lines.Clear();
		int validNum = 0;
		int lastValidLine = 0;
		for(int i=0;i<wrapLine.Count;i++){
			// Maps the wrap breaks back into str: a break that matches a '\n' starts the line one
			// past it, and a break the wrapping added shifts later positions by one.
			if(str[wrapLine[i]-validNum] == '\n'){
				lines.Add(wrapLine[i]-validNum+1);
			}else{
				lines.Add(wrapLine[i]-validNum);
				validNum++;
			}
		}
		int firstFaceOnLine = 0;
		for (int i=0; i<faceList.Count; i++) {
			lineStart = 0;
			for (int j=0; j<lines.Count; j++) {
				if (faceList [i].index >= lines[j]) {
					lineStart = lines[j];
					if(lastValidLine < lines[j]){
						// Records the first face on the current line, so i - firstFaceOnLine
						// counts the earlier faces on that line.
						firstFaceOnLine = i;
						lastValidLine = lines[j];
					}
				} else {
					break;
				}
			}
			float faceWidth = NGUIText.CalculatePrintedSize (str.Substring (lineStart, faceList [i].index-lineStart)).x;
			// Measuring through index+2 covers both placeholder characters, so the height reaches
			// the face's own line.
			float faceheight = NGUIText.CalculatePrintedSize(str.Substring (0, faceList[i].index+2)).y;
			faceList [i].line = Mathf.Max(0, (int)(faceheight / lineHeight) - 1);
			// Columns count face-label spaces after subtracting the width that earlier faces on
			// the line already take; adding 0.8 biases the result toward rounding up.
			faceList [i].column = Mathf.Max(0,(int)(((faceWidth-(i-firstFaceOnLine)*widthFor001)/widthForSpace) + 0.8f));

			// Moves the column by one when the face's centre is more than half a space from the
			// placeholder's centre. Example: faceWidth 100, space 5, face code 30 and full-width
			// space 20 for the first face on a line: column int(20.8) = 20 puts the centre at 115,
			// past 110 + 2.5, so it drops to 19.
			if(faceList[i].column*widthForSpace + (i-firstFaceOnLine+0.5f) * widthFor001 < faceWidth+fullWidthSpaceWidth/2-widthForSpace/2){
				faceList [i].column ++;
			}else if(faceList[i].column*widthForSpace + (i-firstFaceOnLine+0.5f) * widthFor001  > faceWidth+fullWidthSpaceWidth/2+widthForSpace/2){
				faceList [i].column --;
			}
		}
        try
        {
		    face.UpdateNGUIText();
        }
        catch (Exception)
        {
            Logger.LogError("UpdateNGUIText报错 ");
        }
		GenerateFaceLabel ();	
	}

	/// <summary>
	/// Builds the rectangle in label units with y downward: x is the line prefix width minus the
	/// font size, y is the height through the link's end minus the link's height. Example: prefix
	/// 40, font 20, link 60×24, text through the link 48 high give Rect(20, 24, 80, 24).
	/// </summary>
	protected Rect CalculateClickRect (string str, int lineStart, int clickStrStart, int clickStrLength)
	{        
		string clickStr = str.Substring (clickStrStart, clickStrLength);
		string lineStr = str.Substring (lineStart, clickStrStart - lineStart);
		string endStr = str.Substring (0, clickStrStart + clickStrLength);			 
		Vector2 clickStrSize = NGUIText.CalculatePrintedSize (clickStr);
		return new Rect (NGUIText.CalculatePrintedSize (lineStr).x - myLabel.fontSize, NGUIText.CalculatePrintedSize (endStr).y - clickStrSize.y, clickStrSize.x + myLabel.fontSize, clickStrSize.y);       
	}

	/// <summary>
	/// Writes each face as a move from the previous one: a line break per line down, then spaces.
	/// Example: faces at (0,4), (0,10), (1,3) give one extra space, 4 spaces and a face; then 6
	/// spaces and a face; then a break, one extra space, 3 spaces and a face.
	/// </summary>
	protected virtual void GenerateFaceLabel ()
	{	        
        tempSB.Length = 0;
		for (int i=0; i<faceList.Count; i++) {
			int lineOffset = faceList [i].line;
			int columnOffset = faceList [i].column;
			if (i > 0) {
				lineOffset -= faceList [i - 1].line;
                if (lineOffset <= 0)
                {
					columnOffset -= faceList [i - 1].column;
				}
			}
			for (int j=0; j<lineOffset; j++) {
                tempSB.AppendLine();
			}
			if (i == 0 || (lineOffset > 0 && faceList [i].index != 0)) {
				if (columnOffset > 2) {
                    tempSB.Append(" ");
				}
			} 
			for (int k=0; k<columnOffset; k++) {
                tempSB.Append(" ");
			}
            tempSB.Append(GetFaceString(i));
		}
        face.text = tempSB.ToString();
	}

	/// <summary>
	/// Subclasses can override this; by default it returns the raw face code.
	/// </summary>
	protected virtual string GetFaceString (int faceIndex)
	{
		return faceList [faceIndex].faceString;
	}

	/// <summary>
	/// Returns the first link with any rectangle containing the point, or -1.
	/// </summary>
	private int GetLinkIndexAt (Vector3 pos)
	{
		for (int i=0; i<clickRectList.Count; i++) {
			for (int j=0; j<clickRectList[i].rects.Count; j++) {
				if (clickRectList [i].rects [j].Contains (pos)) {
					return i;
				}                
			}
		}
		return -1;
	}

	protected void CalculateFaceWidth (string faceChars)
	{
		
	}

	protected virtual void Clear ()
	{
		faceList.Clear ();
		clickRectList.Clear ();
	}
}

/// <summary>
/// One clickable link: its event string, its start and length in the label's processed text, its
/// color tag, and one rectangle per visual line.
/// </summary>
public class ClickRect
{

	public string message { get; set; }

	public List<Rect> rects = new List<Rect> ();

	public int startIndex { get; set; }

	public int length { get; set; }

	public string ColorLabel{ get; set; }
}

/// <summary>
/// One face code, its offset in the stripped text, and its line and column in the face label.
/// </summary>
public class FaceIndex
{

	public string faceString{ get; set; }

	public int index{ get; set; }

	public int column{ get; set; }

	public int line{ get; set; }
}
