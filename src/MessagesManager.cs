/*
 * Builds dialogs and a hint message at run time as bare GameObjects, each with a Canvas and Text
 * children. Every ShowDialog overload makes a new dialog through CreateDialog and adds its buttons
 * through AddButton. Each button's listener destroys the dialog and then runs the caller's
 * callback, if there is one. ShowMessage reuses the object in _message until HideMessage lets it
 * go.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialogs and the hint message, built at run time. A dialog shows its title and text, and each of
/// its buttons calls its callback and closes it.
/// </summary>
public static class MessagesManager
{
	public const string DialogName = "MessageDialog";
	public const string MessageName = "MessageHint";

	private static GameObject _message;

	public static void ShowDialog(string title, string text)
	{
		// The cast sends the null to the sprite overload, which then adds no image.
		ShowDialog(title, text, (Sprite)null);
	}

	public static void ShowDialog(string title, string text, Sprite sprite)
	{
		var dialog = CreateDialog(title, text);
		if (sprite != null)
			CreateChild<Image>(dialog, "Image").sprite = sprite;
		AddButton(dialog, "Ok", XLocalization.Get("purchaseOkeyButton"), null);
	}

	public static void ShowDialog(string title, string text, string buttonText, Action onClick)
	{
		AddButton(CreateDialog(title, text), "Ok", buttonText, onClick);
	}

	public static void ShowDialog(string title, string text, string yesText, string noText, Action<bool> onResult)
	{
		var dialog = CreateDialog(title, text);
		// Yes passes true and No passes false to the same callback. A null callback is skipped,
		// and either button still closes the dialog.
		AddButton(dialog, "Yes", yesText, () => onResult?.Invoke(true));
		AddButton(dialog, "No", noText, () => onResult?.Invoke(false));
	}

	public static void ShowMessage(string text)
	{
		if (_message == null)
		{
			_message = new GameObject(MessageName);
			_message.AddComponent<RectTransform>();
			_message.AddComponent<Canvas>();
			CreateChild<Text>(_message, "Text");
		}
		// The label is found by the child name given when the hint was built, so the two names
		// must match.
		_message.transform.Find("Text").GetComponent<Text>().text = text;
	}

	public static void HideMessage(float delay)
	{
		if (_message != null)
			UnityEngine.Object.Destroy(_message, delay);
		// _message is cleared at once, even when the destroy is delayed. The next ShowMessage
		// therefore builds a new hint while the old one may still be on screen.
		_message = null;
	}

	private static GameObject CreateDialog(string title, string text)
	{
		var dialog = new GameObject(DialogName);
		dialog.AddComponent<RectTransform>();
		dialog.AddComponent<Canvas>();
		CreateChild<Text>(dialog, "Title").text = title;
		CreateChild<Text>(dialog, "Text").text = text;
		return dialog;
	}

	private static void AddButton(GameObject dialog, string name, string label, Action onClick)
	{
		var button = CreateChild<Button>(dialog, name);
		CreateChild<Text>(button.gameObject, "Text").text = label;
		button.onClick.AddListener(() =>
		{
			UnityEngine.Object.Destroy(dialog);
			onClick?.Invoke();
		});
	}

	private static T CreateChild<T>(GameObject parent, string name) where T : Component
	{
		var child = new GameObject(name);
		child.AddComponent<RectTransform>();
		child.transform.SetParent(parent.transform, false);
		return child.AddComponent<T>();
	}
}
