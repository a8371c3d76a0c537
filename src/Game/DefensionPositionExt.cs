/*
 * Extension helpers that classify defensive positions as infield, outfield or corner spots, and
 * map each one to its offensive slot, its foul line and the base it covers for throws.
 */
namespace Game
{
    public static class DefensionPositionExt
    {

        /// <summary>
        /// Plain numeric cast, so it relies on both enums giving each matching position the same
        /// underlying value.
        /// </summary>
        public static eOffensePosition GetOffensePosition(this eDefensePosition defensePosition)
        {
            return (eOffensePosition)defensePosition;
        }

        public static bool IsOutfielder(this eDefensePosition defensePosition)
        {
            return defensePosition == eDefensePosition.ke_LeftField || defensePosition == eDefensePosition.ke_CenterField || defensePosition == eDefensePosition.ke_RightField;
        }

        /// <summary>
        /// Any position not in the outfield counts, including catcher and any unlisted value.
        /// </summary>
        public static bool IsInfielder(this eDefensePosition defensePosition)
        {
            return !IsOutfielder(defensePosition);
        }

        public static bool IsCornerFielder(this eDefensePosition defensePosition)
        {
            return defensePosition == eDefensePosition.ke_FirstBase || defensePosition == eDefensePosition.ke_ThirdBase || defensePosition == eDefensePosition.ke_LeftField || defensePosition == eDefensePosition.ke_RightField;
        }

        /// <summary>
        /// Corner spots split by side: first base and right field share the first-base line, and
        /// third base and left field share the third-base line; every other position gets None.
        /// </summary>
        public static eBaseLine GetBaseLine(this eDefensePosition defensePosition)
        {
            if (!IsCornerFielder(defensePosition))
                return eBaseLine.None;

            switch (defensePosition)
            {
                case eDefensePosition.ke_FirstBase:
                case eDefensePosition.ke_RightField:
                    {
                        return eBaseLine.FirstBase;
                    }
                case eDefensePosition.ke_ThirdBase:
                case eDefensePosition.ke_LeftField:
                    {
                        return eBaseLine.ThirdBase;
                    }
            }
            return eBaseLine.None;
        }

        /// <summary>
        /// Returns the base the position covers: the second baseman and shortstop both map to
        /// second base, the catcher maps to home plate, and outfielders and any other value map to
        /// None.
        /// </summary>
        public static eThrowLocation GetThrowLocation(this eDefensePosition defensePosition)
        {
            switch (defensePosition)
            {
                case eDefensePosition.ke_FirstBase:
                    {
                        return eThrowLocation.ke_FirstBase;
                    }
                case eDefensePosition.ke_SecondBase:
                case eDefensePosition.ke_Shortstop:
                    {
                        return eThrowLocation.ke_SecondBase;
                    }
                case eDefensePosition.ke_ThirdBase:
                    {
                        return eThrowLocation.ke_ThirdBase;
                    }
                case eDefensePosition.ke_Catcher:
                    {
                        return eThrowLocation.ke_HomePlate;
                    }
            }

            return eThrowLocation.ke_None;
        }
    }
}
