/*
 * Maps each catch zone type to a display colour.
 */
using UnityEngine;

namespace Game
{
	public static class CatchZoneTypeExt
	{
	    public static Color GetColor(this eCatchZoneType catchZoneType)
	    {
	        switch (catchZoneType)
	        {
	            case eCatchZoneType.Dive:
	                return Color.blue;
	            case eCatchZoneType.Normal:
	                return Color.yellow;
	            case eCatchZoneType.Jump:
	                return Color.red;
	            // Any value not listed, such as a newly added zone type, is shown in white.
	            default:
	                return Color.white;
	        }
	    }
	}
}
