using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Uniform preview textures by team and uniform slot, as a scene would set them.
    /// </summary>
    public class UniformTexturesBank : MonoBehaviour
    {
        [Serializable]
        public class UniformTexture
        {
            public eUniformType Type;
            public Texture2D Texture;
        }

        [Serializable]
        public class TeamUniformInfo
        {
            public eTeam Team;
            public UniformTexture[] Uniform = new UniformTexture[0];
        }

        [SerializeField]
        private TeamUniformInfo[] _teamUniformInfos = new TeamUniformInfo[0];

        public TeamUniformInfo[] TeamUniformInfos
        {
            get { return _teamUniformInfos; }
        }
    }
}
