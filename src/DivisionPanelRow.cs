/*
 * Displays one team's standings row: write-only properties push name, wins, losses and games back
 * into their labels, and Highlight shows the highlight object and gives all four labels the same
 * color.
 */
using UnityEngine;

// the thing with stats on it
public class DivisionPanelRow : MonoBehaviour {
	
	[SerializeField]
	UILabel _teamNameLabel;
	
	[SerializeField]
	UILabel _winsLabel;
	
	[SerializeField]
	UILabel _lossesLabel;
	
	[SerializeField]
	UILabel _gamesBackLabel;

	[SerializeField]
	Color _defaultColor;
	
	[SerializeField]
	Color _highlightColor;
	
	[SerializeField]
	GameObject _highlight;
	
	public string TeamName {
		set {
			_teamNameLabel.text = value;
		}
	}
	
	public int Wins {
		set {
			_winsLabel.text = value.ToString();
		}
	}
	
	public int Losses {
		set {
			_lossesLabel.text = value.ToString();
		}
	}
	
	/// <summary>
	/// Formatted to one decimal place, so 2.5 shows as "2.5" and 3 as "3.0".
	/// </summary>
	public float GamesBack {
		set {
			_gamesBackLabel.text = value.ToString("0.0");
		}
	}
	
	public bool Highlight {
		set {
			_highlight.SetActive(value);
			Color labelColor = _defaultColor;
			if (value == true) {
				labelColor = _highlightColor;
			}
			_teamNameLabel.color = labelColor;
			_winsLabel.color = labelColor;
			_lossesLabel.color = labelColor;
			_gamesBackLabel.color = labelColor;
		}
	}
}
