/*
 * Writes the RemoteCatcher's LastPushToken into the sibling Text every FixedUpdate, so the label
 * follows later token changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorGlory.Admin
{
	public class ShowFirebaseToken : MonoBehaviour
	{
		[SerializeField] private RemoteCatcher remoteCatcher;
		private          Text                  currentText;

		private void Awake()
		{
			currentText = GetComponent<Text>();
		}

		private void FixedUpdate()
		{
			// Unity's bool check skips the update while no catcher is assigned or it has been
			// destroyed.
			if (remoteCatcher)
				currentText.text = "you token: " + remoteCatcher.LastPushToken;
		}
	}
}
