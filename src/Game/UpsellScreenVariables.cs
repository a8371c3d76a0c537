/*
 * Holds five UILabel references assigned in the Unity inspector and exposes each one through a
 * read-only property. UpsellScreenView writes localized upsell text into all five when it resolves
 * its assets.
 */
using UnityEngine;

namespace Game
{
    public class UpsellScreenVariables : MonoBehaviour
    {
        /// <summary>
        /// Serialized private fields let the inspector assign the labels, while other code can only
        /// read them through the getters below.
        /// </summary>
        [SerializeField]
        private UILabel _label1;

        [SerializeField]
        private UILabel _label2;

        [SerializeField]
        private UILabel _label3;

        [SerializeField]
        private UILabel _label4;

        [SerializeField]
        private UILabel _label5;

        public UILabel Label1
        {
            get
            {
                return _label1;
            }
        }

        public UILabel Label2
        {
            get
            {
                return _label2;
            }
        }

        public UILabel Label3
        {
            get
            {
                return _label3;
            }
        }

        public UILabel Label4
        {
            get
            {
                return _label4;
            }
        }

        public UILabel Label5
        {
            get
            {
                return _label5;
            }
        }
    }
}
