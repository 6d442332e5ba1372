using System;
using UnityEngine;
using UnityEngine.UI;

namespace Comics
{
	/// <summary>
	/// Types a comic's caption out letter by letter (in unscaled time) and tells when all of it is
	/// shown.
	/// </summary>
	public class TextAnimatorController : MonoBehaviour
	{
		[SerializeField] private Text text;
		[SerializeField] private float lettersPerSecond = 30f;
		private string _fullText;
		private float _shown;

		public event Action OnTextShown;

		private void OnEnable()
		{
			_fullText = text.text;
			_shown = 0f;
			text.text = string.Empty;
		}

		private void Update()
		{
			if (_fullText == null)
				return;
			_shown += Time.unscaledDeltaTime * lettersPerSecond;
			var count = Mathf.Min(_fullText.Length, (int)_shown);
			text.text = _fullText.Substring(0, count);
			if (count < _fullText.Length)
				return;
			_fullText = null;
			if (OnTextShown != null)
				OnTextShown();
		}
	}
}
