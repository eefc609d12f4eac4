/*
 * Holds string-to-translation tables loaded from text assets under the Localization resource
 * folder: one for the current language and one for English as the fallback. LoadLanguage fills
 * both tables. GetText checks the language table first and the fallback second, and returns the
 * key itself when neither has a usable entry. The tables are static and shared by all callers; the
 * component object exists so that an instance can be created on demand.
 */
using System;
using System.Collections;
using UnityEngine;

public class TextLocalization : MonoBehaviour
{
	static private TextLocalization instance = null;

	static private System.Collections.Hashtable textTable;
	static private System.Collections.Hashtable textTableDefault;
	
	
	static private TextLocalization Instance
	{
		get
		{
			if (instance == null)
			{
				// Creates a scene object carrying the component when none exists yet, since a
				// MonoBehaviour is made through AddComponent.
				GameObject go = new GameObject("Default TextLocalization");
				instance = (TextLocalization)go.AddComponent(typeof(TextLocalization));
			}
			return instance;
		}
	}

	static private string DEFAULT_LANGUAGE = "English";

	private TextLocalization()
	{
	}

	static public TextLocalization GetInstance()
	{
		return Instance;
	}

	static public bool LoadLanguage(string filename)
	{
		GetInstance();
		
		if(filename == null)
		{
			textTable = null;
		}
		
		string fullFilename = "Localization/"+filename+"";

		TextAsset textAsset =(TextAsset) Resources.Load(fullFilename);
		
		// When no asset loads, the table from the previous call is left as it was.
		if (textAsset != null)
		{
			if(textTable == null)
			{
				textTable = new System.Collections.Hashtable();
			}
			textTable.Clear();
			buildTable(textAsset,textTable);
		}
		
		
		// The English fallback is rebuilt on every non-English load and left untouched on an
		// English load.
		if(!isDefaultLanguage(filename))
		{
			string fullFilenameDefault = "Localization/"+DEFAULT_LANGUAGE;
			TextAsset textAssetDefault =(TextAsset) Resources.Load(fullFilenameDefault);
			if(textTableDefault == null)
			{
				textTableDefault = new System.Collections.Hashtable();
			}
			textTableDefault.Clear();
			buildTable(textAssetDefault,textTableDefault);
		}
		
		return true;
	}

	static private bool isDefaultLanguage(string _language)
	{
		// A null name is no language, so the default table is loaded for it.
		return DEFAULT_LANGUAGE.Equals(_language);
	}

	static private void buildTable(TextAsset _textAsset, System.Collections.Hashtable _textTable)
	{
		System.IO.StringReader reader = new System.IO.StringReader(_textAsset.text);
		string key = null;
		string translation = null;
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.StartsWith("string: \""))
			{
				// Skips the 9-character prefix and drops the closing quote: for string: "hello",
				// of length 15, Substring(9, 5) yields hello.
				key = line.Substring(9, line.Length - 10);

				// A literal backslash-n in the file becomes a real line break.
				key = key.Replace("\\n", "\n");
			}
			else if (line.StartsWith("translation: \""))
			{
				translation = line.Substring(14, line.Length - 15);
				translation = translation.Replace("\\n", "\n");
			}
			
			// A pair is stored once both halves are seen, in either order; Hashtable.Add throws on
			// a key already in the table.
			if(key != null && translation != null)
			{
					_textTable.Add(key, translation);
				
				translation = null;
				key = null;
			}
		}
		reader.Close();
	}

	static public string GetText(string key)
	{
		if(key != null)
		{
			if(textTable != null && textTable.ContainsKey(key))
			{
				string translation = (string)textTable[key];
				// An empty translation leaves the key as the result, and a key present in the
				// language table never falls through to the fallback, even when its entry is
				// empty.
				if (translation.Length > 0)
				{
					key = translation;
				}
			}
			else if(textTableDefault != null && textTableDefault.ContainsKey(key))
			{
				string translation = (string)textTableDefault[key];
				if (translation.Length > 0)
				{
					key = translation;
				}
			}
		}
		
		return key;
	}
}
