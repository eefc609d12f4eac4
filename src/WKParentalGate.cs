using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gate only an adult passes, put before features whose child-protection setting is "yes": a
/// multiplication with answer buttons named "GateAnswer_&lt;value&gt;" and a close button
/// "GateClose". The right answer hides it and runs onSuccess; a wrong answer, the close button or
/// the back key hide it and run onCancel. Features whose setting is anything else run onSuccess
/// at once.
/// </summary>
public class WKParentalGate : MonoBehaviour
{
	public static event Action onShow;
	public static event Action onHide;

	private static WKParentalGate instance = null;
	/// <summary>
	/// The gate on screen, or null. It stays set until the end of the frame the gate closes in, so
	/// a back key press in that frame is not taken by the menu as well.
	/// </summary>
	public static WKParentalGate Instance { get { return instance; } }

	private const int ANSWER_COUNT = 4;
	private const string FONT_PATH = "Fonts/KGEmpireofDirt";

	private Action onSuccess;
	private Action onCancel;
	private int correctAnswer;
	private bool closed = false;

	public static void Show(string settingKey, string canvasName, Action _onSuccess, Action _onCancel)
	{
		if (ChildProtectionSettings.getChildProtectionSettings(settingKey) != "yes")
		{
			if (_onSuccess != null)
			{
				_onSuccess();
			}
			return;
		}

		// One gate at a time: a request while another gate asks is cancelled.
		if (instance != null && !instance.closed)
		{
			if (_onCancel != null)
			{
				_onCancel();
			}
			return;
		}

		GameObject canvas = GameObject.Find(canvasName);
		if (canvas == null)
		{
			canvas = new GameObject(canvasName);
			canvas.AddComponent<RectTransform>();
			canvas.AddComponent<Canvas>();
		}

		GameObject gateObject = new GameObject("ParentalGate");
		gateObject.AddComponent<RectTransform>();
		gateObject.transform.SetParent(canvas.transform, false);
		gateObject.transform.SetAsLastSibling();

		WKParentalGate gate = gateObject.AddComponent<WKParentalGate>();
		gate.onSuccess = _onSuccess;
		gate.onCancel = _onCancel;
		gate.BuildView();
		instance = gate;

		if (onShow != null)
		{
			onShow();
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Close(false);
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void BuildView()
	{
		RectTransform root = GetComponent<RectTransform>();
		root.anchorMin = Vector2.zero;
		root.anchorMax = Vector2.one;
		root.sizeDelta = Vector2.zero;
		root.anchoredPosition = Vector2.zero;
		// Dims the screen and catches every tap outside the gate's buttons.
		gameObject.AddComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.75f);

		int a = UnityEngine.Random.Range(3, 10);
		int b = UnityEngine.Random.Range(3, 10);
		correctAnswer = a * b;

		// The product is written out, not localized, so it reads the same in every language.
		string question = TextLocalization.GetText("parentalgate.title") + "\n" + a + " x " + b + " = ?";
		CreateText("GateQuestion", transform, question, new Vector2(0.0f, 150.0f), new Vector2(900.0f, 200.0f));

		// The wrong answers lie within 10 of the right one.
		List<int> answers = new List<int> { correctAnswer };
		while (answers.Count < ANSWER_COUNT)
		{
			int wrong = correctAnswer + UnityEngine.Random.Range(-10, 11);
			if (wrong > 0 && !answers.Contains(wrong))
			{
				answers.Add(wrong);
			}
		}
		answers.Shuffle();

		for (int i = 0; i < answers.Count; i++)
		{
			int value = answers[i];
			float x = (i - (answers.Count - 1) * 0.5f) * 200.0f;
			CreateButton("GateAnswer_" + value, value.ToString(), new Vector2(x, -50.0f), new Vector2(160.0f, 120.0f), () => Close(value == correctAnswer));
		}

		RectTransform close = CreateButton("GateClose", "X", new Vector2(-80.0f, -80.0f), new Vector2(100.0f, 100.0f), () => Close(false));
		close.anchorMin = Vector2.one;
		close.anchorMax = Vector2.one;
	}

	private RectTransform CreateButton(string _name, string _label, Vector2 _position, Vector2 _size, Action _onClick)
	{
		RectTransform rect = CreateRect(_name, transform, _position, _size);
		rect.gameObject.AddComponent<Image>().color = Color.white;
		rect.gameObject.AddComponent<Button>().onClick.AddListener(() => _onClick());

		Text label = CreateText(_name + "_Label", rect, _label, Vector2.zero, _size);
		label.color = Color.black;
		return rect;
	}

	private RectTransform CreateRect(string _name, Transform _parent, Vector2 _position, Vector2 _size)
	{
		RectTransform rect = new GameObject(_name).AddComponent<RectTransform>();
		rect.SetParent(_parent, false);
		rect.anchoredPosition = _position;
		rect.sizeDelta = _size;
		return rect;
	}

	private Text CreateText(string _name, Transform _parent, string _text, Vector2 _position, Vector2 _size)
	{
		Text text = CreateRect(_name, _parent, _position, _size).gameObject.AddComponent<Text>();
		text.font = Resources.Load<Font>(FONT_PATH);
		text.fontSize = 60;
		text.color = Color.white;
		text.text = _text;
		return text;
	}

	/// <summary>
	/// Hides the gate and runs onSuccess when passed, else onCancel. Later calls do nothing.
	/// </summary>
	private void Close(bool _passed)
	{
		if (closed)
		{
			return;
		}
		closed = true;

		gameObject.SetActive(false);
		Destroy(gameObject);

		if (onHide != null)
		{
			onHide();
		}

		Action action = _passed ? onSuccess : onCancel;
		if (action != null)
		{
			action();
		}
	}
}
