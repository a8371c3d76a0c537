/*
 * Exposes inspector-set skybox counts for day and night and a skybox scale as read-only values on
 * a component.
 */
using UnityEngine;

namespace Game
{
    public class SkyboxConstants : MonoBehaviour
    {
        #region Public Accessors

        /// <summary>
        /// These initializers are only defaults; values serialized on the component replace them.
        /// </summary>
        [SerializeField]
        private int _numDaySkyboxes = 5;
        public int NumDaySkyboxes { get { return _numDaySkyboxes; } }

        [SerializeField]
        private int _numNightSkyboxes = 5;
        public int NumNightSkyboxes { get { return _numNightSkyboxes; } }

        [SerializeField]
        private float _skyboxScale = 550;
        public float SkyboxScale { get { return _skyboxScale; } }

        #endregion
    }
}
