using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of the second step of the touch team selection.
    /// </summary>
    public class MobileTeamSelectionPart2Variables : MonoBehaviour
    {
        public UILabel title;
        public UILabel Player1Name;
        public UILabel Player2Name;
        public UILabel Player1TeamLabel;
        public UILabel Player2TeamLabel;
        public UILabel Player1Side;
        public UILabel Player2Side;
        public UILabel UniformLabel;
        public UILabel GameLengthLabel;
        public GameObject GameLengthPanel;
        public UILabel SeasonLengthLabel;
        public GameObject SeasonLengthPanel;

        [SerializeField]
        private UniformTexturesBank _uniformsBank = null;

        /// <summary>
        /// The uniform textures the uniform choices are made from.
        /// </summary>
        public UniformTexturesBank UniformsBank
        {
            get { return _uniformsBank; }
        }
    }
}
