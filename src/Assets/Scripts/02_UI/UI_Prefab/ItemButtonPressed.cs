/*
 * Raises the pressed object to last sibling so it draws above its siblings.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemButtonPressed : MonoBehaviour, IPointerDownHandler 
{

	public void OnPointerDown(PointerEventData eventData)
		{
			gameObject.transform.SetAsLastSibling();
		}
}
