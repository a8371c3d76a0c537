/*
 * Exposes the inspector-assigned badge team picture and tinted bottom sprite as read-only
 * properties.
 */
using UnityEngine;

public class PlayerInfoPanelBadgeVariables : MonoBehaviour
{
  [SerializeField]
  private UITexture _badgeTeamPicture = null;
  public UITexture BadgeTeamPicture
  {
    get { return _badgeTeamPicture; }
  }

  [SerializeField]
  private UISprite _badgeTintedBottom = null;
  public UISprite BadgeTintedBottom
  {
    get { return _badgeTintedBottom; }
  }
}
