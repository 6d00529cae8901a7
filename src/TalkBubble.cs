using UnityEngine;
using System.Text;

/// <summary>
/// Cycles through textArray, showing each entry for textDisplayDuration seconds, wrapped to
/// textWrapLimit characters per line.
/// </summary>
public class TalkBubble : MonoBehaviour
{
	public string[] textArray = { "I have nothing to say!" };
	public float textDisplayDuration = 3.0f;
	public int textWrapLimit = 25;
	public Color textColor = Color.black;
	
	private TextMesh bubbleText;
	private int currentText = 0;
	private float textDisplayStartTime;
	
	void Awake()
	{
		bubbleText = transform.FindChild("BubbleText").GetComponent<TextMesh>();
		bubbleText.color = textColor;
		textDisplayStartTime = Time.time;	// start now
	}
	
	void Update()
	{
		// if we're at the end, go back around, this could easily be changed to stop
		if( currentText >= textArray.Length )
		{
			currentText = 0;
		}
		
		// set the message based on currentText
		bubbleText.text = WrapText(textArray[currentText], textWrapLimit);
		
		// check if it's time to change the text
		if( Time.time > textDisplayStartTime + textDisplayDuration)
		{
			textDisplayStartTime = Time.time;
			currentText++;
		}
	}

	private string WrapText(string stringToSplit, int wrapLimit)
	{
		string[] wordsArray = stringToSplit.Split(" "[0]);
		
		StringBuilder sb = new StringBuilder();
		string currentLine = string.Empty;
		
		foreach(string currentWord in wordsArray)
		{   
			// Words longer than the limit stay whole on their own line. Each line keeps a trailing
			// space.
			if((currentLine + currentWord).Length > wrapLimit)
			{
				sb.AppendLine(currentLine);
				currentLine = string.Empty;
			}
			
			currentLine += string.Format("{0} ", currentWord);
		}
		
		if(currentLine.Length > 0)
		{
		    sb.AppendLine(currentLine);
		}

		return sb.ToString();
	}
}
