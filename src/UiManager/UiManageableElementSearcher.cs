using PeldaTia;
using UnityEngine;

namespace UiManager
{
	/// <summary>
	/// The scene's finder of the elements the tutorials point at: the element of a type inside a
	/// panel of a type that is on screen.
	/// </summary>
	public class UiManageableElementSearcher : MonoBehaviour
	{
		public static UiManageableElementSearcher instance;

		private void Awake()
		{
			instance = this;
		}

		private void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		public UiManageableElement GetElement(UiManageablePanelType panelType, UiManageableElementType elementType, bool includeInactive = false)
		{
			foreach (var panel in FindObjectsOfType<UiManageablePanel>())
				if (panel.PanelType == panelType)
					foreach (var element in panel.GetComponentsInChildren<UiManageableElement>(includeInactive))
						if (element.Type == elementType)
							return element;
			return null;
		}
	}
}
