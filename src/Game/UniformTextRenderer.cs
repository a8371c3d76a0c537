/*
 * Renders a player's name and number, styled for a uniform, into a texture, and caches those
 * textures per player and uniform with reference counts. Each styled label is a main label plus
 * two rings of eight outline labels and a shadow label, all drawn behind it at lower depths, and
 * Apply sets text, font, color and offset on every one of them. The renderer builds its two styled
 * labels on its first Update and then raises Initialized, so Render and PrepareFont depend on that
 * first frame having run. Acquire renders on a cache miss and otherwise raises the count, and
 * Release lowers it and destroys the texture at zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework;

namespace Game
{
	public class UniformLabel : IDisposable
	{
		/// <summary>
		/// Holds only the labels this instance cloned. Dispose destroys exactly these, so labels
		/// passed in through the second constructor are left alone.
		/// </summary>
		List< GameObject > _clones = new List< GameObject >();

		CurvedUILabel _mainLabel;
		List< CurvedUILabel > _outline1;
		List< CurvedUILabel > _outline2;
		CurvedUILabel _shadow;

		public UniformLabel( UIPanel panel, CurvedUILabel mainLabel, Vector2 position )
		{
			_mainLabel = mainLabel;

			// The clones sit below the main label: with a main depth of 10, outline 1 gets 9,
			// outline 2 gets 8 and the shadow 7, so the main label draws on top.
			int curDepth = mainLabel.depth - 1;

			_outline1 = CreateOutline( panel, mainLabel, curDepth-- );
			_outline2 = CreateOutline( panel, mainLabel, curDepth-- );

			_shadow = CloneLabel( panel, mainLabel, curDepth-- );
		}

		public UniformLabel( UIPanel panel,
			CurvedUILabel mainLabel,
			List< CurvedUILabel > outline1,
			List< CurvedUILabel > outline2,
			CurvedUILabel shadow,
			Vector2 position )
		{
			_mainLabel = mainLabel;
			_outline1 = outline1;
			_outline2 = outline2;
			_shadow = shadow;
		}

		public void Apply( CYVERAUniformLabelInfo info, Font font, string text )
		{
			// A null style falls back to a default CYVERAUniformLabelInfo, so every label is still
			// set.
			if( info == null )
			{
				info = new CYVERAUniformLabelInfo();
			}

			SetLabel( _mainLabel, font, text, info );

			// A disabled outline or shadow keeps its labels but gets an empty string, so it shows
			// nothing.
			var tickness = info.outlineTickness1;

			// Outline 1 である
			SetOutline( _outline1, info, font, info.outline1 ? text : string.Empty, info.outlineColor1, tickness );

			// Outline 2 is pushed out by the sum of both thicknesses, so it rings outline 1; with
			// thicknesses 2 and 1, outline 1 sits 2 units out and outline 2 sits 3. The shadow
			// then adds that total along each nonzero axis of shadowDistance, so a distance of (2,
			// -2) with a total of 3 gives (5, -5), while a zero axis stays 0.
			tickness += info.outlineTickness2;

			// Outline 2 である
			SetOutline( _outline2, info, font, info.outline2 ? text : string.Empty, info.outlineColor2, tickness );

			// Shadow
			SetShadow( _shadow, info, font,
				info.shadow ? text : string.Empty,
				info.shadowColor,
				new Vector2(
					Math.Sign( info.shadowDistance.x ) * tickness + info.shadowDistance.x,
					Math.Sign( info.shadowDistance.y ) * tickness + info.shadowDistance.y
				) );
		}

		void SetLabel( CurvedUILabel label, Font font, string text, CYVERAUniformLabelInfo info )
		{
			SetLabel( label, font, text, info.color, info.fontSize, info.offset, info.HSpacing );
		}

		void SetLabel( CurvedUILabel label, Font font, string text,
			Color color,
			int fontSize,
			Vector2 offset,
			int spacing )
		{
			label.ambigiousFont = font;
			label.text = text;
			label.color = color;
			label.fontSize = fontSize;
			label.height = fontSize;
			label.spacingX = spacing;
			label.transform.localPosition = new Vector3( offset.x, offset.y, label.transform.localPosition.z );
		}

		/// <summary>
		/// Eight steps around the label, clockwise from top right with y pointing up. The diagonals
		/// are not normalized, so a diagonal clone sits the full thickness out on both axes.
		/// </summary>
		static readonly Vector2[] OutlineDirections =
		{
			new Vector2( 1, 1 ), new Vector2( 1, 0 ), new Vector2( 1, -1 ), new Vector2( 0, -1 ),
			new Vector2( -1, -1 ), new Vector2( -1, 0 ), new Vector2( -1, 1 ), new Vector2( 0, 1 )
		};

		/// <summary>
		/// Every label of an outline list is set, each pushed out in one of eight directions.
		/// </summary>
		void SetOutline( List< CurvedUILabel > labels, CYVERAUniformLabelInfo info, Font font, string text,
			Color color,
			float tickness )
		{
			for( int index = 0; index < labels.Count; index++ )
			{
				// The direction is chosen by index modulo eight, so a list longer than eight
				// reuses directions and a shorter list uses only the first ones.
				var direction = OutlineDirections[ index % OutlineDirections.Length ];
				SetLabel( labels[ index ], font, text, color, info.fontSize, info.offset + direction * tickness, info.HSpacing );
			}
		}

		void SetShadow( CurvedUILabel label, CYVERAUniformLabelInfo info, Font font, string text,
			Color color,
			Vector2 distance )
		{
			SetLabel( label, font, text, color, info.fontSize, info.offset + new Vector2( distance.x, distance.y ), info.HSpacing );
		}
		
		CurvedUILabel CloneLabel( UIPanel panel, CurvedUILabel prefab, int depth )
		{
			// NGUITools.AddChild instantiates the prefab under the panel's game object, and the
			// clone is recorded for Dispose.
			var clone = NGUITools.AddChild( panel.gameObject, prefab.gameObject );
			_clones.Add( clone );
			var label = clone.GetComponent< CurvedUILabel >();
			label.depth = depth;
			return label;
		}

		List< CurvedUILabel > CreateOutline( UIPanel panel, CurvedUILabel mainLabel, int depth )
		{
			var outline = new List< CurvedUILabel >();
			// Makes eight clones, one for each entry of OutlineDirections, all at the same depth.
			for( var i = 0; i < 8; i++ )
			{
				outline.Add( CloneLabel( panel, mainLabel, depth ) );
			}

			return outline;
		}

		public void Dispose()
		{
			_clones.ForEach( ( c ) =>
			{
				UnityEngine.Object.Destroy( c );
			});
		}
	}

	public class UniformTextRenderer : ManagerSingleton< UniformTextRenderer >, IAsyncInitialization
	{
		public class Key
		{
			private int hash = 0;
			public int PlayerId { get; private set; }
			public eUniform Uniform { get; private set; }

			public Key( int playerId, eUniform uniform )
			{
				PlayerId = playerId;
				Uniform = uniform;
				// The hash is computed once from the player ID's digits followed by the uniform's
				// enum name. Equals compares the two fields directly, so two keys whose hashes
				// collide still stay distinct.
				string buffer = PlayerId.ToString() + Uniform.ToString();
				this.hash = GameFramework.Hash.Jenkins96.ComputeHash( Utilities.GetBytes( buffer ) );
			}

			public override bool Equals( System.Object obj )
			{
				var castObj = obj as Key;
				if( castObj == null )
					return false;
				return PlayerId == castObj.PlayerId && Uniform == castObj.Uniform;
			}
			
			public override int GetHashCode()
			{
                return this.hash;
			}
		}

		public class UniformTextTexture
		{
			public Key Key { get; private set; }
			public Texture2D Texture { get; private set; }

			public UniformTextTexture( Key key, Texture2D texture )
			{
				this.Key = key;
				Texture = texture;
			}
		}

		public class FacialHairInfo
		{
			public Texture2D Texture { get; private set; }
			public Color Color { get; private set; }

			public FacialHairInfo( Texture2D texture, Color color )
			{
				Texture = texture;
				Color = color;
			}
		}

		bool _busy = false;

		Dictionary< Key, RefCounted< UniformTextTexture > > _textures = new Dictionary< Key, RefCounted< UniformTextTexture > >();

		public event OnInitialized Initialized = delegate {};

		bool initialized = false;

		[SerializeField]
		Camera _camera;
		[SerializeField]
		CurvedUILabel _nameLabel;
		[SerializeField]
		List< CurvedUILabel > _nameOutline1Labels;
		[SerializeField]
		List< CurvedUILabel > _nameOutline2Labels;
		[SerializeField]
		CurvedUILabel _nameShadowLabel;
		UniformLabel _name;
		[SerializeField]
		CurvedUILabel _backNumberLabel;
		UniformLabel _backNumber;

		[SerializeField]
		UIPanel _panel;
		
		protected override void Init()
		{
			base.Init();
			// The camera stays off except inside Render, which turns it on only around its one
			// explicit Render call.
			_camera.enabled = false;
		}

		public void PrepareFont( UniformInfo uniformInfo )
		{
			// The font bundle must already be loaded through ResourceStreamer, or font stays null.
			// The sample texts "prepare" and "12" are applied, but nothing is rendered or
			// captured.
			var path = GetFontPath( uniformInfo.TextInfo.Font );
			Font font = null;
			ManagerSingleton< ResourceStreamer >.Instance.TryGetAsset( path, out font );

			_name.Apply( uniformInfo.TextInfo.NameLabel, font, "prepare" );
			_backNumber.Apply( uniformInfo.TextInfo.BackNumberLabel, font, "12" );
		}

		public IEnumerator AsyncPrepareFont( UniformInfo uniformInfo )
		{
			while( _busy ) yield return new WaitForEndOfFrame();
			PrepareFont( uniformInfo );
		}

		private void Update()
		{
			// Runs once, because the flag is set before the labels are built. The name reuses the
			// serialized outline and shadow labels, while the back number clones its own.
			if( ! initialized )
			{
				var obj = GameObject.Find( "NameLabel" );
				initialized = true;

				_name = new UniformLabel( _panel, _nameLabel, _nameOutline1Labels, _nameOutline2Labels, _nameShadowLabel, new Vector2( 0, 0 ) );
				_backNumber = new UniformLabel( _panel, _backNumberLabel, new Vector2( 0, 0 ) );

				Initialized( this );
			}
		}

		public bool HasUniformTextTexture( PlayerData playerData, UniformInfo uniformInfo )
		{
			var key = new Key( playerData.Id, uniformInfo.TextInfo.Id );
			RefCounted< UniformTextTexture > texture;
			return _textures.TryGetValue( key, out texture );
		}

		public UniformTextTexture Acquire( PlayerData playerData, UniformInfo uniformInfo, FacialHairInfo facialHairInfo )
		{
			var key = new Key( playerData.Id, uniformInfo.TextInfo.Id );
			RefCounted< UniformTextTexture > texture;

			bool recreate = false;

			// 作れてなかったら作る
			if( ! _textures.TryGetValue( key, out texture ) || recreate )
			{
				var createdTexture = Render( playerData, uniformInfo.TextInfo, facialHairInfo );
				var uniformTextTexture = new UniformTextTexture( key, createdTexture );
				texture = new RefCounted< UniformTextTexture >( uniformTextTexture );
				_textures.Add( key, texture );
			}
			else
			{
				texture.Acquire();
			}

			return texture.Object;
		}

		public UniformTextTexture SetPlayerUniformTextTexture( PlayerData playerData, UniformInfo uniformInfo, Texture2D texture )
		{
			var key = new Key( playerData.Id, uniformInfo.TextInfo.Id );
			RefCounted< UniformTextTexture > cache;

			// 作れてなかったら作る
			if( ! _textures.TryGetValue( key, out cache ) )
			{
				var uniformTextTexture = new UniformTextTexture( key, texture );
				cache = new RefCounted< UniformTextTexture >( uniformTextTexture );
				_textures.Add( key, cache );
			}
			else
			{
				cache.Acquire();
			}

			return cache.Object;
		}

		public void Release( UniformTextTexture texture )
		{
			RefCounted< UniformTextTexture > cache;

			if( ! _textures.TryGetValue( texture.Key, out cache ) )
			{
				return;
			}
			// A texture that is no longer the object cached under its key is ignored, so it cannot
			// lower another entry's count.
			if( cache.Object != texture )
			{
				return;
			}
			cache.Release();
			// At zero the entry is removed and its Texture2D destroyed, so holders must not use it
			// afterwards.
			if( cache.Count <= 0 )
			{
				_textures.Remove( texture.Key );
				DestroyTexture2D( texture.Texture );
			}
		}

		void PrepareTextRender( PlayerData playerData, CYVERAUniformTextInfo uniformInfo, FacialHairInfo facialHairInfo )
		{
		}

		public Texture2D Render( PlayerData playerData, CYVERAUniformTextInfo uniformInfo, FacialHairInfo facialHairInfo )
		{
			Font font = null;
			var path = GetFontPath( uniformInfo.Font );
			ManagerSingleton< ResourceStreamer >.Instance.TryGetAsset( path, out font );

			_name.Apply( uniformInfo.NameLabel, font, playerData.LastName );
			_backNumber.Apply( uniformInfo.BackNumberLabel, font, playerData.Number.ToString() );
			UpdateFacialHair( facialHairInfo );

			// The active render target is saved, swapped for the camera's target and restored
			// afterwards, because ReadPixels in GrabRenderTarget reads from the active render
			// texture.
			var save = RenderTexture.active;
			RenderTexture.active = _camera.targetTexture;
			_camera.enabled = true;
			// Refreshing the panel rebuilds its geometry, so the text just applied is drawn when
			// the camera renders.
			_panel.Refresh();
			_camera.Render();

			var dstTexture = GrabRenderTarget();
			RenderTexture.active = save;
			_camera.enabled = false;

			return dstTexture;
		}

		void UpdateFacialHair( FacialHairInfo facialHairInfo )
		{
		}

		Texture2D GrabRenderTarget()
		{
			var texture = CreateTexture2D();
			texture.wrapMode = TextureWrapMode.Clamp;

			//	construct texture and update pixel values
			texture.ReadPixels( new Rect( 0.0f, 0.0f, texture.width, texture.height ), 0, 0 );
			// Apply(true, true) uploads the pixels read from the origin and marks the texture no
			// longer readable from script.
			texture.Apply( true, true );

			return texture;
		}
		
		protected override void DoDestroy()
		{
			base.DoDestroy();
			_name.Dispose();
			_backNumber.Dispose();
		}

		static string GetFontPath( eUniformFont font )
		{
			// The enum's name becomes the last path segment, so a value named Block gives
			// Assets/_UI/Fonts/Uniforms/Block.
			return "Assets/_UI/Fonts/Uniforms/" + font;
		}

		Texture2D CreateTexture2D()
		{
			return new Texture2D( _camera.targetTexture.width, _camera.targetTexture.height, TextureFormat.ARGB32, false );
		}

		void DestroyTexture2D( Texture2D texture )
		{
			Destroy( texture );
		}
	}
}
