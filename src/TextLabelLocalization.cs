/*
 * Restyles and translates a single label on start, using the object's TextMesh or, when there is
 * none, its UI Text. It picks a font and a size adjustment by the current language and records the
 * adjusted size. It then replaces the label's text, which serves as the lookup key, with its
 * translation. TextMesh labels are also word-wrapped to a width and shrunk when their longest row
 * has more letters than the configured maximum; dynamicFontSize reads the recorded size back from
 * this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLabelLocalization : MonoBehaviour {

	[SerializeField]
	private float _lebelLenght;
	[SerializeField]
	private float _maxLettersPerRow;
	
	private const string FONT_PATH = "Fonts/";
	private const string DEFAULT_FONT = "KGEmpireofDirt";
	private const string SECONDARY_FONT = "MarkerFelt-Thin";
	
	private TextMesh _label;
	private UnityEngine.UI.Text _labelUI;
	
	private int initialFontSize;
	
	void Start () {
		_label = GetComponent<TextMesh>();
		if (_label == null)
		{
			_labelUI = GetComponent<UnityEngine.UI.Text>();
		}

		if (WonderSingletonLazy<WK_Helper>.Instance.GetLanguage() == "Arabic" ||
		    WonderSingletonLazy<WK_Helper>.Instance.GetLanguage() == "Chinese-Traditional" ||
		    WonderSingletonLazy<WK_Helper>.Instance.GetLanguage() == "Chinese-Simplified" ||
		    WonderSingletonLazy<WK_Helper>.Instance.GetLanguage() == "Japanese" ||
		    WonderSingletonLazy<WK_Helper>.Instance.GetLanguage() == "Korean")
			{
				// These five languages switch to the engine's built-in Arial font and a size two
				// points smaller.
				Font font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
			if (_label == null)
			{
				_labelUI.font = font;
			}
			else
			{
				_label.font = font;
			}
			if (_label != null)
			{
				// A TextMesh draws with its MeshRenderer's material, so the renderer's material is
				// swapped to match the new font.
				_label.gameObject.GetComponent<MeshRenderer>().material = font.material;
			}
			if (_label == null)
			{
				_labelUI.fontSize -= 2;
			}
			else
			{
				_label.fontSize -= 2;
			}
			}
		else if (WonderSingletonLazy<WK_Helper>.Instance.GetLanguage() == "Russian")
			{
				Font font = Resources.Load <Font>(FONT_PATH+SECONDARY_FONT);
				if (_label == null)
				{
					_labelUI.font = font;
					_labelUI.fontSize -= 1;
					_labelUI.transform.localPosition = new Vector3(_labelUI.transform.localPosition.x,_labelUI.transform.localPosition.y-0.02f,_labelUI.transform.localPosition.z);
				}
				else
				{
					_label.font = font;
					_label.gameObject.GetComponent<MeshRenderer>().material = font.material;
					_label.fontSize -= 1;
					_label.transform.localPosition = new Vector3(_label.transform.localPosition.x,_label.transform.localPosition.y-0.02f,_label.transform.localPosition.z);
				}
			}
		else
		{
			Font font = Resources.Load <Font>(FONT_PATH+DEFAULT_FONT);
			if (_label == null)
			{
				_labelUI.font = font;
			}
			else
			{
				_label.font = font;
			}
			if (_label == null)
			{
				_labelUI.fontSize+=10;
			}
			else
			{
				_label.fontSize +=10;
			}

			if (_label != null)
			{
				_label.gameObject.GetComponent<MeshRenderer>().material = font.material;
			}
		}
		
		// Recorded after the language adjustment, so later resizing starts from this adjusted
		// size, for example 40 for a default-font label authored at 30.
		initialFontSize = _label == null ? _labelUI.fontSize : _label.fontSize;
		TextLocalization.LoadLanguage(WonderSingletonLazy<WK_Helper>.Instance.GetLanguage());
		if (_label == null)
		{
			// The authored text is the lookup key, and GetText returns it unchanged when no
			// translation exists.
			_labelUI.text = TextLocalization.GetText(_labelUI.text);
		}
		else
		{
			wrapTextMesh(_label,TextLocalization.GetText(_label.text),_lebelLenght);
		}
	}
	
	public static void dynamicFontSize(TextMesh _tm,int _maxRowLenght)
	{
		int _initialFontSize = _tm.GetComponent<TextLabelLocalization>().getInitialFontSize();
		float _maxLettersPerRow = _tm.GetComponent<TextLabelLocalization>().getMaxLettersPerRow();
		
		// Zero means no row limit was configured, and the current size is kept without being
		// reset.
		if(_maxLettersPerRow == 0) return;
			
		// Resetting first keeps repeated calls from shrinking the font again and again.
		if(_tm.fontSize != _initialFontSize)
				_tm.fontSize = _initialFontSize;
		
		if(_maxRowLenght > _maxLettersPerRow)
		{
			// Shrinks by one point per 2.5 percent over the limit: a 15-letter row against a limit
			// of 10 is 50 percent over, so the size drops by 20.
			float diffLenght = ( (_maxRowLenght/_maxLettersPerRow)*100)-100;
			_tm.fontSize -= (int)(diffLenght/2.5f);
		}	
	}
	
	public int getInitialFontSize()
	{
		return initialFontSize;
	}
	
	public float getMaxLettersPerRow()
	{
		return _maxLettersPerRow;
	}
	
	public static void wrapTextMesh(TextMesh _tm,string _text, float _rowLenght)
	{
		int maxLenghtRow = 0;
		
		_tm.text = string.Empty;
		string lastText = string.Empty;
		string[] wordsArray = _text.Split(' ');
		for (int i = 0; i < wordsArray.Length; i++) 
		{
			_tm.text = _tm.text + wordsArray [i] + (i  < wordsArray.Length - 1 ? " " : string.Empty);
			
			// extents.x is half the rendered width in world units; a row length of zero or less
			// turns wrapping off.
			if(_tm.GetComponent<Renderer>().bounds.extents.x > _rowLenght && _rowLenght > 0)
				_tm.text = lastText.TrimEnd() + (lastText.Length > 0 ? System.Environment.NewLine : string.Empty) + wordsArray [i] + " ";
			
			lastText = _tm.text;				
		}
		// Rows are split on either line ending, including breaks that came from the translation,
		// and the longest row in characters drives the font size.
		string[] splittedText = _tm.text.Split(new string[] { "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < splittedText.Length; i++)
		{
			if(maxLenghtRow < splittedText[i].Length)
				maxLenghtRow = splittedText[i].Length;
	
		}
		dynamicFontSize(_tm,maxLenghtRow);
	}
}
