using UnityEngine;

namespace Game
{
    /// <summary>
    /// One uniform of the uniform choice: its label and its texture.
    /// </summary>
    public class UniformSelectRenderer : MonoBehaviour
    {
        [SerializeField]
        private UILabel _label = null;
        [SerializeField]
        private UITexture _uniformTexture = null;

        private UniformSelectionData _data;

        public void SetData(UniformSelectionData data)
        {
            _data = data;
            _label.text = data.Label;
        }

        /// <summary>
        /// Shows the texture of the given uniform of the renderer's data.
        /// </summary>
        public void SetUniformTexture(eUniform uniform)
        {
            if (_data != null && _data.Uniform == uniform)
            {
                _uniformTexture.mainTexture = _data.UniformTexture2D;
            }
        }

        public void UnloadUniformTexture()
        {
            _uniformTexture.mainTexture = null;
        }
    }
}
