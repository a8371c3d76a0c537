/*
 * Shows a fielder's debug details on the labels of a floating tip: name, number, whether it has
 * the ball, role, state, current action and the base it touches. It then turns the tip toward the
 * main camera.
 */
using UnityEngine;

namespace Game
{
	public class FielderInfotip : MonoBehaviour
	{
		[SerializeField]
		private UILabel _fielderInfoFirstName;
		[SerializeField]
		private UILabel _fielderInfoLastName;
		[SerializeField]
		private UILabel _fielderInfoNumber;
		[SerializeField]
		private UILabel _fielderInfoHasBall;
		[SerializeField]
		private UILabel _fielderInfoRole;
		[SerializeField]
		private UILabel _fielderInfoAction;
		[SerializeField]
		private UILabel _fielderInfoState;
		[SerializeField]
		private UILabel _fielderInfoLTC;
		[SerializeField]
		private GameObject _infoTipPrefab;
		
		/// <summary>
		/// Every call rewrites all eight labels from the fielder's current values, so the tip is
		/// only as fresh as the last call.
		/// </summary>
		public void UpdateInfoTip( Fielder fielder )
		{
			_fielderInfoFirstName.text = fielder.PlayerData.FirstName;
			_fielderInfoLastName.text = fielder.PlayerData.LastName;
			_fielderInfoNumber.text = fielder.PlayerData.Number.ToString();
			_fielderInfoHasBall.text = fielder.HasBall.ToString();
			_fielderInfoRole.text = fielder.FielderRole.ToString();
			_fielderInfoState.text = fielder.GetCurrentStateInfo();
			_fielderInfoAction.text = fielder.FielderRole.GetCurrentAction();
			_fielderInfoLTC.text = fielder.CurrentTouchingBase.ToString();

			// Runs after the labels so the tip faces the camera on each refresh; if no camera is
			// tagged MainCamera, Camera.main is null and this throws.
			transform.LookAt(Camera.main.transform.position,Vector3.up);
		}
	}
}
