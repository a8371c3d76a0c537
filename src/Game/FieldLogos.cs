/*
 * Shows, hides or toggles field logo objects. The logo kind picks which object, and its value is
 * used as an index into an inspector-assigned array.
 */
using UnityEngine;

namespace Game
{
    public class FieldLogos : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _logoList;

        /// <summary>
        /// Values double as array indices, so _logoList must be ordered to match and hold at least
        /// four entries.
        /// </summary>
        public enum LogoType
        {
            OPENING_DAY = 0,
            ALL_STAR_GAME,
            POST_SEASON,
            WORLD_SERIES
        }

        private void Awake()
        {
        }
        public void ActivateLogo(LogoType eType)
        {
            _logoList[(int)eType].SetActive(true);
        }
        public void DeActivateLogo(LogoType eType)
        {
            _logoList[(int)eType].SetActive(false);
        }

        public void ToggleActive(LogoType eType)
        {
            if (_logoList[(int)eType].activeSelf == true)
                DeActivateLogo(eType);
            else
                ActivateLogo(eType);
        }
    }
}
