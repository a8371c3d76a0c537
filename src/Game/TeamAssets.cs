/*
 * Keeps team logos and uniform textures in a singleton component that persists across scene loads,
 * and builds a uniform lookup from the serialized list when the object wakes. Resolves player head
 * textures first through the resource streamer's updated-head path, then from Resources, with an
 * image-not-found fallback. Can empty all of its collections once and unload unreferenced assets.
 * Can also replace itself with a fresh copy loaded from Resources by name, pointing the singleton
 * at the copy before destroying its own object.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace Game
{
    /// <summary>
    /// Serializable holder of one team's 3D logo object and large 2D logo, set only through
    /// serialized data.
    /// </summary>
    [Serializable]
    /// <summary>
    /// A data elements holding team-specific assets.
    /// </summary>
    public class SingleTeamAssets
    {
        [SerializeField]
        private eTeam _team;

        [SerializeField]
        private GameObject _logo3d;

        [SerializeField]
        private Texture2D _bigLogo2d;

        public eTeam Team { get { return _team; } }

        public GameObject Logo3D { get { return _logo3d; } }

        public Texture2D BigLogo2d{ get { return _bigLogo2d; } }

    }


    public class TeamAssets : ManagerSingleton<TeamAssets>
    {

        #region Data
        
        [SerializeField]
        private Texture2D _fallBackUniform;

        [SerializeField]
        private TeamAssets _teamDataPrefab;

        public static string kBackEndTeamAssetFile = "TeamSpecific/BackEnd/TeamAssets";
        public static string kFrontEndTeamAssetFile = "TeamSpecific/FrontEnd/TeamAssets";
        public const string kPlayerPictureDirectory = "PlayerHeads";
        public const string kUpdatedPlayerHeadsDirectory = "Assets/_UI/Textures/UpdatedPlayerHeads";

        [SerializeField]
        private List<SingleTeamAssets> _teams;

        [SerializeField]
        private List<UniformAsset> _uniformList;

        /// <summary>
        /// Built in Awake from _uniformList; the Uniforms getter returns this same dictionary, so
        /// callers can modify it.
        /// </summary>
        private Dictionary<eUniform, UniformAsset> _uniforms;

        /// <summary>
        /// Set after the first clear so DeleteTeamAssets clears at most once per instance.
        /// </summary>
        private bool _cleared = false;

        public List<SingleTeamAssets> Teams { get { return _teams; } }

        public Dictionary<eUniform, UniformAsset> Uniforms { get { return _uniforms; } }

        private const string _kSmall = "small";
        private const string _kMedium = "";
        private const string _kLarge = "large";

        private const string _kLargeDir = "Large";
        private const string _kMediumDir = "Medium";
        private const string _kSmallDir = "Small";

        private const string _kImageNotFound = "ImageNotFound";

        private const string _kTextureExtension = ".png";
        #endregion
        #region Types

        /// <summary>
        /// The values run Large 0, Small 1, Medium 2, with Count 3 after the real sizes.
        /// </summary>
        public enum ePlayerHeadSize : int
        {
            Large = 0,
            Small,
            Medium,

            Count
        }

        #endregion


        #region Lifecycle

        private static string GetPlayerPicturePath(int playerId, eRosterType rosterType, bool includeExtension, ePlayerHeadSize headSize, string dir)
        {
            // Only medium heads are expected; any other size logs an error but still builds a
            // path.
            if( headSize != ePlayerHeadSize.Medium )
            {
                Debug.LogError( "Mobile only supports medium size head" );
            }

            string sizeString;
            string pictureNamePostString;

            switch( headSize )
            {
                case ePlayerHeadSize.Large:
                    sizeString = _kLargeDir;
                    pictureNamePostString = _kLarge + "_";
                    break;

                case ePlayerHeadSize.Medium:
                    sizeString = _kMediumDir;
                    pictureNamePostString = _kMedium;
                    break;

                // Any value outside Large and Medium, Count included, falls through to the small
                // layout.
                default:
                case ePlayerHeadSize.Small:
                    sizeString = _kSmallDir;
                    pictureNamePostString = _kSmall + "_";
                    break;
            }

            // Player 123 at Medium under PlayerHeads gives PlayerHeads/Medium/123, and at Small
            // gives PlayerHeads/Small/small_123; includeExtension appends .png.
            string returnString = string.Format( "{0}/{1}/{2}{3}",
                dir,
                sizeString,
                pictureNamePostString,
                playerId.ToString() );

            if( includeExtension )
            {
                returnString += _kTextureExtension;

            }

            return returnString;
        }

        private static string GetPlayerPicturePath(int playerId, eRosterType rosterType, bool includeExtension, ePlayerHeadSize headSize)
        {
            return GetPlayerPicturePath(playerId, rosterType, includeExtension, headSize, kPlayerPictureDirectory);
        }

        /// <summary>
        /// Forces Medium whatever size is passed, giving paths such as
        /// Assets/_UI/Textures/UpdatedPlayerHeads/Medium/123.
        /// </summary>
        public static string GetUpdatedPlayerPicturePath(int playerId, eRosterType rosterType, bool includeExtension, ePlayerHeadSize headSize)
        {
            headSize = ePlayerHeadSize.Medium;
            return GetPlayerPicturePath(playerId, rosterType, includeExtension,  headSize, kUpdatedPlayerHeadsDirectory);
        }

        private static string GetPlayerPictureImageNotFound( bool includeExtension )
        {
            string path = string.Format( "{0}/{1}", kPlayerPictureDirectory, _kImageNotFound );
            if( includeExtension )
            {
                path += _kTextureExtension;
            }

            return path;
        }

        /// <summary>
        /// Classifies a path by substring, so any path that contains the updated-heads directory
        /// anywhere counts.
        /// </summary>
        public static bool IsUpdatedPlayerPicture(string path)
        {
            return path.Contains(kUpdatedPlayerHeadsDirectory);
        }


        /// <summary>
        /// Calls base.Awake first, then keeps the object alive across scene loads and indexes the
        /// uniform list by its uniform key. Two list entries that share a key make Dictionary.Add
        /// throw.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad( this.gameObject );
            _uniforms = new Dictionary<eUniform, UniformAsset>();

            // Fill in uniforms dictionary from list
            foreach (UniformAsset uniform in _uniformList)
            {
                _uniforms.Add(uniform.Uniform, uniform);
            }
        }

        protected override void Init()
        {
            Validate();
        }

        protected override void DoDestroy()
        {
            DeleteTeamAssets();
            base.DoDestroy();
        }

        private void Validate()
        {
        }

        #endregion

        #region Accessors

        private Texture2D GetPlayerPictureFromResources( int id, eRosterType rosterType, ePlayerHeadSize headSize = ePlayerHeadSize.Medium )
        {
            // The path is built without an extension because Resources.Load takes extensionless
            // paths.
            string fileName = GetPlayerPicturePath( id, rosterType, false, headSize );
            Texture2D headTexture = Resources.Load<Texture2D>( fileName );


            // A missing head falls back to the shared image-not-found texture, which is also null
            // if that resource is absent.
            if(headTexture == null)
            {
                string imageNotFound = GetPlayerPictureImageNotFound( false );
                headTexture = Resources.Load<Texture2D>( imageNotFound );
            }
            return headTexture;
        }


        public Texture2D GetPlayerPicture( int id, eRosterType rosterType, ePlayerHeadSize headSize = ePlayerHeadSize.Large )
        {
            // Overriding the size to Medium keeps the path builder from logging its size error on
            // this route.
            headSize = ePlayerHeadSize.Medium;
            UnityEngine.Object result;
            bool hasAsset;
            // The streamed lookup always uses the Current roster type, while the Resources
            // fallback receives the caller's roster type.
            string path = GetUpdatedPlayerPicturePath(id, eRosterType.Current, false, headSize);
            hasAsset = ResourceStreamer.Instance.TryGetAsset(path, out result);
            if(!hasAsset)
            {
                return GetPlayerPictureFromResources(id, rosterType, headSize);
            }

            // The as cast yields null when the streamed asset is not a Texture2D.
            return result as Texture2D;
        }
        #endregion

        #region Manipulators

        public void DeleteTeamAssets()
        {
            // Clearing happens only when a TeamAssets object is found in the loaded scenes and
            // this instance has not been cleared yet.
            TeamAssets assets = ( TeamAssets )FindObjectOfType( typeof( TeamAssets ) );

            if( assets != null && !_cleared )
            {
                ClearLists();
                _cleared = true;
            }
        }

        public void ClearLists()
        {
            for( int i = 0; i < _teams.Count; i++ )
            {
                _teams[i] = null;
            }
            _teams.Clear();

            for( int i = 0; i < Teams.Count; i++ )
            {
                Teams[i] = null;
            }
            Teams.Clear();

            // The keys are copied with ToList, so the dictionary is written while iterating the
            // copy rather than its own Keys collection.
            foreach( eUniform team in Uniforms.Keys.ToList() )
            {
                Uniforms[team] = null;
            }
            Uniforms.Clear();

            foreach( eUniform team in _uniforms.Keys.ToList() )
            {
                _uniforms[team] = null;
            }
            _uniforms.Clear();

            for( int i = 0; i < _uniformList.Count; i++ )
            {
                _uniformList[i] = null;
            }
            _uniformList.Clear();
            // Once the lists and dictionary no longer reference the textures and objects, Unity
            // can unload assets that have no remaining reference.
            Resources.UnloadUnusedAssets();
        }

        public void ClearSelectLists( eTeam home, eTeam away )
        {
            for( int i = 0; i < _teams.Count; i++ )
            {
                _teams[i] = null;
            }
            _teams.Clear();

            for( int i = 0; i < Teams.Count; i++ )
            {
                Teams[i] = null;
            }
            Teams.Clear();


            foreach( eUniform team in Uniforms.Keys.ToList() )
            {
                Uniforms[team] = null;
            }
            Uniforms.Clear();


            foreach( eUniform team in _uniforms.Keys.ToList() )
            {
                _uniforms[team] = null;
            }
            _uniforms.Clear();

            for( int i = 0; i < _uniformList.Count; i++ )
            {
                _uniformList[i] = null;
            }
            _uniformList.Clear();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Loads a prefab from Resources by name, instantiates it as a persistent object, makes its
        /// TeamAssets component the singleton instance, then destroys this object at once. Setting
        /// the instance first keeps the singleton from pointing at the destroyed object.
        /// </summary>
        public void CreateTeamAssets( string name )
        {
            TeamAssets assets = ( TeamAssets )FindObjectOfType( typeof( TeamAssets ) );

            GameObject prefab = ( GameObject )Resources.Load( name );
            GameObject teamDataGo = ( GameObject )Instantiate( prefab );
            DontDestroyOnLoad( teamDataGo );

            SetNewInstance( teamDataGo );
            DestroyImmediate( this.gameObject );
        }

        public void SetNewInstance( GameObject go )
        {
            _instance = go.GetComponent<TeamAssets>();
        }
        #endregion
    }

    /// <summary>
    /// Serializable pairing of a uniform key with its full-body texture; Awake keys the uniform
    /// dictionary by Uniform.
    /// </summary>
    [Serializable]
    /// <summary>
    /// A data element holding uniform assets
    /// </summary>
    public class UniformAsset
    {
        [SerializeField]
        private eUniform _uniform;

        [SerializeField]
        private Texture2D _fullBodyTexture;

        public eUniform Uniform { get { return _uniform; } }

        public Texture2D FullBody { get { return _fullBodyTexture; } }

    }
}
