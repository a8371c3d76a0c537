/*
 * Asset holding the list of per-team UI colors, which Unity serializes through the private field.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamColorsContext : ScriptableObject
{
	[SerializeField]
	private List<UITeamColor> _teamColors;

	public List<UITeamColor> TeamColors
	{
			get { return _teamColors; }
			set { _teamColors = value; }
	}
}
