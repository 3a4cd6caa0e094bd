/*
 * Lets the user drag this object horizontally from its start position up to slideRange units,
 * filling SliderBar by the distance moved.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderPanel : MonoBehaviour , IEndDragHandler , IDragHandler {

	Vector3 startButtonPos;
	Vector3 lastButtonPos;
	public Image SliderBar;

	float slideRange;

	void Start(){
		startButtonPos = gameObject.transform.localPosition;
		lastButtonPos = startButtonPos;
		SliderBar.fillAmount = 0.0f;
		slideRange = 776;
	}

	public void OnDrag(PointerEventData eventData){
		if(eventData.dragging){
			Vector2 newPos = lastButtonPos;
			// The offset is measured from where the press began, and the base position is updated
			// only when a drag ends, so each drag continues from where the previous one stopped.
			// Movements within 5 pixels are ignored.
			float deltaPos = eventData.position.x - eventData.pressPosition.x;
			if(deltaPos > 5 || deltaPos < -5){
				newPos.x += deltaPos;
				if(newPos.x < startButtonPos.x){
					newPos = startButtonPos;
				}else if((newPos.x - startButtonPos.x) > slideRange){
					newPos.x = startButtonPos.x + slideRange;
				}
				SliderBar.fillAmount = (newPos.x - startButtonPos.x)/slideRange;
				gameObject.transform.localPosition = newPos;
			}
		}

	}

	public void OnEndDrag(PointerEventData eventData){
		lastButtonPos = gameObject.transform.localPosition;
	}
}
