/*
 * Registers this dugout with the ball-game model once the model exists and unregisters it when
 * disabled. Type tells which team side it belongs to.
 */
using UnityEngine;

namespace Game
{
	public class Bench : Sellaria_GameObject
	{
		[SerializeField] public TeamSide Type;

		#region Private

		private bool _registered = false;
		#endregion

		protected override void Update()
		{
			base.Update();

			// Checks every frame until the model is valid, then registers once; _registered stops
			// any repeat.
			if (_registered == false && ManagerSingleton<BallGameModel>.IsValid())
			{
				_registered = true;
				ManagerSingleton<BallGameModel>.Instance.RegisterDugout( this );
			}
		}

		public void OnDisable()
		{
			if (ManagerSingleton<BallGameModel>.IsValid())
			{
				ManagerSingleton<BallGameModel>.Instance.UnregisterDugout( this );
			}
		}
	}
}
