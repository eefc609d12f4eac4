// Stand-in for PaperPlaneTools' RateBox (the "rate this app" dialog): Instance.Show records the texts it was given.
using System.Collections.Generic;

namespace PaperPlaneTools
{
	public class RateBox
	{
		/// <summary>The texts of one shown dialog.</summary>
		public class Dialog
		{
			public string Title;
			public string Message;
			public string RateButton;
			public string RejectButton;
		}

		static RateBox instance;

		public static RateBox Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RateBox();
				}
				return instance;
			}
		}

		/// <summary>Every dialog shown, in order (tests may Clear it).</summary>
		public readonly List<Dialog> Shown = new List<Dialog>();

		public void Show(string title, string message, string rateButton, string postponeButton, string rejectButton)
		{
			Shown.Add(new Dialog
			{
				Title = title,
				Message = message,
				RateButton = rateButton,
				RejectButton = rejectButton,
			});
			UnityEngine.Debug.Log("RateBox shows \"" + title + "\": " + message + " [" + rateButton + "] [" + postponeButton + "] [" + rejectButton + "]");
		}
	}
}
