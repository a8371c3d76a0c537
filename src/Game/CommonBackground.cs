/*
 * Shows or hides a serialized background object by setting its active state; the UIPanel is
 * fetched on first use and cached.
 */
using UnityEngine;

namespace Game {
public class CommonBackground : MonoBehaviour {

	[SerializeField]
	GameObject _background;
	public GameObject Background {
		get {
			return _background;
		}
	}

	UIPanel _uiPanel;
	UIPanel UiPanel {
		get {
			if (_uiPanel == null){
				_uiPanel = GetComponent<UIPanel>();
			}
			return _uiPanel;
		}
	}

	public void Show() {
		Background.SetActive(true);
	}

	public void Hide() {
		Background.SetActive(false);
	}
}

}
