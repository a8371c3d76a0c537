using UnityEngine;

namespace Game
{
    /// <summary>
    /// The team art shared by the menus, indexed by team: logos, logo outlines, and the materials
    /// and normal maps of the 3D logos.
    /// </summary>
    public class UITextureManager : ManagerSingleton<UITextureManager>
    {
        [SerializeField]
        private Texture2D[] _teamLogoTextures = new Texture2D[(int)eTeam.Count];
        [SerializeField]
        private Texture2D[] _teamOutlineTextures = new Texture2D[(int)eTeam.Count];
        [SerializeField]
        private Material[] _teamMaterials = new Material[(int)eTeam.Count];
        [SerializeField]
        private Texture2D[] _teamNormalMaps = new Texture2D[(int)eTeam.Count];

        public Texture2D[] TeamLogoTextures
        {
            get { return _teamLogoTextures; }
        }

        public Texture2D[] TeamOutlineTextures
        {
            get { return _teamOutlineTextures; }
        }

        public Material[] TeamMaterials
        {
            get { return _teamMaterials; }
        }

        public Texture2D[] TeamNormalMaps
        {
            get { return _teamNormalMaps; }
        }

        /// <summary>
        /// True once every team has its art.
        /// </summary>
        public bool AssetsLoaded
        {
            get
            {
                int teamCount = (int)eTeam.Count;
                return _teamLogoTextures != null && _teamLogoTextures.Length >= teamCount
                    && _teamOutlineTextures != null && _teamOutlineTextures.Length >= teamCount
                    && _teamMaterials != null && _teamMaterials.Length >= teamCount
                    && _teamNormalMaps != null && _teamNormalMaps.Length >= teamCount;
            }
        }
    }
}
