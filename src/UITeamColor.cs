/*
 * Serializable record of one team's UI colors: a team id plus primary, secondary and three tint
 * colors. Each value sits in a private [SerializeField] field that Unity serializes, and each is
 * exposed through a read-write property.
 */
using UnityEngine;

[System.Serializable]
public class UITeamColor
{

    [SerializeField]
    private int _teamID = -1;

    [SerializeField]
    private Color _primaryColorCode = new Color(0,0,0,1);


    [SerializeField]
    private Color _secondaryColorCode = new Color(0, 0, 0, 1);



    [SerializeField]
    private Color _tint1ColorCode = new Color(0, 0, 0, 1);



    [SerializeField]
    private Color _tint2ColorCode = new Color(0, 0, 0, 1);



    [SerializeField]
    private Color _tint3ColorCode = new Color(0, 0, 0, 1);


    public UITeamColor(int id)
    {
        _teamID = id;
    }

    public int TeamID
    {
        get { return _teamID; }
        set { _teamID = value; }
    }

    public Color PrimaryColor
	{
        get { return _primaryColorCode; }
        set { _primaryColorCode = value; }
    }

    public Color SecondaryColor
	{
        get { return _secondaryColorCode; }
        set { _secondaryColorCode = value; }
    }

    public Color Tint1Color
	{
        get { return _tint1ColorCode; }
        set { _tint1ColorCode = value; }
    }

    public Color Tint2Color
	{
        get { return _tint2ColorCode; }
        set { _tint2ColorCode = value; }
    }

    public Color Tint3Color
	{
        get { return _tint3ColorCode; }
        set { _tint3ColorCode = value; }
    }
}
