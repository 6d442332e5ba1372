using PeldaTia;
using UnityEngine;

namespace UiManager
{
	/// <summary>
	/// Marks a UI element the tutorials can find by its type.
	/// </summary>
	public class UiManageableElement : MonoBehaviour
	{
		[SerializeField] private UiManageableElementType type;

		public UiManageableElementType Type
		{
			get { return type; }
			set { type = value; }
		}
	}
}
